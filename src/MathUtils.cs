/*
 * Provides small static helpers: an inclusive range check for any comparable type, and recursive
 * factorial and permutation counts on uint.
 */
using System;
using Windows.Storage.Streams;
using System.Linq;
using System.Security.Principal;
using System.Windows;
using GfxUI.DataHandler;
using MetroIntelGenericUIFramework.Common;
using GfxUI.CustomControls;
using igfxDHNLib;
using Microsoft.Win32;
using System.IO.Packaging;
using Microsoft.VisualBasic.Logging;


namespace GfxUI
{
    public static class MathUtils
    {
        public static bool IsInRange<T>(this T value, T from, T to) where T : IComparable<T>
        {
            // Both bounds are compared inclusively.
            return value.CompareTo(from) >= 0 && value.CompareTo(to) <= 0;
        }

        public static uint Factorial(uint number)
        {
            if (number > 1)
                return number * Factorial(number - 1);
            else
                return 1;
        }

        /// <summary>
        /// Computes n!/(n−k)!, e.g. 5 and 2 give 120/6 = 20; requires k ≤ n, and uint holds
        /// factorials only up to 12!.
        /// </summary>
        public static uint NumberOfPermutations(uint totalNumberOfObjects, uint numberOfObjectsSelected)
        {
            return Factorial(totalNumberOfObjects) / Factorial(totalNumberOfObjects - numberOfObjectsSelected);
        }
    }
}
