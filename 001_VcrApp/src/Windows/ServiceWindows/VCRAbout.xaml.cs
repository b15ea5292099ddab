/*
 * Shows the about box with localized texts and the version reported for "VcrApp". It opens the
 * changelog window when the changelog label is clicked. The texts are set once, in the
 * constructor.
 */
using System;
using System.IO;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Configs;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.Device;

namespace VcrApp.Windows.ServiceWindows
{
    /// <summary>
    /// Логика взаимодействия для VcrAbout.xaml
    /// </summary>
    public partial class VCRAbout: ILocalizeable
    {
        public VCRAbout()
        {
            InitializeComponent();
            LocalizeStrings();
        }

        public void LocalizeStrings()
        {
            Title = LocalizationController.Translate(LocalizedContentConfig.AboutTitle);

            VCRBig.Text = LocalizationController.Translate(LocalizedContentConfig.VCRBig);
            VCRCompany.Text = LocalizationController.Translate(LocalizedContentConfig.VCRCompany);

            VCRVersion.Text = LocalizationController.Translate(LocalizedContentConfig.VCRVersion);

            VCRVersionValue.Text = EnvironementHelper.GetVersion("VcrApp");

            DescriptionBox.Text = LocalizationController.Translate(LocalizedContentConfig.VCRAboutDescription);

            ChangelogTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.VCRAboutChangelog);
        }

        private void ChangelogTextBlock_OnMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            var ChangelogWindowText = new ChangeLogWindow();
            string ChangelogText = "";

            // When the file exists, the window is shown at once and the file is read on a
            // background task. That task sets the text box through the dispatcher. Otherwise the
            // not-found message is passed in directly.
            if (File.Exists(PathConfigs.ChangelogFile))
            {
                Task.Factory.StartNew(() => {
                    ChangelogText = File.ReadAllText(PathConfigs.ChangelogFile);
                    this.Dispatcher.Invoke(new Action(() => ChangelogWindowText.ChangesTextBox.Text = ChangelogText));
                });
            }
            else
            {
                ChangelogText = LocalizationController.Translate(LocalizedContentConfig.Error_ChangelogNotFound);
            }

            // In the file case ChangelogText is read here, possibly before the task has assigned
            // it, so the dispatcher call is what fills the box.
            ChangelogWindowText.Show(ChangelogText);
        }
    }
}
