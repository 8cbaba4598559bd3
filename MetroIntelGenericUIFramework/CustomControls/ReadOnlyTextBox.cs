using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace MetroIntelGenericUIFramework.CustomControls
{
    /// <summary>
    /// Read-only text box whose background shows VisualFeedbackColor while it is hovered or focused.
    /// </summary>
    public class ReadOnlyTextBox : TextBox
    {
        /// <summary>
        /// Background used as hover and focus feedback by every instance.
        /// </summary>
        public static Brush VisualFeedbackColor { get; set; }

        public ReadOnlyTextBox()
        {
            IsReadOnly = true;
        }

        protected override void OnMouseEnter(MouseEventArgs e)
        {
            base.OnMouseEnter(e);
            UpdateFeedback();
        }

        protected override void OnMouseLeave(MouseEventArgs e)
        {
            base.OnMouseLeave(e);
            UpdateFeedback();
        }

        protected override void OnGotKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnGotKeyboardFocus(e);
            UpdateFeedback();
        }

        protected override void OnLostKeyboardFocus(KeyboardFocusChangedEventArgs e)
        {
            base.OnLostKeyboardFocus(e);
            UpdateFeedback();
        }

        private void UpdateFeedback()
        {
            if (VisualFeedbackColor != null && (IsMouseOver || IsKeyboardFocusWithin))
            {
                Background = VisualFeedbackColor;
            }
            else
            {
                ClearValue(BackgroundProperty);
            }
        }
    }
}
