using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Automation;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Media;
using MetroIntelGenericUIFramework.Common;
using MetroIntelGenericUIFramework.Common.Delegates;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Page header: a Home button that raises MainPageClick, the application name, the section
    /// title, and an optional drop-down menu of the section's pages.
    /// </summary>
    public class IntelHeader : UserControl
    {
        /// <summary>
        /// Raised (bubbling) when the Home button is clicked.
        /// </summary>
        public static readonly RoutedEvent MainPageClickEvent = EventManager.RegisterRoutedEvent(
            "MainPageClick", RoutingStrategy.Bubble, typeof(RoutedEventHandler), typeof(IntelHeader));

        private readonly TextBlock appTitleText;
        private readonly TextBlock sectionTitleText;
        private readonly ComboBox menuBox;
        private MenuItemClickDelegate menuItemClicked;
        private string pageTitle;
        private bool isSuperscript = true;
        private int menuIndex = -1;
        private bool updating;

        public IntelHeader()
        {
            Button homeButton = new Button
            {
                Content = "\uE80F",
                FontFamily = new FontFamily("Segoe MDL2 Assets"),
                FontSize = 20,
                Padding = new Thickness(8),
                Margin = new Thickness(0, 0, 12, 0),
                VerticalAlignment = VerticalAlignment.Center
            };
            AutomationProperties.SetName(homeButton, "Home");
            homeButton.Click += OnHomeClick;

            appTitleText = new TextBlock { FontSize = 14, VerticalAlignment = VerticalAlignment.Center };
            sectionTitleText = new TextBlock { FontSize = 24, VerticalAlignment = VerticalAlignment.Center };
            StackPanel titles = new StackPanel { VerticalAlignment = VerticalAlignment.Center };
            titles.Children.Add(appTitleText);
            titles.Children.Add(sectionTitleText);

            menuBox = new ComboBox { MinWidth = 180, Margin = new Thickness(12, 0, 0, 0), VerticalAlignment = VerticalAlignment.Center, Visibility = Visibility.Collapsed };
            menuBox.SelectionChanged += OnMenuSelectionChanged;

            DockPanel root = new DockPanel { Margin = new Thickness(8), LastChildFill = false };
            root.Children.Add(homeButton);
            root.Children.Add(titles);
            root.Children.Add(menuBox);
            Content = root;
            UpdateAppTitle();
        }

        public event RoutedEventHandler MainPageClick
        {
            add
            {
                AddHandler(MainPageClickEvent, value);
            }
            remove
            {
                RemoveHandler(MainPageClickEvent, value);
            }
        }

        /// <summary>
        /// Application name shown above the section title. While unset, the title given to
        /// Utils.setApp_Title is shown.
        /// </summary>
        public string PageTitle
        {
            get
            {
                return pageTitle;
            }
            set
            {
                pageTitle = value;
                UpdateAppTitle();
            }
        }

        /// <summary>
        /// Whether the registered and trademark signs in the application name are raised as
        /// superscript. On by default.
        /// </summary>
        public bool IsSuperscript
        {
            get
            {
                return isSuperscript;
            }
            set
            {
                isSuperscript = value;
                UpdateAppTitle();
            }
        }

        /// <summary>
        /// Sets the section title and replaces the menu. An empty collection hides the menu. The
        /// callback receives the index of an entry the user picks; when it returns false the
        /// previous entry is shown again. A selectedIndex outside the list selects nothing.
        /// </summary>
        public void AddMenu(ObservableCollection<string> menuItems, string title, MenuItemClickDelegate menuItemClicked = null, int selectedIndex = 0)
        {
            sectionTitleText.Text = title ?? string.Empty;
            this.menuItemClicked = menuItemClicked;
            bool hasItems = menuItems != null && menuItems.Count > 0;
            menuIndex = hasItems && selectedIndex >= 0 && selectedIndex < menuItems.Count ? selectedIndex : -1;
            updating = true;
            menuBox.ItemsSource = hasItems ? menuItems : null;
            menuBox.SelectedIndex = menuIndex;
            updating = false;
            menuBox.Visibility = hasItems ? Visibility.Visible : Visibility.Collapsed;
        }

        private void OnHomeClick(object sender, RoutedEventArgs e)
        {
            RaiseEvent(new RoutedEventArgs(MainPageClickEvent, this));
        }

        private void OnMenuSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            if (updating || menuBox.SelectedIndex < 0 || menuBox.SelectedIndex == menuIndex)
            {
                return;
            }
            int previous = menuIndex;
            object shownItems = menuBox.ItemsSource;
            menuIndex = menuBox.SelectedIndex;
            // A callback that replaced the menu through AddMenu has already set the selection.
            if (menuItemClicked != null && !menuItemClicked(menuIndex) && shownItems == menuBox.ItemsSource)
            {
                menuIndex = previous;
                updating = true;
                menuBox.SelectedIndex = previous;
                updating = false;
            }
        }

        private void UpdateAppTitle()
        {
            string text = pageTitle ?? Utils.AppTitle ?? string.Empty;
            appTitleText.Inlines.Clear();
            if (!isSuperscript)
            {
                appTitleText.Inlines.Add(new Run(text));
                return;
            }
            int start = 0;
            for (int i = 0; i < text.Length; i++)
            {
                if (text[i] == '\u00AE' || text[i] == '\u2122')
                {
                    if (i > start)
                    {
                        appTitleText.Inlines.Add(new Run(text.Substring(start, i - start)));
                    }
                    appTitleText.Inlines.Add(new Run(text.Substring(i, 1)) { BaselineAlignment = BaselineAlignment.Superscript, FontSize = appTitleText.FontSize * 0.7 });
                    start = i + 1;
                }
            }
            if (start < text.Length)
            {
                appTitleText.Inlines.Add(new Run(text.Substring(start)));
            }
        }
    }
}
