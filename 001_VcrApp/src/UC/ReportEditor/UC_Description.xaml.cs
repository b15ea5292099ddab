/*
 * Implements the description editor of a vehicle inspection report, made of a text box and a
 * template selection panel. The text box is the only store of the description: TemplateText reads
 * and writes it, and SaveToReport copies it into the report. LoadTemplates reads the description
 * templates through the service context and puts a translated prompt entry at the head of the
 * list. It then hands this control to the panel as its ITemplatesSource.
 */
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using VcrApp.UC.Primitives;
using VcrApp.Entities.ReportEntities;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Containers;
using VcrApp.UC.Panels;
using VcrApp.Entities.ServiceEntities;
using VcrLocalization.Localization;

namespace VcrApp.UC.ReportEditor
{
    /// <summary>
    ///     Interaction logic for UC_Description.xaml
    /// </summary>
    public partial class UC_Description: UserControl, ITemplatesSource, IReportableUserControl, ILocalizeable
    {
        // ==================================================================================================================
		#region Constructor

        // ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Конструктор.
        /// </summary>
        public UC_Description()
        {
            // Creates the named XAML elements textBox_Description and TemplateSelectionPanel;
            // every other member here uses them, so they are usable only after this call.
            InitializeComponent();
        }
//----------------------------------------------------------------------------------------------------------------------

		#endregion
		// ==================================================================================================================

		#region Fields



		#endregion

		// ==================================================================================================================

		#region Definition

        // ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Источник шаблонов.
        /// </summary>
        public ObservableCollection<vcr__templates> TemplatesSource { get; set; }
//----------------------------------------------------------------------------------------------------------------------

        #endregion

		// ==================================================================================================================

		#region Methods
        // ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Загрузка шаблонов.
        /// </summary>
        public void LoadTemplates()
        {
            // The query runs inside the callback given to VoidWithServiceContext, which supplies
            // the data context; TemplatesSource is assigned only there and stays null until
            // LoadTemplates has been called.
            ServiceController.ServiceModel.VoidWithServiceContext(
                context => {
                    // Only rows whose template_type equals exactly "description" are taken. Each
                    // call assigns a fresh collection, so repeated loads do not stack extra prompt
                    // entries.
                    TemplatesSource = new ObservableCollection<vcr__templates>(
                        context.vcr__templates
                            .Where(x => x.template_type == "description")
                            .ToList());
                    // Index 0 gets a prompt entry with empty template_text and a translated name,
                    // ahead of the stored templates; if no template matches, it is the only item.
                    TemplatesSource.Insert(0, new vcr__templates{ template_text="", template_name=LocalizationController.Translate(LocalizedContentConfig.SelectDescriptionTemplateMessage) });
                });

            // The panel receives this control as its template source, so it is loaded after the
            // service call that fills TemplatesSource.
            TemplateSelectionPanel.Load(this);
        }
//----------------------------------------------------------------------------------------------------------------------

//--ILocalizeable-------------------------------------------------------------------------------------------------------
// ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Локализовать строки.
        /// </summary>
        public void LocalizeStrings()
        {
            // Only the panel is re-localized; the prompt entry's name keeps the translation taken
            // when LoadTemplates last ran.
            TemplateSelectionPanel.LocalizeStrings();
        }
//----------------------------------------------------------------------------------------------------------------------

		#endregion

		// ==================================================================================================================

		#region Properties


        public string TemplateText
        {
            // TemplateText keeps no separate state: reading returns the text box content and
            // setting replaces it.
            get { return textBox_Description.Text; }
            set { textBox_Description.Text = value; }
        }


		#endregion

		// ==================================================================================================================

		#region IReportableUserControl Implementation
        // ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Сохранить элемент управления в отчете.
        /// </summary>
        public void SaveToReport(VehicleInspectionReport report)
        {
            // Overwrites Description with the current text box content, including an empty string
            // when nothing was typed.
            report.Description = TemplateText;
        }
//----------------------------------------------------------------------------------------------------------------------

// ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Загрузить элемент управления из отчета.
        /// </summary>
        public void LoadFromReport(VehicleInspectionReport report)
        {

        }
//----------------------------------------------------------------------------------------------------------------------

		#endregion
    }
}
