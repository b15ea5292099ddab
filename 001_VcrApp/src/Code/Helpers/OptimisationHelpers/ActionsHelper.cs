/*
 * Exposes UI updates as stored delegates, so callers can pass them to Dispatcher.Invoke together
 * with their arguments. Each public field wraps one private method. These cover logging to a text
 * box, adding a lookup and refreshing the element, refilling an element, setting an element's
 * current value, and updating progress bars. Add and FillUse look up strategies in the binder by
 * element, so the element must already be registered there.
 */
namespace VcrApp.Code.Helpers.OptimisationHelpers
{
    using System;
    using System.Collections.ObjectModel;
    using System.Windows.Controls;
    using Entities.ServiceEntities;
    using global::VcrApp.Code.Controllers;
    using global::VcrApp.UC;
    using global::VcrApp.UC.ReportEditor.Condition;
    using global::VcrApp.Windows;

    public static class ActionsHelper
    {
        public static readonly Action<InventoryWindow, int> ImagesDownloadingProgressChangedAction =
            ProgressChanged;

        public static readonly Action<IResponsiveUIElement, ObservableCollection<ILookUp>, ILookUp> AddAction =
            Add;

        public static readonly Action<IResponsiveUIElement> FillUseAction = FillUse;
        /// <summary>
        /// SelectValue has two overloads; each field's delegate type decides which one it binds to.
        /// </summary>
        public static readonly Action<IReportEditorInterfaceElement, string> SelectValueAction = SelectValue;

        public static readonly Action<ResponsiveComboBox, string> SelectValueComboBoxAction =
            SelectValue;

        public static readonly Action<MainWindow, double, string> SetProgressAction = SetProgress;
        public static readonly Action<TextBox, string> ToLogAction = ToLog;


        private static void ToLog(TextBox textBox, string message)
        {
            textBox.AppendText(message + Environment.NewLine);
            // Scrolls after appending so the newest line stays in view.
            textBox.ScrollToEnd();
        }

        private static void Add(IResponsiveUIElement fillableElement, ObservableCollection<ILookUp> lookUps,
                                ILookUp lookUp)
        {
            // Adds the item before refreshing so the refreshing strategy sees the new item in
            // lookUps.
            lookUps.Add(lookUp);

            var strategy =
                ContentController.ReportsController.Binder.MainInformationElementsDictionary[fillableElement].StrategiesContainer.
                    RefreshingStrategy;
            strategy.Refresh(fillableElement, lookUps);
        }

        private static void FillUse(IResponsiveUIElement fillableElement)
        {
            var strategy =
                ContentController.ReportsController.Binder.MainInformationElementsDictionary[fillableElement].StrategiesContainer.
                    FillingStrategy;
            // UiFillingHelper calls this through FillUseAction on the control's dispatcher, after
            // the buffers have been filled.
            strategy.RefreshFilling(fillableElement);
        }

        private static void SelectValue(IReportEditorInterfaceElement element, string value)
        {
            element.SetCurrentValue(value);
        }

        private static void SelectValue(ResponsiveComboBox element, string text)
        {
            element.SetCurrentValue(text);
        }

        private static void SetProgress(MainWindow window, double progressValue, string progressMessage)
        {
            // Must run on the window's UI thread, which is why it is exposed as a delegate for
            // Dispatcher.Invoke.
            window.ucProgressBarExt.SetProgress(progressValue, progressMessage);
        }

        private static void ProgressChanged(InventoryWindow invWindow, int value)
        {
            invWindow.ImagesDownloadingProgressBar.Value = value;
        }
    }
}
