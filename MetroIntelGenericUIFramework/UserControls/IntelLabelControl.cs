using System.Windows;
using System.Windows.Controls;
using MetroIntelGenericUIFramework.ViewModels;

namespace MetroIntelGenericUIFramework.UserControls
{
    /// <summary>
    /// Section label. Its Content is the text of the IntelLabelControlViewModel in its DataContext
    /// (an empty string for any other DataContext), updated as soon as the DataContext changes.
    /// </summary>
    public class IntelLabelControl : UserControl
    {
        public IntelLabelControl()
        {
            FontWeight = FontWeights.SemiBold;
            Margin = new Thickness(0, 4, 0, 4);
            Content = string.Empty;
            DataContextChanged += OnDataContextChanged;
        }

        private void OnDataContextChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            IntelLabelControlViewModel viewModel = e.NewValue as IntelLabelControlViewModel;
            Content = viewModel != null ? viewModel.LabelText : string.Empty;
        }
    }
}
