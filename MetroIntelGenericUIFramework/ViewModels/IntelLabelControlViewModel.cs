using System.ComponentModel;

namespace MetroIntelGenericUIFramework.ViewModels
{
    /// <summary>
    /// Text shown by an IntelLabelControl.
    /// </summary>
    public class IntelLabelControlViewModel : INotifyPropertyChanged
    {
        private readonly string labelText;

        public event PropertyChangedEventHandler PropertyChanged;

        public IntelLabelControlViewModel(string labelText)
        {
            this.labelText = labelText ?? string.Empty;
        }

        /// <summary>
        /// Label text; never null.
        /// </summary>
        public string LabelText
        {
            get
            {
                return labelText;
            }
        }

        protected void OnPropertyChanged(string propertyName)
        {
            PropertyChangedEventHandler handler = PropertyChanged;
            if (handler != null)
            {
                handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
