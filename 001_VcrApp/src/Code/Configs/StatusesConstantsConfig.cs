/*
 * Maps each report sync status to a localized label, a colour brush and a tooltip. The brushes are
 * read once from application resources in the static constructor. PrepareStatuses then builds a
 * fresh singleton, fills its labels from the localization layer, copies them into
 * InventoryInfoHelper, and fills two dictionaries keyed by those translated labels. GetBrush and
 * GetToolTip, and the StatusToBrushConverter used in bindings, look a status up by its string form
 * and fall back to a transparent brush or an empty string. Until PrepareStatuses has run, every
 * lookup gets the fallback.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Data;
using System.Windows.Media;
using VcrApp.Code.Helpers;
using VcrLocalization.Localization;

namespace VcrApp.Code.Configs
{
	/// <summary>
	///Конфигурация для статусов отчетов
	/// </summary>
    internal class StatusesConstantsConfig : DependencyObject
    {
        /// <summary>
        /// The shared instance is replaced whole by PrepareStatuses, so any reference kept to an
        /// older instance keeps that instance's labels and dictionaries.
        /// </summary>
        private static StatusesConstantsConfig _instance;

        public static StatusesConstantsConfig Instance
        {
            set { _instance = value; }
            // Created lazily if read before PrepareStatuses runs; such an instance has null labels
            // and empty dictionaries, so every lookup returns the fallback.
            get
            {
                if (_instance == null)
                {
                    _instance = new StatusesConstantsConfig();
                }
                return _instance;
            }
        }

        public string UnknownStatus
        {
            get { return (string)GetValue(UnknownStatusProperty); }
            set { SetValue(UnknownStatusProperty, value); }
        }
        /// <summary>
        /// Registered under the name "UnknownStatusProperty" while the wrapper is called
        /// UnknownStatus; the wrapper reads and writes through this field, so it does not depend on
        /// the registered name. The default value is null. The same pattern repeats for every
        /// status below.
        /// </summary>
        public static readonly DependencyProperty UnknownStatusProperty =
         DependencyProperty.Register(
            "UnknownStatusProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        public string OfflineNew
        {
            get { return (string)GetValue(OfflineNewProperty); }
            set { SetValue(OfflineNewProperty, value); }
        }
        public static readonly DependencyProperty OfflineNewProperty =
         DependencyProperty.Register(
            "OfflineNewProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        public string OfflineSynchronized
        {
            get { return (string)GetValue(OfflineSynchronizedProperty); }
            set { SetValue(OfflineSynchronizedProperty, value); }
        }
        public static readonly DependencyProperty OfflineSynchronizedProperty =
         DependencyProperty.Register(
            "OfflineSynchronizedProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        public string OfflineChanged
        {
            get { return (string)GetValue(OfflineChangedProperty); }
            set { SetValue(OfflineChangedProperty, value); }
        }
        public static readonly DependencyProperty OfflineChangedProperty =
         DependencyProperty.Register(
            "OfflineChangedProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        public string OfflineNoReport
        {
            get { return (string)GetValue(OfflineNoReportProperty); }
            set { SetValue(OfflineNoReportProperty, value); }
        }
        public static readonly DependencyProperty OfflineNoReportProperty =
         DependencyProperty.Register(
            "OfflineNoReportProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        public string Synchronized
        {
            get { return (string)GetValue(SynchronizedProperty); }
            set { SetValue(SynchronizedProperty, value); }
        }
        public static readonly DependencyProperty SynchronizedProperty =
         DependencyProperty.Register(
            "SynchronizedProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        public string NoReport
        {
            get { return (string)GetValue(NoReportProperty); }
            set { SetValue(NoReportProperty, value); }
        }
        public static readonly DependencyProperty NoReportProperty =
         DependencyProperty.Register(
            "NoReportProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        public string LocalNew
        {
            get { return (string)GetValue(LocalNewProperty); }
            set { SetValue(LocalNewProperty, value); }
        }
        public static readonly DependencyProperty LocalNewProperty =
         DependencyProperty.Register(
            "LocalNewProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        public string LocalChanged
        {
            get { return (string)GetValue(LocalChangedProperty); }
            set { SetValue(LocalChangedProperty, value); }
        }
        public static readonly DependencyProperty LocalChangedProperty =
         DependencyProperty.Register(
            "LocalChangedProperty",
            typeof(string),
            typeof(StatusesConstantsConfig),
            new PropertyMetadata(null)
         );

        /// <summary>
        /// Runs once, on first use of the type, and needs Application.Current with its resources
        /// already loaded. A null Application.Current throws here and surfaces as a
        /// TypeInitializationException. A missing key, or a resource that is not a SolidColorBrush,
        /// leaves that field null because of the "as" cast.
        /// </summary>
        static StatusesConstantsConfig()
        {
            UnknownStatusBrush = Application.Current.Resources["UnknownStatusBrush"] as SolidColorBrush;
            OfflineSynchronizedBrush = Application.Current.Resources["OfflineSynchronizedBrush"] as SolidColorBrush;
            OfflineNewBrush = Application.Current.Resources["OfflineNewBrush"] as SolidColorBrush;
            OfflineChangedBrush = Application.Current.Resources["OfflineChangedBrush"] as SolidColorBrush;
            OfflineNoReportBrush = Application.Current.Resources["OfflineNoReportBrush"] as SolidColorBrush;
            SynchronizedBrush = Application.Current.Resources["SynchronizedBrush"] as SolidColorBrush;
            NoReportBrush = Application.Current.Resources["NoReportBrush"] as SolidColorBrush;
            LocalNewBrush = Application.Current.Resources["LocalNewBrush"] as SolidColorBrush;
            LocalChangedBrush = Application.Current.Resources["LocalChangedBrush"] as SolidColorBrush;

            // The fallback brush is built here rather than taken from resources, so it exists even
            // if the resource keys are missing.
            TransparentBrush = new SolidColorBrush(Colors.Transparent);
        }

        /// <summary>
        /// Создает новый экземпляр класса конфигурации
        /// </summary>
        public static void PrepareStatuses()
        {
            // A new instance replaces any earlier one, so each call rebuilds the labels and both
            // dictionaries from the current translations.
            Instance = new StatusesConstantsConfig();

            Instance.UnknownStatus = LocalizationController.Translate(LocalizedContentConfig.UnknownStatus);
            Instance.OfflineNew = LocalizationController.Translate(LocalizedContentConfig.OfflineNewStatus);
            Instance.OfflineChanged = LocalizationController.Translate(LocalizedContentConfig.OfflineChangedStatus);
            Instance.OfflineSynchronized = LocalizationController.Translate(LocalizedContentConfig.OfflineSynchronizedStatus);
            Instance.OfflineNoReport = LocalizationController.Translate(LocalizedContentConfig.OfflineNotReportedStatus);
            Instance.Synchronized = LocalizationController.Translate(LocalizedContentConfig.SynchronizedStatus);
            Instance.NoReport = LocalizationController.Translate(LocalizedContentConfig.NoReportStatus);
            Instance.LocalNew = LocalizationController.Translate(LocalizedContentConfig.LocalNewStatus);
            Instance.LocalChanged = LocalizationController.Translate(LocalizedContentConfig.LocalChangedStatus);

            // The labels are handed over as plain strings; later changes to these dependency
            // properties are not passed on to InventoryInfoHelper by this class.
            InventoryInfoHelper.LocalChanged = Instance.LocalChanged;
            InventoryInfoHelper.LocalNew = Instance.LocalNew;
            InventoryInfoHelper.NoReport = Instance.NoReport;
            InventoryInfoHelper.Synchronized = Instance.Synchronized;
            InventoryInfoHelper.OfflineNoReport = Instance.OfflineNoReport;
            InventoryInfoHelper.OfflineNew = Instance.OfflineNew;
            InventoryInfoHelper.OfflineChanged = Instance.OfflineChanged;
            InventoryInfoHelper.OfflineSynchronized = Instance.OfflineSynchronized;
            InventoryInfoHelper.UnknownStatus = Instance.UnknownStatus;

            // The dictionaries are filled last because their keys are the labels set above.
            Instance.PrepareColorsPolitics();
            Instance.PrepareToolTips();
        }

        /// <summary>
        /// Соотношение статусов к соответствующим всплывающим подсказкам
        /// </summary>
        public Dictionary<string, string> StatusesToolTips = new Dictionary<string, string>();
        /// <summary>
        /// Keys are the translated labels, so Add throws ArgumentException if two statuses
        /// translate to the same text, and ArgumentNullException if a label is null, e.g. when this
        /// is called on an instance that PrepareStatuses has not filled.
        /// </summary>
        public void PrepareToolTips()
        {
            // Clearing first lets a repeat call on the same instance run without duplicate-key
            // errors.
            StatusesToolTips.Clear();

            StatusesToolTips.Add(UnknownStatus,
                LocalizationController.Translate(LocalizedContentConfig.UnknownStatusToolTip));
            StatusesToolTips.Add(OfflineNoReport,
                LocalizationController.Translate(LocalizedContentConfig.OfflineNotReportedStatusToolTip));
            StatusesToolTips.Add(OfflineNew,
                LocalizationController.Translate(LocalizedContentConfig.OfflineNewStatusToolTip));
            StatusesToolTips.Add(OfflineChanged,
                LocalizationController.Translate(LocalizedContentConfig.OfflineChangedStatusToolTip));
            StatusesToolTips.Add(OfflineSynchronized,
                LocalizationController.Translate(LocalizedContentConfig.OfflineSynchronizedStatusToolTip));
            StatusesToolTips.Add(Synchronized,
                LocalizationController.Translate(LocalizedContentConfig.SynchronizedStatusToolTip));
            StatusesToolTips.Add(NoReport,
                LocalizationController.Translate(LocalizedContentConfig.NoReportStatusToolTip));
            StatusesToolTips.Add(LocalNew,
                LocalizationController.Translate(LocalizedContentConfig.LocalNewStatusToolTip));
            StatusesToolTips.Add(LocalChanged,
                LocalizationController.Translate(LocalizedContentConfig.LocalChangedStatusToolTip));
        }

        /// <summary>
        /// Соотношение статусов к соответствующим кистям
        /// </summary>
        public Dictionary<string, SolidColorBrush> ColorsPolitics = new Dictionary<string, SolidColorBrush>();

        /// <summary>
        /// Получение кисти на основании статуса
        /// </summary>
        /// <param name="status">статус</param>
        /// <returns>кисть, соответствующая статусу</returns>
        public static SolidColorBrush GetBrush(object status)
        {
            // Matching uses ToString of the bound value, so any object whose text equals a
            // translated label matches, e.g. a string equal to the current Synchronized label.
            // Null or unmatched values get TransparentBrush.
            if (status != null && Instance.ColorsPolitics.ContainsKey(status.ToString()))
            {
                return Instance.ColorsPolitics[status.ToString()];
            }
            return TransparentBrush;
        }

        /// <summary>
        /// Получение всплывающей подсказки на основании статуса
        /// </summary>
        /// <param name="status">статус</param>
        /// <returns>подсказка, соответствующая статусу</returns>
        public static string GetToolTip(object status)
        {
            // Same matching rule as GetBrush; an unmatched or null status gets an empty string, so
            // no tooltip text is shown.
            if (status != null && Instance.StatusesToolTips.ContainsKey(status.ToString()))
            {
                return Instance.StatusesToolTips[status.ToString()];
            }
            return "";
        }

        /// <summary>
        /// Uses the same keys as PrepareToolTips: nine labels mapped to the nine static brushes. A
        /// brush that came out null in the static constructor is stored as null, and GetBrush then
        /// returns null for that status instead of the transparent fallback.
        /// </summary>
        protected void PrepareColorsPolitics()
        {
            ColorsPolitics.Clear();

            ColorsPolitics.Add(UnknownStatus, UnknownStatusBrush);
            ColorsPolitics.Add(OfflineNoReport, OfflineNoReportBrush);
            ColorsPolitics.Add(OfflineNew, OfflineNewBrush);
            ColorsPolitics.Add(OfflineChanged, OfflineChangedBrush);
            ColorsPolitics.Add(OfflineSynchronized, OfflineSynchronizedBrush);
            ColorsPolitics.Add(Synchronized, SynchronizedBrush);
            ColorsPolitics.Add(NoReport, NoReportBrush);
            ColorsPolitics.Add(LocalNew, LocalNewBrush);
            ColorsPolitics.Add(LocalChanged, LocalChangedBrush);
        }

        #region brushes

        /// <summary>
        /// Shared by all instances; within this class they are set only by the static constructor
        /// and are not reset by PrepareStatuses.
        /// </summary>
        public static SolidColorBrush UnknownStatusBrush;
        public static SolidColorBrush OfflineSynchronizedBrush;
        public static SolidColorBrush OfflineNewBrush;
        public static SolidColorBrush OfflineChangedBrush;
        public static SolidColorBrush OfflineNoReportBrush;
        public static SolidColorBrush SynchronizedBrush;
        public static SolidColorBrush NoReportBrush;
        public static SolidColorBrush LocalNewBrush;
        public static SolidColorBrush LocalChangedBrush;
        public static SolidColorBrush TransparentBrush;

        #endregion
    }
    
    /// <summary>
    /// One-way binding converter from a status value to its row brush.
    /// </summary>
    class StatusToBrushConverter : IValueConverter
    {
        /// <summary>
        /// Конвертация статуса в цвет
        /// </summary>
        /// <param name="value">статус</param>
        /// <param name="targetType">используется для привязки</param>
        /// <param name="parameter">используется для привязки</param>
        /// <param name="culture">используется для привязки</param>
        /// <returns>возвращает цвет отображения соответствующей строки</returns>
        public object Convert(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // targetType, parameter and culture are ignored; the result depends only on the
            // value's string form.
            return StatusesConstantsConfig.GetBrush(value);
        }

        public object ConvertBack(object value, Type targetType, object parameter,
            System.Globalization.CultureInfo culture)
        {
            // Converting back is not supported, so bindings that use this converter must be
            // one-way.
            throw new NotImplementedException();
        }
    }
}
