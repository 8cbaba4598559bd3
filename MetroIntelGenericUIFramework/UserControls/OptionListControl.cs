using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.Common;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Titled set of mutually exclusive options, shown in the panel a subclass lays out.
    /// Init with an item of the list and Select report that item to the callback, as does a click
    /// on an option that is not selected yet.
    /// </summary>
    public abstract class OptionListControl : UserControl
    {
        protected readonly TextBlock titleText;
        protected readonly Panel optionsPanel;
        private Utils.MouseDownDelegate selectionChanged;
        private string selectedItem;
        private bool updating;

        protected OptionListControl(Panel optionsPanel)
        {
            titleText = new TextBlock { Margin = new Thickness(0, 4, 0, 4), TextWrapping = TextWrapping.Wrap, Visibility = Visibility.Collapsed };
            this.optionsPanel = optionsPanel;
        }

        /// <summary>
        /// The options given to Init; null before Init.
        /// </summary>
        public ObservableCollection<string> Items { get; private set; }

        protected void InitOptions(string title, ObservableCollection<string> items, string selectedItem, Utils.MouseDownDelegate selectionChanged)
        {
            if (Items != null)
            {
                Items.CollectionChanged -= OnItemsChanged;
            }
            Items = items ?? new ObservableCollection<string>();
            Items.CollectionChanged += OnItemsChanged;
            this.selectionChanged = selectionChanged;
            titleText.Text = title ?? string.Empty;
            titleText.Visibility = string.IsNullOrEmpty(title) ? Visibility.Collapsed : Visibility.Visible;
            this.selectedItem = null;
            BuildOptions();
            if (!string.IsNullOrEmpty(selectedItem))
            {
                Select(selectedItem);
            }
        }

        /// <summary>
        /// The selected option, or null when none is selected.
        /// </summary>
        public string CurrentSelected()
        {
            return selectedItem;
        }

        /// <summary>
        /// Selects the option and reports it to the callback. An item that is not in the list is
        /// ignored.
        /// </summary>
        public void Select(string item)
        {
            if (item == null || Items == null || !Items.Contains(item))
            {
                return;
            }
            selectedItem = item;
            ShowSelection();
            if (selectionChanged != null)
            {
                selectionChanged(item);
            }
        }

        /// <summary>
        /// Gives every option the width of the widest one instead of the full available width.
        /// </summary>
        public void ResizeToColumnWidth()
        {
            optionsPanel.HorizontalAlignment = HorizontalAlignment.Left;
        }

        protected abstract Thickness OptionMargin { get; }

        protected virtual void OnOptionsBuilt()
        {
        }

        private void BuildOptions()
        {
            optionsPanel.Children.Clear();
            foreach (string item in Items)
            {
                RadioButton option = new RadioButton { Content = item, Tag = item, Margin = OptionMargin };
                option.Checked += OnOptionChecked;
                optionsPanel.Children.Add(option);
            }
            ShowSelection();
            OnOptionsBuilt();
        }

        private void ShowSelection()
        {
            updating = true;
            foreach (RadioButton option in optionsPanel.Children)
            {
                option.IsChecked = selectedItem != null && selectedItem.Equals(option.Tag);
            }
            updating = false;
        }

        private void OnOptionChecked(object sender, RoutedEventArgs e)
        {
            if (!updating)
            {
                Select((string)((RadioButton)sender).Tag);
            }
        }

        private void OnItemsChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (selectedItem != null && !Items.Contains(selectedItem))
            {
                selectedItem = null;
            }
            BuildOptions();
        }
    }
}
