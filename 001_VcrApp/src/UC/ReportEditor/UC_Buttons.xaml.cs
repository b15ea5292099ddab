/*
 * Button bar for the report editor that holds no state of its own. Each click handler forwards to
 * the shared static controllers: saving the report, closing the editor, uploading images through
 * the editor's gallery, or saving and then starting a new report. Button labels are filled in by
 * LocalizeStrings.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code.Controllers;
using VcrApp.UC.Primitives;
using VcrLocalization.Localization;
using VcrUtilsLib.LogsController;

namespace VcrApp.UC.ReportEditor
{
   /// <summary>
   /// Interaction logic for UC_Buttons.xaml
   /// </summary>
   public partial class UC_Buttons : UserControl, ILocalizeable
   {
      public UC_Buttons()
      {
         InitializeComponent();
      }

      private void save_Click(object sender, RoutedEventArgs e)
      {
         ContentController.ReportsController.SaveReport();
      }

      private void UploadImages_OnClick(object sender, RoutedEventArgs e)
      {
         var management = WindowsController.ReportEditor;
         // Hands the original sender and event args on to the image uploader of the editor
         // window's gallery.
         management.ImageGallery.ImageUploader.UploadImagesClick(sender, e);
      }

      private void cancel_Click(object sender, RoutedEventArgs e)
      {
         WindowsController.ReportEditor.Close();
      }


      private void saveAndCreateNew_Click(object sender, RoutedEventArgs e)
      {
         try
         {
            // The inventory stays locked while the save and the new-report steps run. The finally
            // block unlocks it whether the save succeeds, fails or throws.
            ContentController.InventoryController.Lock();
            bool savedSuccess = ContentController.ReportsController.SaveReport();
            // A new report is started and logged only when SaveReport returns true; otherwise the
            // current report stays open.
            if (savedSuccess)
            {
               ContentController.ReportsController.NewReport();
               ContentController.InventoryController.ToLog(LocalizationController.Translate(LocalizedContentConfig.Message_NewReportNewVehicle));
            }
            else
            {
               ContentController.InventoryController.Unlock();
            }
         }
         catch (Exception ex)
         {
            // Errors are logged and shown in an error dialog rather than propagated to WPF.
            LogsController.Write(typeof(UC_Buttons), ex);
            ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error), ex.Message);
         }
         finally
         {
            ContentController.InventoryController.Unlock();
         }
      }


      /// <summary>
      /// Reassigns all four button captions from the current language, so it can be called again
      /// after the language changes.
      /// </summary>
      public void LocalizeStrings()
      {
         CancelTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.CancelString);
         SaveAndCreateNewTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.ReportEditorButtonsSaveAndCreate);
         SaveReportTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.ReportEditorButtonsSaveReport);
         AddPicturesTextBlock.Text = LocalizationController.Translate(LocalizedContentConfig.ReportEditorButtonsAddPictures);
      }
   }
}
