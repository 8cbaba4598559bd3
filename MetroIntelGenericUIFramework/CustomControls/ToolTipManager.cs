using System.Windows;
using System.Windows.Controls;

namespace MetroIntelGenericUIFramework.CustomControls
{
    /// <summary>
    /// Gives elements a text tooltip whose display time follows one global option.
    /// </summary>
    public static class ToolTipManager
    {
        public enum ToolTipDurationOptions
        {
            Default,
            Long
        }

        /// <summary>
        /// Display time of tooltips set afterwards. Long keeps a tooltip up until the pointer leaves.
        /// </summary>
        public static ToolTipDurationOptions TooltTipDurationOption { get; set; }

        /// <summary>
        /// Sets the element's tooltip text; an empty or null text removes the tooltip.
        /// </summary>
        public static void SetToolTip(FrameworkElement element, string toolTip)
        {
            if (element == null)
            {
                return;
            }
            if (string.IsNullOrEmpty(toolTip))
            {
                element.ClearValue(FrameworkElement.ToolTipProperty);
                return;
            }
            element.ToolTip = toolTip;
            if (TooltTipDurationOption == ToolTipDurationOptions.Long)
            {
                ToolTipService.SetShowDuration(element, int.MaxValue);
            }
            else
            {
                element.ClearValue(ToolTipService.ShowDurationProperty);
            }
        }
    }
}
