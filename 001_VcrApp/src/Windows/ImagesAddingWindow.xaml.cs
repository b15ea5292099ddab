/*
 * Sets up the image-adding window. After the XAML content is loaded, the constructor sets the
 * localized title and subscribes a Loaded handler.
 */
using System.Windows;
using System.Windows.Controls;
using VcrLocalization.Localization;

namespace VcrApp.Windows
{
    /// <summary>
    /// Interaction logic for ImagesAddingWindow.xaml
    /// </summary>
    public partial class ImagesAddingWindow
    {
        public ImagesAddingWindow()
        {
            InitializeComponent();
            PrepareStrings();
            Loaded += OnLoaded;
        }

        private void OnLoaded(object sender, RoutedEventArgs routedEventArgs)
        {
        }

        #region Localization

        /// <summary>
        /// Reads the title text through LocalizationController, so it uses the language that is
        /// current when this is called.
        /// </summary>
        public void PrepareStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.Title_ImagesAdding);
        }

        #endregion
    }
}
