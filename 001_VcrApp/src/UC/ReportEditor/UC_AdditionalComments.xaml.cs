/*
 * Supplies a report-editor panel for free-text additional comments, backed by comment templates
 * from the database. LoadTemplates queries templates of type "comments", puts a localized prompt
 * entry first, and stores the list in TemplatesSource before handing this control to
 * TemplateSelectionPanel. TemplateText reads and writes the text box directly, and SaveToReport
 * copies it into the report.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using VcrLocalization.Localization;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.Primitives;

using VcrApp.Entities.ReportEntities;

namespace VcrApp.UC.ReportEditor
{
   /// <summary>
   /// Interaction logic for UC_AdditionalComments.xaml
   /// </summary>
   public partial class UC_AdditionalComments : UserControl, ITemplatesSource, IReportableUserControl
   {
      public UC_AdditionalComments()
      {
         InitializeComponent();
      }

      public void LoadTemplates()
      {
         ServiceController.ServiceModel.VoidWithServiceContext(context =>
         {
            List<vcr__templates> list = context
              .vcr__templates
              .Where(x => x.template_type == "comments")
              .ToList();
            // The prompt entry goes at index 0 so it heads the list, and its empty template_text
            // carries no comment text.
            list.Insert(0, new vcr__templates()
            {
               template_text = "",
               template_name = LocalizationController.Translate(LocalizedContentConfig.SelectAdditionalCommentTemplateMessage)
            });
            TemplatesSource = new ObservableCollection<vcr__templates>(list);
         });

         // TemplatesSource is assigned inside the callback above, before this call.
         TemplateSelectionPanel.Load(this);
      }

      public ObservableCollection<vcr__templates> TemplatesSource { get; set; }

      public string TemplateText
      {
         get
         {
            return textBox_AdditionalComments.Text;
         }
         set
         {
            textBox_AdditionalComments.Text = value;
         }
      }

      public void SaveToReport(VehicleInspectionReport report)
      {
         // Overwrites any earlier AdditionalComments, even when the text box is empty.
         report.AdditionalComments = this.TemplateText;
      }

      public void LoadFromReport(VehicleInspectionReport report)
      {
      }
   }
}
