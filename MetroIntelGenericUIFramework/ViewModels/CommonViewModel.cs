using System.Collections.Generic;
using System.Collections.ObjectModel;
using MetroIntelGenericUIFramework.Common;

namespace MetroIntelGenericUIFramework.ViewModels
{
    /// <summary>
    /// Titled list with one selected entry, as shown by a labelled combo box. The title is the
    /// label text. RRValue and InterlacedFlag are filled by the display page alongside Items when
    /// the list holds refresh rates.
    /// </summary>
    public class CommonViewModel : IntelLabelControlViewModel
    {
        private readonly Utils.MouseDownDelegate selectionChanged;
        private ObservableCollection<string> items;
        private int currentSelectedIndex = -1;
        private string lastReported;

        public CommonViewModel(string title, ObservableCollection<string> items, Utils.MouseDownDelegate selectionChanged)
            : base(title)
        {
            this.items = items ?? new ObservableCollection<string>();
            this.selectionChanged = selectionChanged;
            RRValue = new List<ushort>();
            InterlacedFlag = new List<bool>();
        }

        public ObservableCollection<string> Items
        {
            get
            {
                return items;
            }
            set
            {
                items = value ?? new ObservableCollection<string>();
                lastReported = null;
                OnPropertyChanged("Items");
            }
        }

        /// <summary>
        /// Index of the selected entry in Items; -1 when nothing is selected.
        /// </summary>
        public int CurrentSelectedIndex
        {
            get
            {
                return currentSelectedIndex;
            }
            set
            {
                currentSelectedIndex = value;
                if (value < 0)
                {
                    lastReported = null;
                }
                OnPropertyChanged("CurrentSelectedIndex");
            }
        }

        /// <summary>
        /// Refresh rate of each entry of Items.
        /// </summary>
        public List<ushort> RRValue { get; private set; }

        /// <summary>
        /// Whether each entry of Items is an interlaced mode.
        /// </summary>
        public List<bool> InterlacedFlag { get; private set; }

        /// <summary>
        /// Selects the item and reports it to the callback. An item that is not in Items leaves the
        /// selection unchanged.
        /// </summary>
        public void Select(string item)
        {
            int index = item == null ? -1 : items.IndexOf(item);
            if (index < 0)
            {
                return;
            }
            // Recorded first, so a view that follows the index change does not report it again.
            lastReported = item;
            CurrentSelectedIndex = index;
            if (selectionChanged != null)
            {
                selectionChanged(item);
            }
        }

        /// <summary>
        /// Called by the view when its selected entry changes (null when it has none). The index
        /// follows the view; the callback runs only for an item that was not just reported, so a
        /// view following a Select call does not report it twice.
        /// </summary>
        public void SelectionChanged(string item)
        {
            int index = item == null ? -1 : items.IndexOf(item);
            if (index != currentSelectedIndex)
            {
                CurrentSelectedIndex = index;
            }
            if (index >= 0 && item != lastReported)
            {
                lastReported = item;
                if (selectionChanged != null)
                {
                    selectionChanged(item);
                }
            }
        }
    }
}
