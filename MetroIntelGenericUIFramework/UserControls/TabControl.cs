using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MetroIntelGenericUIFramework.Common;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Strip of text tabs. Init with an item of the list reports that tab to the callback, as does a
    /// click on a tab that is not selected yet.
    /// </summary>
    public class TabControl : UserControl
    {
        private readonly UniformGrid tabStrip;
        private Utils.MouseDownDelegate selectionChanged;
        private string selectedItem;
        private bool updating;

        public TabControl()
        {
            tabStrip = new UniformGrid { Rows = 1, HorizontalAlignment = HorizontalAlignment.Left };
            Content = tabStrip;
        }

        public void Init(int tabCount, ObservableCollection<string> items, string selectedItem, Utils.MouseDownDelegate selectionChanged)
        {
            this.selectionChanged = selectionChanged;
            this.selectedItem = null;
            tabStrip.Children.Clear();
            if (items != null)
            {
                foreach (string item in items)
                {
                    ToggleButton tab = new ToggleButton { Content = item, Tag = item, Padding = new Thickness(12, 4, 12, 4) };
                    tab.Click += OnTabClick;
                    tabStrip.Children.Add(tab);
                }
            }
            tabStrip.Columns = Math.Max(1, Math.Max(tabCount, tabStrip.Children.Count));
            if (items != null && selectedItem != null && items.Contains(selectedItem))
            {
                SelectTab(selectedItem);
            }
            else
            {
                ShowSelection();
            }
        }

        /// <summary>
        /// The selected tab's text, or null when none is selected.
        /// </summary>
        public string CurrentSelected()
        {
            return selectedItem;
        }

        private void SelectTab(string item)
        {
            selectedItem = item;
            ShowSelection();
            if (selectionChanged != null)
            {
                selectionChanged(item);
            }
        }

        private void ShowSelection()
        {
            updating = true;
            foreach (ToggleButton tab in tabStrip.Children)
            {
                tab.IsChecked = selectedItem != null && selectedItem.Equals(tab.Tag);
            }
            updating = false;
        }

        private void OnTabClick(object sender, RoutedEventArgs e)
        {
            if (updating)
            {
                return;
            }
            string item = (string)((ToggleButton)sender).Tag;
            if (item.Equals(selectedItem))
            {
                // A click on the selected tab would uncheck it; it stays selected.
                ShowSelection();
                return;
            }
            SelectTab(item);
        }
    }
}
