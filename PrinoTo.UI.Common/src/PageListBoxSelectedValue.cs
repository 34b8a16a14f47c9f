using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace PrinoTo.UI.Common
{
    /// <summary>
    /// An attached property for a ListBox that keeps the chosen item and selects it again when
    /// ItemsSource is replaced.
    /// </summary>
    public class PageListBoxSelectedValue
    {
        public static object GetSelectedValue(DependencyObject obj)

        {
            return obj.GetValue(SelectedValueProperty);

        }

        public static void SetSelectedValue(DependencyObject obj, object value)

        {
            obj.SetValue(SelectedValueProperty, value);
        }

        public static readonly DependencyProperty SelectedValueProperty =

            DependencyProperty.RegisterAttached("SelectedValue", typeof(object), typeof(PageListBoxSelectedValue),

                new PropertyMetadata((object)null, SelectedValueChanged));

        // Keeps the ItemsSource handler of each ListBox so it is attached only once.
        private static readonly DependencyProperty ItemsSourceHandlerProperty =
            DependencyProperty.RegisterAttached("ItemsSourceHandler", typeof(EventHandler), typeof(PageListBoxSelectedValue),
                new PropertyMetadata(null));

        //Cuando cambia el valor seleccionado del ListBox

        private static void SelectedValueChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)

        {

            ListBox listBox = d as ListBox;

            if (listBox != null)

            {

                // The handlers are attached only on the first change from null to a value, and
                // only once per ListBox.
                if (e.NewValue != null && e.OldValue == null)

                {

                    // When ItemsSource changes, the stored value is selected again, but only if
                    // the new source contains it, compared by Equals.
                    if (listBox.GetValue(ItemsSourceHandlerProperty) == null)
                    {
                    System.ComponentModel.DependencyPropertyDescriptor descriptor = System.ComponentModel.DependencyPropertyDescriptor.FromProperty(ListBox.ItemsSourceProperty,

                        typeof(ListBox));
                    EventHandler itemsSourceHandler = (s, es) =>

                        {

                            object val2 = PageListBoxSelectedValue.GetSelectedValue(listBox);

                            if (listBox.ItemsSource != null && listBox.ItemsSource.Cast<object>().Contains(val2))

                                listBox.SelectedValue = val2;

                        };
                    listBox.SetValue(ItemsSourceHandlerProperty, itemsSourceHandler);
                    descriptor.AddValueChanged(listBox, itemsSourceHandler);
                    // The handler is removed while the ListBox is unloaded, and added again and run once
                    // when it is loaded, so a source replaced meanwhile still gets the stored value.
                    listBox.Unloaded += (s, es) => descriptor.RemoveValueChanged(listBox, itemsSourceHandler);
                    listBox.Loaded += (s, es) =>
                    {
                        descriptor.RemoveValueChanged(listBox, itemsSourceHandler);
                        descriptor.AddValueChanged(listBox, itemsSourceHandler);
                        itemsSourceHandler(listBox, EventArgs.Empty);
                    };

                    //Seleccionar evento de cambio

                    listBox.SelectionChanged += (s, es) =>

                    {

                        // Only additions update the stored value, so clearing the selection keeps
                        // the last chosen item.
                        if (es.AddedItems.Count > 0)

                        {

                            // Storing the value calls this change handler again, and that call
                            // goes to the else branch and sets SelectedValue.
                            PageListBoxSelectedValue.SetSelectedValue(listBox, es.AddedItems[0]);

                        }

                    };
                    }
                    // This applies the first value straight away, in case ItemsSource is already
                    // filled.
                    object val = PageListBoxSelectedValue.GetSelectedValue(listBox);
                    //ListBox Si el número ha cambiado, actualice SelectedValue y ajustará el estado del elemento seleccionado

                    if (listBox.ItemsSource != null && listBox.ItemsSource.Cast<object>().Contains(val))

                        listBox.SelectedValue = val;

                }

                else

                {

                    // Later changes set SelectedValue directly, without checking that the item is
                    // in ItemsSource.
                    listBox.SelectedValue = e.NewValue;

                }

            }

        }

    }
}
