/*
 * A base class whose setters compare, assign and notify in one call. The expression overload
 * reduces a lambda such as () => Name to its property name and passes it to the string overload.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;
using System.Runtime.CompilerServices;

namespace PrinoTo.Windows.Mvvm
{
    /// <summary>
    /// Change notification for plain models: SetPropertyValue stores a new value and raises PropertyChanged.
    /// </summary>
    [Serializable]
    public abstract class SimpleViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Keeps subscribed handlers out of binary serialization of the model.
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual void OnPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        protected bool SetPropertyValue<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
        {
            // Returns false without raising the event when the default comparer finds the values
            // equal.
            if (EqualityComparer<T>.Default.Equals(field, value)) return false;
            field = value;
            OnPropertyChanged(propertyName);
            return true;
        }

        protected bool SetPropertyValue<T>(ref T field, T value, Expression<Func<T>> property)
        {
            Expression body = property.Body is UnaryExpression unary ? unary.Operand : property.Body;
            return SetPropertyValue(ref field, value, ((MemberExpression)body).Member.Name);
        }
    }
}
