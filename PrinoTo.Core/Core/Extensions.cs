/*
 * Keeps a Store per object in a ConditionalWeakTable. Getters and setters reduce a lambda such as
 * () => Title to the property name and read or write that name's value in the store. A setter
 * notifies only when the value changes and a handler factory is registered.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PrinoTo.Core.Extensions
{
    /// <summary>
    /// Property values kept beside an object (by property name) instead of in fields; setting one raises
    /// the object's PropertyChanged when the object registered its handler.
    /// </summary>
    public static class Extensions
    {
        private class Store
        {
            public readonly Dictionary<string, object> Values = new Dictionary<string, object>();
            /// <summary>
            /// Called on every set, so it yields whatever handler is current at that moment.
            /// </summary>
            public Func<PropertyChangedEventHandler> Handler;
        }

        /// <summary>
        /// The table holds its keys weakly, so a store is dropped once its object is collected.
        /// </summary>
        private static readonly ConditionalWeakTable<object, Store> Stores = new ConditionalWeakTable<object, Store>();

        public static void RegisterPropertyChangedHandler(this INotifyPropertyChanged source, Func<PropertyChangedEventHandler> handler)
        {
            Stores.GetOrCreateValue(source).Handler = handler;
        }

        public static T GetBackingValue<T>(this INotifyPropertyChanged source, Expression<Func<T>> property)
        {
            object value;
            // An unset property reads as default(T); GetOrCreateValue creates a store even for a
            // read.
            if (Stores.GetOrCreateValue(source).Values.TryGetValue(NameOf(property), out value))
                return (T)value;
            return default(T);
        }

        public static void SetBackingValue<T>(this INotifyPropertyChanged source, Expression<Func<T>> property, T value)
        {
            Store store = Stores.GetOrCreateValue(source);
            string name = NameOf(property);
            object old;
            // An equal value skips both storing and notification, but the first set always stores
            // and notifies, even when the value is default.
            if (store.Values.TryGetValue(name, out old) && Equals(old, value))
                return;
            store.Values[name] = value;
            PropertyChangedEventHandler handler = store.Handler == null ? null : store.Handler();
            if (handler != null)
                handler(source, new PropertyChangedEventArgs(name));
        }

        private static string NameOf<T>(Expression<Func<T>> property)
        {
            Expression body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return ((MemberExpression)body).Member.Name;
        }
    }
}
