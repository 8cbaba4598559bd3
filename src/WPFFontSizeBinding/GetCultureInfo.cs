/*
 * Builds a CultureInfo from the system default language ID once, when the class is first
 * initialized, and exposes it as CurrentCulture.
 */
using GfxUI.HelperClasses;
using System.Globalization;

namespace WPFFontSizeBinding
{
    static class GetCultureInfo
    {
        static CultureInfo GetCultureInformation()
        {
            short langid = Win32API.GetSystemDefaultLangID();
            CultureInfo temp = new CultureInfo((int)langid);
            return temp;
        }
        public static CultureInfo CurrentCulture = GetCultureInformation();
    }
}
