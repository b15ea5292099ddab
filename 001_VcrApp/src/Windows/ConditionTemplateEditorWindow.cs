/*
 * Edits one condition template (severity, condition, new description text and attached images) for
 * one section of the current report's vehicle condition. Building the window with a section starts
 * loading that section's severity and condition catalogue lists in the background. The lists are
 * cached per section in a static dictionary and pushed into the combo boxes on the UI dispatcher,
 * which also enables OK. The four-argument constructor then finds the existing template by section
 * and description name, or starts a blank one, and shows its images in display order. OK refuses a
 * name clash with another template, submits through the editors controller and accepts buffered
 * uploads, and every close empties the upload buffer.
 */
namespace VcrApp.Windows
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Linq;
    using System.Windows;
    using System.Windows.Controls;
    using Microsoft.Win32;
    using UC.ReportEditor.Condition;
    using VcrApp.Code.Configs;
    using VcrApp.Code.Containers;
    using VcrApp.Code.Controllers;
    using VcrApp.Code.Controllers.ServiceControllers;
    using VcrApp.Code.Helpers;
    using VcrApp.Entities.ReportEntities;
    using VcrApp.Entities.ServiceEntities;
    using VcrApp.UC.Panels;
    using VcrApp.UC.ReportEditor;

    using VcrLocalization;
    using Localization = VcrLocalization.Localization;

    using VcrUtilsLib.Comparers;
    using VcrUtilsLib.Helpers.Optimization;

    /// <summary>
    ///     Окно для редактирования повреждения (условия).
    /// </summary>
    public partial class ConditionTemplateEditorWindow : IConditionTemplateEditorWindow
    {
        #region Static Fields

        /// <summary>
        /// Shared by every editor window, so its settings and last selection carry over between
        /// windows; the static constructor sets it up once to accept several files at a time.
        /// </summary>
        private static OpenFileDialog openFileDialog;

        /// <summary>
        ///     Исходные данные.
        /// </summary>
        private static readonly Dictionary<string, ConditionEditorSourcesContainer> _buffer;

        #endregion

        #region Fields

        /// <summary>
        ///     Описание.
        /// </summary>
        private string _description;

        /// <summary>
        /// Shown in the description combo box and after the section alias in the title; it starts
        /// empty so the Section setter can build a title before SetDescription runs.
        /// </summary>
        private string _descriptionTag = "";

        /// <summary>
        ///     Файловая секция.
        /// </summary>
        private string _section;

        /// <summary>
        ///     Текущий шаблон.
        /// </summary>
        private ConditionTemplate currentTemplate;

        /// <summary>
        /// Snapshot that Cancel_Click uses to restore the template's Severity; while it is null,
        /// the template keeps its current value.
        /// </summary>
        private string severityBuffer;

        /// <summary>
        ///     Снимок состояния первоначальный.
        /// </summary>
        private string conditionBuffer;

        /// <summary>
        ///     Флаг заполнения компонентов данными.
        /// </summary>
        private bool isLoaded;

        /// <summary>
        /// Raised while SetDescription rebuilds the description combo box, so the selection handler
        /// ignores those programmatic changes.
        /// </summary>
        private bool auto;

        #endregion

        #region Static Constructors

        /// <summary>
        ///     Конструктор.
        /// </summary>
        static ConditionTemplateEditorWindow()
        {
            // Runs once per process before any window is built, so the dialog and the source cache
            // are shared by all instances.
            openFileDialog = new OpenFileDialog();
            _buffer = new Dictionary<string, ConditionEditorSourcesContainer>();
            openFileDialog.Multiselect = true;
            openFileDialog.Filter = "All Image Files | *.*";

        }
        #endregion

        #region Properties

        /// <summary>
        ///     Секция, к которой относится шаблон.
        /// </summary>
        public string Section
        {
            get
            {
                return _section;
            }
            set
            {
                // Stored lower-cased, so different casings of one section share a single key in
                // the static source cache; a null value throws here.
                _section = value.ToLower();
                this.Title = SectionsNamesConfig.GetFriendlyAlias(_section) + ": " + _descriptionTag;
            }
        }

        /// <summary>
        ///     Отправитель.
        /// </summary>
        public object Sender { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        ///     Конструктор.
        /// </summary>
        public ConditionTemplateEditorWindow()
        {
            this.InitializeComponent();
            
            this.PrepareStrings();

            // Stays disabled until loaded fills the combo boxes; for the prior paint section load
            // returns early, so OK stays disabled there.
            this.OkButton.IsEnabled = false;
            this.Owner = WindowsController.ReportEditor;

            // Запретить фотографирование при 0 подключенных камерах.
            this.ShotButton.IsEnabled = WpfCap.DevicesManager.Instance.Devices.Length > 0;
            _description = string.Empty;
            currentTemplate = new ConditionTemplate();
            UC_ImageGallery gallery = WindowsController.ReportEditor.ImageGallery;
            ResponsiveImagesContainer container = gallery.ImageUploader.ResponsiveImagesContainer;
            // Fills this window's gallery panel from snapshot lists of the report gallery's images
            // and of this window's condition images.
            ResponsiveImagesContainer.FillContainer(container.Images.ToList(), this.ConditionImages.Images.ToList());

            // Запретить фотографирование при 0 подключенных камерах.
            this.ShotButton.IsEnabled = WpfCap.DevicesManager.Instance.Devices.Length > 0;

            this.descriptionNewTextBox.WindowOwner = this;
        }


        public ConditionTemplateEditorWindow(string section)
            : this()
        {
            // The setter lower-cases the section before load reads it as the cache key.
            this.Section = section;
            // Loading starts here, before the four-argument constructor replaces currentTemplate,
            // so loaded works with whichever template is current when its dispatcher callback
            // runs.
            load();
        }

        /// <summary>
        /// Callback for the asynchronous load: it marshals onto the UI thread with
        /// Dispatcher.Invoke and binds both lists. It preselects the template's severity by item
        /// equality and its condition through StringsHelper.AreEqualInLowCase, or shows the
        /// placeholder, and then enables OK. It always returns true.
        /// </summary>
        private bool loaded(ConditionEditorSourcesContainer sources)
        {
            ConditionEditorSourcesContainer localsources = sources;
            this.Dispatcher.Invoke(
                () =>
                {
                    this.conditionCombobox.ItemsSource = localsources.ConditionPrimitives;
                    severityCombobox.ItemsSource = localsources.SeverityPrimitives;
                    if (!string.IsNullOrEmpty(currentTemplate.Severity))
                    {
                        severityCombobox.SelectedItem = currentTemplate.Severity;
                    }
                    else
                    {
                        // Shows the NOT SPECIFIED placeholder that getPrimitives puts at the head
                        // of each list.
                        severityCombobox.Text = "NOT SPECIFIED";
                    }

                    if (!string.IsNullOrEmpty(currentTemplate.Condition))
                    {
                        conditionCombobox.SelectedItem =
                            localsources.ConditionPrimitives.FirstOrDefault(
                                x => StringsHelper.AreEqualInLowCase(x, currentTemplate.Condition));
                    }
                    else
                    {
                        conditionCombobox.Text = "NOT SPECIFIED";
                    }

                    if (!string.IsNullOrEmpty(currentTemplate.DescriptionNew))
                    {
                        descriptionNewTextBox.Text = currentTemplate.DescriptionNew;
                    }
                });
            this.Dispatcher.Invoke(
            () =>
            {
                // Кнопка OK.
                this.OkButton.IsEnabled = true;
            });

            return true;
        }

        /// <summary>
        ///     Конструктор.
        /// </summary>
        /// <param name="sectionTab">
        ///     Секция.
        /// </param>
        /// <param name="descriptionTag">
        ///     Описание.
        /// </param>
        /// <param name="sender">
        ///     Объект-обработчик.
        /// </param>
        public ConditionTemplateEditorWindow(
            string sectionTab,
            string descriptionName,
            string descriptionTag,
            object sender)
            : this(sectionTab)
        {
            // The chained constructors have already set Section and started loading; assigning
            // Section again lower-cases the same value and rebuilds the title.
            Owner = WindowsController.ReportEditor;
            this.Sender = sender;
            this.Section = sectionTab;
            this.SetDescription(descriptionName, descriptionTag);
            var currentReport = ContentController.ReportsController.CurrentReport;
            var vehicleCondition = ContentController.ReportsController.CurrentReport.VehicleCondition;
            // Looks up the template stored in the report for this section and description name; a
            // miss yields a blank template, which ClearButton_Click later treats as unsaved.
            currentTemplate = ConditionTemplatesSearchHelper.FindTemplate(
              vehicleCondition.ConditionTemplates,
              sectionTab,
              descriptionName);
            if (currentTemplate == null)
            {
                currentTemplate = new ConditionTemplate();
            }

            // Template images are shown sorted by their Order field, and the gallery panel is then
            // synchronised with that set.
            ConditionImages.GetImages(currentTemplate.ImagesEntries.OrderBy(x => x.Order).Select(x => x.ImageEntry));
            ResponsiveImagesContainer.SyncWith(ConditionImages.Images);
        }

        private void load()
        {
            // The prior paint section gets no catalogue lists, so its combo boxes stay empty and
            // loaded never runs.
            if (StringsHelper.AreEqualInLowCase(Section, SectionsNamesConfig.PriorPaintSectionId))
            {
                return;
            }

            // loadingOperation may query the service, and loaded receives its result.
            AsyncHelper.InvokeAsync(loadingOperation, loaded);
        }

        #endregion

        #region Methods

        /// <summary>
        ///     Получить описание дефекта.
        /// </summary>
        /// <returns>
        ///     Дефект.
        /// </returns>
        public string GetDescription()
        {
            return _description;
        }

        /// <summary>
        ///     Получить новый текст.
        /// </summary>
        /// <returns>
        ///     Новый текст.
        /// </returns>
        public string GetDescriptionNew()
        {
            return this.descriptionNewTextBox.Text;
        }

        /// <summary>
        ///     Получить состояние.
        /// </summary>
        /// <returns>
        ///     Состояние.
        /// </returns>
        public string GetCondition()
        {
            return this.conditionCombobox.Text;
        }

        public string GetSeverity()
        {
            return this.severityCombobox.Text;
        }
        /// <summary>
        ///     Записать данные.
        /// </summary>
        /// <param name="descriptionTag">
        ///     Описание.
        /// </param>
        public void SetDescription(string descriptionName, string descriptionTag)
        {
            _description = descriptionName;
            _descriptionTag = descriptionTag;
            // Suppresses DescriptionCombobox_OnSelectionChanged while the list is rebuilt; without
            // it, Clear and the new selection would call SetDescription(string) and overwrite the
            // description name with the tag.
            auto = true;
            this.descriptionCombobox.Items.Clear();
            this.descriptionCombobox.Items.Add(_descriptionTag);
            this.descriptionCombobox.SelectedIndex = 0;
            auto = false;
            // Rebuilt here because the tag shown after the section alias has just changed.
            this.Title = SectionsNamesConfig.GetFriendlyAlias(Section) + ": " + _descriptionTag;
        }

        /// <summary>
        /// Called by the combo box selection handler; the name and the tag both take the selected
        /// text, and the title is not rebuilt.
        /// </summary>
        public void SetDescription(string descriptionName)
        {
            _description = descriptionName;
            _descriptionTag = descriptionName;
        }

        void IConditionTemplateEditorWindow.Close()
        {
            this.Close();
        }

        /// <summary>
        /// OK handler. The clash check uses the current section and description name. A description
        /// already used by a template with a different Id shows a warning and keeps the window
        /// open, while a match on the template being edited is allowed.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            VehicleCondition vehicleCondition = ContentController.ReportsController.CurrentReport.VehicleCondition;
            ConditionTemplate existing = ConditionTemplatesSearchHelper.FindTemplate(
                vehicleCondition.ConditionTemplates,
                this.Section,
                this._description);

            // Объект с таким же названием уже существует.
            if (existing != null && existing.Id != this.currentTemplate.Id)
            {
                ServiceDialogsController.Message(Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.Title_Warning), Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.Message_ConditionIsAlreadyExists));
                return;
            }

            // Buffered uploads are accepted into the report gallery before Close, because the
            // Closing handler empties that buffer.
            UiController.EditorsWindowsController.SubmitChanges();

            WindowsController.ReportEditor.ImageGallery.ImageUploader.AcceptFromBuffer();
            this.DeleteImagePanel.Accept();
            this.Close();
        }

        /// <summary>
        /// Restores Severity and Condition from their snapshots when these are set; nothing is
        /// submitted.
        /// </summary>
        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            currentTemplate.Severity = severityBuffer ?? currentTemplate.Severity;
            currentTemplate.Condition = conditionBuffer ?? currentTemplate.Condition;
            this.Close();
        }

        private void UploadImages_Click(object sender, RoutedEventArgs e)
        {
            // Returns when the user cancels the file dialog.
            if (openFileDialog.ShowDialog(this).Value == false) return;

            for (int i = 0; i < openFileDialog.FileNames.Length; i++)
            {
                string fileName = openFileDialog.FileNames[i];
                // Files that no longer exist are skipped without notice.
                if (!System.IO.File.Exists(fileName)) continue;

                ImagePreviewItem currentItem = ImagesHelper.CreateImagePreviewItem(fileName, this.ConditionImages);

                var imageUploader = WindowsController.ReportEditor.ImageGallery.ImageUploader;
                // When this window shows the gallery's own collection, adding the item there is
                // enough; otherwise the item is also queued in the uploader buffer, which OK
                // accepts and Closing clears.
                if (this.ConditionImages.Images != imageUploader.ResponsiveImagesContainer.Images)
                {
                    imageUploader.AddToBuffer(currentItem);
                }

                ConditionImages.Images.Add(currentItem);
            }
        }

        private void Shot_Click(object sender, RoutedEventArgs e)
        {
            // Hands the camera window this window's gallery panel and condition image collection,
            // and blocks until the camera window closes.
            var capturerWindow = new CameraWindow();
            capturerWindow.Container = ResponsiveImagesContainer;
            capturerWindow.Collection = this.ConditionImages.Images;

            capturerWindow.Owner = this;

            capturerWindow.ShowDialog();
        }

        /// <summary>
        ///     Локализовать строки.
        /// </summary>
        private void PrepareStrings()
        {
            // The localized title lasts only until the Section setter or SetDescription replaces
            // it.
            this.Title = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.DescriptionEditorTitle);
            this.OkButton.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.OkString);
            this.CancelButton.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.CancelString);
            this.AddImagesButton.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.AddImagesButton);
            this.ShotButton.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.CameraShotButton);
            this.ConditionLabel.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.DescriptionEditorConditionLabel);
            this.DescriptionLabel.Content = Localization.LocalizationController.Translate( Localization.LocalizedContentConfig.DescriptionEditorDescriptionLabel);
            this.SeverityCommentLabel.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.DescriptionSeverityCommentLabel);
            this.DescriptionNewLabel.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.DescriptionEditorDescriptionNewLabel);
            this.AssignImagesLabel.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.DescriptionEditorAssignImagesLabel);
            this.ImagesGalleryLabel.Content = Localization.LocalizationController.Translate(Localization.LocalizedContentConfig.DescriptionEditorGalleryLabel);
            
            this.ConditionImages.LocalizeStrings();
            this.ResponsiveImagesContainer.LocalizeStrings();
            this.DeleteImagePanel.LocalizeStrings();
        }

        /// <summary>
        /// Runs on every close, including after OK, so buffered uploads survive only if
        /// Button_Click has already accepted them; it also releases the report editor's condition
        /// information panel.
        /// </summary>
        private void ConditionTemplateEditorWindow_OnClosing(object sender, CancelEventArgs e)
        {
            // Очистка буфера на закрытии окна.
            var imageUploader = WindowsController.ReportEditor.ImageGallery.ImageUploader;
            imageUploader.ImagesUploadingBuffer.Clear();

            WindowsController.ReportEditor.Condition.ConditionInformationPanel.Release();
        }

        private void ClearButton_Click(object sender, RoutedEventArgs e)
        {
            if (this.currentTemplate == null) return;

            // Удаление несохранённого шаблона - просто закрытие окна.
            if (!ContentController.ReportsController.CurrentReport.VehicleCondition.ConditionTemplates.Contains(this.currentTemplate))
            {
                this.Close();
                return;
            }

            // For a saved template, the fields are reset to the same placeholders the loader uses
            // and then submitted through the editors controller.
            this.severityCombobox.Text = "NOT SPECIFIED";
            this.conditionCombobox.Text = "NOT SPECIFIED";
            this.descriptionNewTextBox.Text = "";

            // Удаление всех картинок приводит к удалению из текущего шаблона.
            this.ConditionImages.Images.Clear();

            UiController.EditorsWindowsController.SubmitChanges();
            this.Close();
        }

        private ConditionEditorSourcesContainer loadingOperation()
        {
            // Each section queries the service only once; later windows for the same section reuse
            // the cached lists.
            if (!_buffer.ContainsKey(Section))
            {
                using (var ctx = ServiceContext.Open())
                {
                    // The mechanics, prior paint and other sections share the generic catalogue
                    // attributes, and any other section builds its own; for example, section
                    // "interior" gives "overall_condition_interior_condition".
                    string condAttr = StringsHelper.AreEqualInLowCase(Section, SectionsNamesConfig.MechanicsSectionId)
                                   || StringsHelper.AreEqualInLowCase(
                                       Section,
                                       SectionsNamesConfig.PriorPaintSectionId)
                                   || StringsHelper.AreEqualInLowCase(Section, SectionsNamesConfig.OtherSectionId)
                                          ? "condition_condition"
                                          : "overall_condition_" + Section + "_condition";
                    IOrderedEnumerable<string> condition =
                        ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(
                            ctx,
                            condAttr).Select(x => x.item_caption).OrderBy(x => x, AlphanumComparator.Instance);

                    string sevAttr = StringsHelper.AreEqualInLowCase(Section, SectionsNamesConfig.MechanicsSectionId)
                                  || StringsHelper.AreEqualInLowCase(Section, SectionsNamesConfig.PriorPaintSectionId)
                                  || StringsHelper.AreEqualInLowCase(Section, SectionsNamesConfig.OtherSectionId)
                                         ? "condition_severity"
                                         : "overall_condition_" + Section + "_severity";
           
                    // Severity captions keep the order chosen by SeveritySortingHelper, while
                    // condition captions are ordered with AlphanumComparator.
                    IEnumerable<string> sev = SeveritySortingHelper.Sort(
                        ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(ctx, sevAttr)
                            .Select(x => x.item_caption));

                    _buffer.Add(
                        Section,
                        new ConditionEditorSourcesContainer
                        {
                            ConditionPrimitives = getPrimitives(condition), SeverityPrimitives = getPrimitives(sev)
                        });
                }
            }
            return _buffer[Section];
        }

        /// <summary>
        /// Returns a new list with the NOT SPECIFIED placeholder first, followed by source in its
        /// given order; for example, ["Minor", "Major"] gives ["NOT SPECIFIED", "Minor", "Major"],
        /// and an empty source gives just the placeholder.
        /// </summary>
        private List<string> getPrimitives(IEnumerable<string> source)
        {
            var lst = new List<string>();
            lst.Add("NOT SPECIFIED");
            lst.AddRange(source);
            return lst;
        }

        private void DescriptionCombobox_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // Changes made by SetDescription(string, string) are ignored; a user pick replaces
            // both the name and the tag with the selected text.
            if (auto) return;
            var val = descriptionCombobox.SelectedItem.ToString();
            this.SetDescription(val);
        }

        #endregion
    }
}
