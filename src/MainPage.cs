/*
 * An abstract user control whose subclasses must handle orientation changes and home-page clicks,
 * each reporting a result.
 */
using System.Windows.Controls;

namespace GfxUI
{
    public abstract class MainPage : UserControl
    {
        public abstract void RotationChanged(bool isLandscape);

        public abstract bool HomePageClicked();
    }
}
