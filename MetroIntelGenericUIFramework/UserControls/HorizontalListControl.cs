using System;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using MetroIntelGenericUIFramework.Common;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Titled row of mutually exclusive options laid out in a given number of columns.
    /// </summary>
    public class HorizontalListControl : OptionListControl
    {
        private int columns = 1;

        public HorizontalListControl() : base(new UniformGrid { HorizontalAlignment = HorizontalAlignment.Stretch })
        {
            StackPanel root = new StackPanel();
            root.Children.Add(titleText);
            root.Children.Add(optionsPanel);
            Content = root;
        }

        public void Init(string title, ObservableCollection<string> items, int columns, string selectedItem, Utils.MouseDownDelegate selectionChanged)
        {
            this.columns = Math.Max(1, columns);
            InitOptions(title, items, selectedItem, selectionChanged);
        }

        protected override Thickness OptionMargin
        {
            get { return new Thickness(0, 2, 12, 2); }
        }

        protected override void OnOptionsBuilt()
        {
            ((UniformGrid)optionsPanel).Columns = Math.Max(1, Math.Min(columns, Items.Count));
        }
    }
}
