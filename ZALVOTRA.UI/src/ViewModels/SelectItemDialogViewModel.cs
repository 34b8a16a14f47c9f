using PrinoTo.Framework.MVVM;

namespace ZALVOTRA.ViewModels
{
    /// <summary>
    /// A list to pick one item from (shown by the "SelectItemDialog" view). The current item starts
    /// selected; Result is the selected item when the dialog closes with true.
    /// </summary>
    public class SelectItemDialogViewModel<T> : MaterialDialogViewModelBase
    {
        public override string ViewKey => "SelectItemDialog";

        public string Title { get; }

        /// <summary>
        /// Optional text shown under the title.
        /// </summary>
        public string Message { get; }

        public List<T> Items { get; }

        private int _selectedIndex;
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set { SetPropertyValue(ref _selectedIndex, value); }
        }

        public T Result => SelectedIndex >= 0 && SelectedIndex < Items.Count ? Items[SelectedIndex] : default(T);

        public SelectItemDialogViewModel(List<T> items, T current, string title, string message = null)
        {
            Items = items ?? new List<T>();
            Title = title;
            Message = message;
            SelectedIndex = Items.IndexOf(current);
        }
    }
}
