/*
 * Keeps a channel's functional items and which one is selected, and turns the items' stability and
 * over-range events into channel events. SetFunctionalItems moves the event subscriptions from the
 * old array to the new one, so only items the channel holds are listened to. The handlers pass an
 * event on only when it comes from the selected item. Selecting clamps the index into the array,
 * so there is a selection whenever at least one item exists. The two Initialize methods pass
 * through to each item that is a BaseFunctionalItem.
 */
using Obdalio.Core;

namespace Obdalio.Business
{
    /// <summary>
    /// One measuring channel of a module: its functional items (ranges/signals) with one selected.
    /// Over-range and stability of the selected item are raised here as channel events.
    /// </summary>
    public abstract class BaseChannel
    {
        public Guid Guid { get; }
        public ChannelType ChannelType { get; }
        public string Name { get; }
        public BaseModule Module { get; }
        public IFunctionalItem[] FunctionalItems { get; private set; } = new IFunctionalItem[0];
        public int SelectedFunctionalIndex { get; private set; } = -1;
        /// <summary>
        /// Null only while there are no items (index -1), since SetFunctionalItems always clamps
        /// the index into the array.
        /// </summary>
        public IFunctionalItem SelectedFunctionalItem => SelectedFunctionalIndex >= 0 && SelectedFunctionalIndex < FunctionalItems.Length ? FunctionalItems[SelectedFunctionalIndex] : null;
        public bool IsMultirange => FunctionalItems.Length > 1;
        public abstract SignalCategory Signal { get; }

        public event Action<BaseChannel, bool> OnOverRangeStatusChanged;
        public event Action<BaseChannel, bool> OnStableStatusChanged;

        protected BaseChannel(Guid guid, ChannelType channelType, string name, BaseModule module)
        {
            Guid = guid;
            ChannelType = channelType;
            Name = name;
            Module = module;
        }

        public void SetFunctionalItems(IFunctionalItem[] items, int selectedIndex = 0)
        {
            // Passing the same array again skips the rewiring, so handlers are never attached
            // twice, and only the selection is updated.
            if (!ReferenceEquals(items, FunctionalItems))
            {
                foreach (var old in FunctionalItems.OfType<BaseFunctionalItem>())
                {
                    old.OnStableStatusChanged -= Item_OnStableStatusChanged;
                    old.OnOverRangeStatusChanged -= Item_OnOverRangeStatusChanged;
                }
                foreach (var item in items.OfType<BaseFunctionalItem>())
                {
                    item.OnStableStatusChanged += Item_OnStableStatusChanged;
                    item.OnOverRangeStatusChanged += Item_OnOverRangeStatusChanged;
                }
                FunctionalItems = items;
            }
            // Example: with 3 items, selectedIndex 7 gives 2 and -4 gives 0; an empty array gives
            // -1.
            SelectedFunctionalIndex = items.Length == 0 ? -1 : Math.Max(0, Math.Min(selectedIndex, items.Length - 1));
        }

        public void SetFunctionalItems(IFunctionalItem[] items, IFunctionalItem selected)
        {
            // An item not in the array makes IndexOf return -1, which is raised to 0, so the first
            // item is selected.
            SetFunctionalItems(items, Math.Max(0, Array.IndexOf(items, selected)));
        }

        /// <summary>The selected item's own (module) range text, the key its settings are kept under.</summary>
        public string GetSelectFunctionItemInnerRangeText()
        {
            return (SelectedFunctionalItem as BaseFunctionalItem)?.InnerRangeBase.RangeText ?? string.Empty;
        }

        public void InitializeProcessVariableManager()
        {
            foreach (var item in FunctionalItems.OfType<BaseFunctionalItem>())
                item.InitializeProcessVariableManager();
        }

        public void InitializeProcessFunctionManager()
        {
            foreach (var item in FunctionalItems.OfType<BaseFunctionalItem>())
                item.InitializeProcessFunctionManager();
        }

        private void Item_OnStableStatusChanged(BaseFunctionalItem item, bool stabled)
        {
            // Events from items that are not selected are dropped, so the channel reports only on
            // what is shown.
            if (item == SelectedFunctionalItem)
                OnStableStatusChanged?.Invoke(this, stabled);
        }

        private void Item_OnOverRangeStatusChanged(BaseFunctionalItem item, bool overRange)
        {
            if (item == SelectedFunctionalItem)
                OnOverRangeStatusChanged?.Invoke(this, overRange);
        }
    }
}
