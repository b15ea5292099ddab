/*
 * Wraps an image uploader control so the images of a vehicle inspection report can be edited.
 * Saving passes the report's vehicle image entries to the uploader container's SaveImages, loading
 * passes the same entries to GetImages, and Clear resets the uploader. Both report methods go
 * through report.Vehicle, so the report and its vehicle must be set.
 */
using System.Windows.Controls;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;

namespace VcrApp.UC.ReportEditor
{
    /// <summary>
    ///     Interaction logic for UC_ImageGallery.xaml
    /// </summary>
    public partial class UC_ImageGallery: UserControl, IReportableUserControl
    {
        // ==================================================================================================================
        #region Constructor

        // ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Конструктор.
        /// </summary>
        public UC_ImageGallery()
        {
            // Builds the XAML tree, including the ImageUploader element that every other member
            // uses.
            InitializeComponent();
        }
//----------------------------------------------------------------------------------------------------------------------

        #endregion
        // ==================================================================================================================

        #region Methods

        // ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Очистка
        /// </summary>
        public void Clear()
        {
            // Delegates entirely to the uploader; no report is touched.
            ImageUploader.Clear();
        }
//----------------------------------------------------------------------------------------------------------------------

        #endregion

        #region IReportableUserControl Implementation

        // ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Сохранить элемент управления в отчете.
        /// </summary>
        public void SaveToReport(VehicleInspectionReport report)
        {
            // Passes the report's existing ImageEntries collection to SaveImages; nothing new is
            // assigned to the report here.
            ImageUploader.ResponsiveImagesContainer.SaveImages(report.Vehicle.ImageEntries);
        }
//----------------------------------------------------------------------------------------------------------------------

        // ------------------------------------------------------------------------------------------------------------------
        /// <summary>
        ///     Загрузить элемент управления из отчета.
        /// </summary>
        public void LoadFromReport(VehicleInspectionReport report)
        {
            // GetImages receives the entries from the report; this method adds no handling of its
            // own, so a null Vehicle fails here.
            ImageUploader.ResponsiveImagesContainer.GetImages(report.Vehicle.ImageEntries);
        }
//----------------------------------------------------------------------------------------------------------------------

        #endregion
    }
}
