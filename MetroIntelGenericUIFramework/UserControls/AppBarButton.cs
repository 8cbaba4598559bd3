using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Button of an AppBar showing an icon chosen by its type above its label. Tag holds the label,
    /// which is how pages tell the buttons apart.
    /// </summary>
    public class AppBarButton : Button
    {
        /// <summary>
        /// Icon of the button. The upper-case names and save/cancel are aliases of the mixed-case
        /// names with the same meaning.
        /// </summary>
        public enum AppBarButtonType
        {
            General,
            Feedback,
            Apply,
            Cancel,
            RestoreDefaults,
            Save,
            SaveProfile,
            Delete,
            Rename,
            Export,
            Import,
            Remove,
            OnFlyApply,
            OnFlyCancel,
            OnFlySaveProfile,
            OnFlyResDef,
            rightupwards,
            back,
            refresh,
            saveas,
            edit,
            share,
            openfile,
            APPLY = Apply,
            CANCEL = Cancel,
            RESTOREDEFAULT = RestoreDefaults,
            DELETEPROFILE = Delete,
            save = Save,
            cancel = Cancel
        }

        public AppBarButton(string label, AppBarButtonType type)
        {
            Tag = label;
            MinWidth = 72;
            Margin = new Thickness(4, 0, 4, 0);
            Padding = new Thickness(8, 4, 8, 4);
            StackPanel content = new StackPanel();
            content.Children.Add(new TextBlock
            {
                Text = GetGlyph(type),
                FontFamily = new FontFamily("Segoe MDL2 Assets"),
                FontSize = 20,
                HorizontalAlignment = HorizontalAlignment.Center
            });
            content.Children.Add(new TextBlock { Text = label, HorizontalAlignment = HorizontalAlignment.Center });
            Content = content;
        }

        private static string GetGlyph(AppBarButtonType type)
        {
            switch (type)
            {
                case AppBarButtonType.Feedback:
                    return "\uED15";
                case AppBarButtonType.Apply:
                case AppBarButtonType.OnFlyApply:
                    return "\uE73E";
                case AppBarButtonType.Cancel:
                case AppBarButtonType.OnFlyCancel:
                    return "\uE711";
                case AppBarButtonType.RestoreDefaults:
                case AppBarButtonType.OnFlyResDef:
                    return "\uE777";
                case AppBarButtonType.Save:
                    return "\uE74E";
                case AppBarButtonType.SaveProfile:
                case AppBarButtonType.OnFlySaveProfile:
                case AppBarButtonType.saveas:
                    return "\uE792";
                case AppBarButtonType.Delete:
                    return "\uE74D";
                case AppBarButtonType.Rename:
                    return "\uE8AC";
                case AppBarButtonType.Export:
                    return "\uEDE1";
                case AppBarButtonType.Import:
                    return "\uE8B5";
                case AppBarButtonType.Remove:
                    return "\uE738";
                case AppBarButtonType.rightupwards:
                    return "\uE8A7";
                case AppBarButtonType.back:
                    return "\uE72B";
                case AppBarButtonType.refresh:
                    return "\uE72C";
                case AppBarButtonType.edit:
                    return "\uE70F";
                case AppBarButtonType.share:
                    return "\uE72D";
                case AppBarButtonType.openfile:
                    return "\uE8E5";
                default:
                    return "\uE713";
            }
        }
    }
}
