/*
 * Nested delegate types for callbacks that carry a string, nothing, or a double value.
 */
using System.Management;

namespace GfxUI
{
    public class GfxUtils
    {
        public delegate void MouseDownDelegate(string selection);

        public delegate void SelectionChangedDelegate();

        public delegate void ValueChangedDelegate(double selection);
    }
}
