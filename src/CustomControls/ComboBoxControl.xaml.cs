/*
 * Passes the resolution combo box's selected string to a CommonViewModel data context. It also
 * adjusts keyboard handling so that Tab, Escape and system keys close the dropdown, keep it open
 * or move focus.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using GfxUI.Display;
using MetroIntelGenericUIFramework.ViewModels;
using Key = System.Windows.Input.Key;

namespace GfxUI.CustomControls
{
    /// <summary>
    /// Interaction logic for ComboBoxControl.xaml
    /// </summary>
    public partial class ComboBoxControl
    {
        public ComboBoxControl()
        {
            InitializeComponent();
            // Touch panning inside the dropdown list scrolls only vertically.
            comboResolution.SetCurrentValue(ScrollViewer.PanningModeProperty, PanningMode.VerticalOnly);
        }

        private void ComboResolutionSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            CommonViewModel cvm = DataContext as CommonViewModel;
            // Nothing happens when the data context is not a CommonViewModel. A selection that is
            // not a string reaches the view model as null.
            if (null != cvm)
            {
                cvm.SelectionChanged(comboResolution.SelectedItem as string);
            }
        }

        //if Combox is in Opening state [escape] will close the Dropdown option
        //if Combox is not in Opening state object will get focus
        private void ComboBoxPreviewKeyDown(object sender, System.Windows.Input.KeyEventArgs e)
        {
            if (e.Key == System.Windows.Input.Key.Tab || (e.Key == System.Windows.Input.Key.Escape && comboResolution.IsDropDownOpen))
            {
                comboResolution.IsDropDownOpen = false;
                // Tab is left unhandled, so normal tab navigation still runs after the dropdown
                // closes. Escape is consumed here and focus is moved to the next element
                // explicitly.
                if (Key.Escape == e.Key)
                {
                    comboResolution.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                    e.Handled = true;
                }
            }
            else if (Key.System == e.Key)
            {
                if(comboResolution.IsDropDownOpen)
                {
                    comboResolution.IsDropDownOpen = true;
                    e.Handled = true;
                    return;
                }
                // With the dropdown closed, a system key clears the focused element of the main
                // window's focus scope.
                FocusManager.SetFocusedElement(System.Windows.Application.Current.MainWindow, null);
                e.Handled = true;
            }
        }
    }
}
