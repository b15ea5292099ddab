/*
 * Builds a SolidColorBrush from a hex string in AARRGGBB form, written with or without a leading
 * '#'.
 */
using System;
using System.Windows.Media;

namespace VcrUtilsLib.Helpers.MVVC
{
    public static class ColorHelper
    {
        public static SolidColorBrush GetColorFromHex(string hexColor)
        {
            hexColor = hexColor.Replace("#", "");

            // Example: "#80FF0000" gives A 0x80, R 0xFF, G 0 and B 0, a half-transparent red.
            // Fewer than eight digits make Substring throw.
            byte a = byte.Parse(hexColor.Substring(0, 2), System.Globalization.NumberStyles.HexNumber);
            byte r = byte.Parse(hexColor.Substring(2, 2), System.Globalization.NumberStyles.HexNumber);
            byte g = byte.Parse(hexColor.Substring(4, 2), System.Globalization.NumberStyles.HexNumber);
            byte b = byte.Parse(hexColor.Substring(6, 2), System.Globalization.NumberStyles.HexNumber);

            var brush = new SolidColorBrush(Color.FromArgb(a, r, g, b));

            return brush;
        }
    }
}
