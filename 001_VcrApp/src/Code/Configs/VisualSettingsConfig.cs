/*
 * Holds shared static brushes, a column width, a width threshold and the login watermark texts
 * used across the UI. The fields are set when the class is first touched; several read
 * Application.Current.Resources, so the application resources must be loaded by then.
 */
using System.Windows;
using System.Windows.Media;
using VcrApp.Code.Controllers;
using VcrApp.Code.Helpers;

namespace VcrApp.Code.Configs
{
	/// <summary>
	/// Класс управляющий настройками отображения многих визуальных элементов приложения
	/// </summary>
    internal static class VisualSettingsConfig
    {
        #region brushes

        /// <summary>
        /// The checked radio button and the list highlight hold the same resource object, since the
        /// "as" cast returns the resource itself.
        /// </summary>
        public static SolidColorBrush CustomRadioButtonCheckedBrush =
            Application.Current.Resources["VCRLightBlueBrush"] as SolidColorBrush;
        /// <summary>
        /// Built here rather than taken from resources, as a light grey of RGB 230, 230, 230.
        /// </summary>
        public static SolidColorBrush CustomRadioButtonUnCheckedBrush = new SolidColorBrush(Color.FromRgb(230, 230, 230));

        public static SolidColorBrush ListBoxHighlightBrush = Application.Current.Resources["VCRLightBlueBrush"] as SolidColorBrush;
        /// <summary>
        /// Keeps only the Color of the same resource; if that resource is missing or not a
        /// SolidColorBrush, ".Color" throws, and the error surfaces as a
        /// TypeInitializationException on first use of the class.
        /// </summary>
        public static Color ListBoxSelectedColor = (Application.Current.Resources["VCRLightBlueBrush"] as SolidColorBrush).Color;
        public static SolidColorBrush ListBoxDefaultBrush = new SolidColorBrush(Colors.White);

        public static SolidColorBrush ReportkeyImagesButtonDefaultBrush =
            Application.Current.Resources["VCRDarkGrayBrush"] as SolidColorBrush;
        public static SolidColorBrush ReportKeyImagesButtonContainsImagesBrush =
            Application.Current.Resources["VCRDarkBlueBrush"] as SolidColorBrush;

        #endregion

        #region widths
        /// <summary>
        /// ширина колонки для кнопки, вызывающей окно OtherOptionsPanel в окне ImagePreview
        /// </summary>
        public static GridLength OtherOptionsPanelButtonGridColumnWidth = new GridLength(38);

        #endregion
        #region orientation

        /// <summary>
        /// Порог при изменении ширины при котором происходит смена ориентации панели содержащей кнопки выбора компонент
        /// </summary>
        public static int WrapPanelOrientationWidthEdge = 1200;

        #endregion
        #region text watermark in LoginWindow

        public static string WatermarkDomain = "mydomain.com";
        public static string WatermarkLogin = "login";

        #endregion
    }
}
