using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MetroIntelGenericUIFramework.Common;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Titled row of mutually exclusive options laid out in a given number of columns.
    /// Init with an item of the list and Select report that item to the callback, as does a click
    /// on an option that is not selected yet.
    /// </summary>
    public class HorizontalListControl : UserControl
    {
        private readonly TextBlock titleText;
        private readonly UniformGrid optionsGrid;
        private Utils.MouseDownDelegate selectionChanged;
        private string selectedItem;
        private int columns = 1;
        private bool updating;

        public HorizontalListControl()
        {
            titleText = new TextBlock { Margin = new Thickness(0, 4, 0, 4), TextWrapping = TextWrapping.Wrap, Visibility = Visibility.Collapsed };
            optionsGrid = new UniformGrid { HorizontalAlignment = HorizontalAlignment.Stretch };
            StackPanel root = new StackPanel();
            root.Children.Add(titleText);
            root.Children.Add(optionsGrid);
            Content = root;
        }

        /// <summary>
        /// The options given to Init; null before Init.
        /// </summary>
        public ObservableCollection<string> Items { get; private set; }

        public void Init(string title, ObservableCollection<string> items, int columns, string selectedItem, Utils.MouseDownDelegate selectionChanged)
        {
            if (Items != null)
            {
                Items.CollectionChanged -= OnItemsChanged;
            }
            Items = items ?? new ObservableCollection<string>();
            Items.CollectionChanged += OnItemsChanged;
            this.selectionChanged = selectionChanged;
            this.columns = Math.Max(1, columns);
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
        /// Makes every column as wide as the widest option instead of sharing the available width.
        /// </summary>
        public void ResizeToColumnWidth()
        {
            optionsGrid.HorizontalAlignment = HorizontalAlignment.Left;
        }

        private void BuildOptions()
        {
            optionsGrid.Children.Clear();
            optionsGrid.Columns = Math.Max(1, Math.Min(columns, Items.Count));
            foreach (string item in Items)
            {
                RadioButton option = new RadioButton { Content = item, Tag = item, Margin = new Thickness(0, 2, 12, 2) };
                option.Checked += OnOptionChecked;
                optionsGrid.Children.Add(option);
            }
            ShowSelection();
        }

        private void ShowSelection()
        {
            updating = true;
            foreach (RadioButton option in optionsGrid.Children)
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
