using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.Common;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Side navigation list with one highlighted entry. Init with an entry of the list, Select, and
    /// a click on another entry report the entry to the callback; when the callback returns false
    /// the previous entry is highlighted again (except for Init, whose entry stays selected).
    /// </summary>
    public class MenuListControl : UserControl
    {
        private readonly ListBox listBox;
        private ObservableCollection<string> items;
        private Utils.MenuItemClickDelegate selectionChanged;
        private string selectedItem;
        private bool updating;

        public MenuListControl()
        {
            listBox = new ListBox { BorderThickness = new Thickness(0), Background = null };
            listBox.SelectionChanged += OnListSelectionChanged;
            Content = listBox;
        }

        /// <summary>
        /// Fills the list. maxItems is the number of entries the page plans for; the list shows
        /// every entry and scrolls when they do not fit.
        /// </summary>
        public void Init(ObservableCollection<string> items, string selectedItem, Utils.MenuItemClickDelegate selectionChanged, uint maxItems)
        {
            this.items = items ?? new ObservableCollection<string>();
            this.selectionChanged = selectionChanged;
            this.selectedItem = null;
            updating = true;
            listBox.ItemsSource = this.items;
            listBox.SelectedIndex = -1;
            updating = false;
            if (selectedItem != null && this.items.Contains(selectedItem))
            {
                this.selectedItem = selectedItem;
                ShowSelection();
                if (selectionChanged != null)
                {
                    selectionChanged(selectedItem);
                }
            }
        }

        /// <summary>
        /// The selected entry, or null before Init or when none is selected.
        /// </summary>
        public string CurrentSelected()
        {
            return selectedItem;
        }

        /// <summary>
        /// Selects the entry and reports it to the callback. Returns the callback's answer, or false
        /// for an entry that is not in the list.
        /// </summary>
        public bool Select(string item)
        {
            if (item == null || items == null || !items.Contains(item))
            {
                return false;
            }
            return ChangeSelection(item);
        }

        private bool ChangeSelection(string item)
        {
            string previous = selectedItem;
            selectedItem = item;
            ShowSelection();
            bool accepted = selectionChanged == null || selectionChanged(item);
            // The callback may itself have moved the selection; only its own change is undone.
            if (!accepted && item.Equals(selectedItem))
            {
                selectedItem = previous;
                ShowSelection();
            }
            return accepted;
        }

        private void ShowSelection()
        {
            updating = true;
            listBox.SelectedItem = selectedItem;
            updating = false;
        }

        private void OnListSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (updating)
            {
                return;
            }
            string item = listBox.SelectedItem as string;
            if (item == null || item.Equals(selectedItem))
            {
                ShowSelection();
                return;
            }
            ChangeSelection(item);
        }
    }
}
