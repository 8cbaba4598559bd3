using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using MetroIntelGenericUIFramework.Common;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Titled drop-down list. Init with an item of the list and Select report that item to the
    /// callback, as does a choice the user makes; Init with an empty or unknown item selects nothing
    /// and reports nothing.
    /// </summary>
    public class IntelComboBoxControl : UserControl
    {
        private readonly TextBlock titleText;
        private readonly ComboBox comboBox;
        private ObservableCollection<string> items;
        private Utils.MouseDownDelegate selectionChanged;
        private bool updating;

        public IntelComboBoxControl()
        {
            titleText = new TextBlock { Margin = new Thickness(0, 4, 0, 4), TextWrapping = TextWrapping.Wrap, Visibility = Visibility.Collapsed };
            comboBox = new ComboBox { MinWidth = 160, HorizontalAlignment = HorizontalAlignment.Left };
            comboBox.SelectionChanged += OnComboSelectionChanged;
            // A panning mode set on this control applies to its drop-down list.
            comboBox.SetBinding(ScrollViewer.PanningModeProperty, new Binding { Path = new PropertyPath("(0)", ScrollViewer.PanningModeProperty), Source = this });
            StackPanel root = new StackPanel();
            root.Children.Add(titleText);
            root.Children.Add(comboBox);
            Content = root;
        }

        /// <summary>
        /// Whether the control's tooltip is shown.
        /// </summary>
        public bool ToolTipEnabled
        {
            get
            {
                return ToolTipService.GetIsEnabled(this);
            }
            set
            {
                ToolTipService.SetIsEnabled(this, value);
            }
        }

        public void Init(string title, ObservableCollection<string> items, string selectedItem, Utils.MouseDownDelegate selectionChanged)
        {
            this.items = items ?? new ObservableCollection<string>();
            this.selectionChanged = selectionChanged;
            titleText.Text = title ?? string.Empty;
            titleText.Visibility = string.IsNullOrEmpty(title) ? Visibility.Collapsed : Visibility.Visible;
            updating = true;
            comboBox.ItemsSource = this.items;
            comboBox.SelectedIndex = -1;
            updating = false;
            if (!string.IsNullOrEmpty(selectedItem))
            {
                Select(selectedItem);
            }
        }

        /// <summary>
        /// Selects the item and reports it to the callback. An item that is not in the list is
        /// ignored.
        /// </summary>
        public void Select(string item)
        {
            if (item == null || items == null || !items.Contains(item))
            {
                return;
            }
            updating = true;
            comboBox.SelectedItem = item;
            updating = false;
            if (selectionChanged != null)
            {
                selectionChanged(item);
            }
        }

        private void OnComboSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            string item = comboBox.SelectedItem as string;
            if (!updating && item != null && selectionChanged != null)
            {
                selectionChanged(item);
            }
        }
    }
}
