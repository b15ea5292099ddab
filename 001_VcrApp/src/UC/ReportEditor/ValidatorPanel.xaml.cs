/*
 * Shows validation items in an inner list and, when its handler fires, hides the report editor's
 * validator panel, which it reaches through WindowsController.
 */
#region Using

using System.Collections;
using System.Windows;
using System.Windows.Controls;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrApp.Code.Controllers;

#endregion

namespace VcrApp.UC.ReportEditor
{
    public partial class UC_ValidatorPanel : UserControl, ILocalizeable
    {
        #region Constructors

        public UC_ValidatorPanel ()
        {
            InitializeComponent ();
        }

        #endregion

        #region Properties

        /// <summary>
        /// Passes straight through to the inner ListView, so nothing is stored here and assigning a
        /// new sequence replaces the displayed items.
        /// </summary>
        public IEnumerable ItemsSource
        {
            get { return ListView.ItemsSource; }
            set { ListView.ItemsSource = value; }
        }

        #endregion


        #region Functions

        private void mousedown (object sender, RoutedEventArgs e)
        {
            // Collapses the report editor's validator panel and sets its MaxHeight to zero.
            var reportEditor = WindowsController.ReportEditor;
            reportEditor.ValidatorStackPanel.Visibility = Visibility.Collapsed;
            reportEditor.ValidatorStackPanel.MaxHeight = 0;
        }

        #endregion // end region FUNCTIONS

        #region Localization

        #region ILocalizeable

        public void LocalizeStrings ()
        {
            // Calling this again re-reads the translation, so the close label follows a language
            // change.
            this.CloseTextBlock.Text = LocalizationController.Translate (LocalizedContentConfig.Validation_Close);
        }

        #endregion // end region ILocalizeable

        #endregion // end region LOCALIZATION
    }
}
