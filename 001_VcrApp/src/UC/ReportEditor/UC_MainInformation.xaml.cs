/*
 * Sets up the vehicle main-information panel: it maps its responsive child controls by name, wires
 * the single-line key handling and a body-to-doors/top default rule, and translates its labels.
 * SetDependencies is called separately and chains the cascading pickers. Type drives make and
 * body, make drives model, and model drives trim; each change refills the dependent picker and
 * resets it. VIN decoding runs on a worker task after a length check. VinController's in-progress
 * flag is raised and the button disabled until the task's finally block restores both on the UI
 * thread. A barcode dialog can fill the VIN box, and both enablement setters marshal through the
 * dispatcher.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrApp.Code.Helpers.FillingHelpers;
using VcrApp.UC.Primitives;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.Windows;
using VcrLocalization.Localization;
using VcrUtilsLib.Helpers.MVVC;
using VcrUtilsLib.LogsController;

namespace VcrApp.UC.ReportEditor
{
    public partial class UC_MainInformation : ILocalizeable
    {
        /// <summary>
        /// Responsive child controls keyed by their Name, filled once in the constructor.
        /// </summary>
        public Dictionary<string, IResponsiveUIElement> AutoCompletes;

        public UC_MainInformation()
        {
            try
            {
                InitializeComponent();

                // Built after InitializeComponent because the children exist only then; two
                // responsive children with the same Name make ToDictionary throw, and the
                // remaining setup below is skipped.
                AutoCompletes = ChildsHelper
                    .GetLogicalChildCollection<UIElement>(this)
                    .OfType<IResponsiveUIElement>()
                    .ToDictionary(x => x.Name, x => x);

                Constants.PrepareNotSpecifiedValuesForControls(this);

                // The three single-line text boxes share one key handler from UiController.
                freeText.PreviewKeyDown += UiController.SingleLineTextBoxKeyDown;
                stock.PreviewKeyDown += UiController.SingleLineTextBoxKeyDown;
                odometer.PreviewKeyDown += UiController.SingleLineTextBoxKeyDown;

                // Changing the body style resets doors and top style to the defaults for the new
                // body id.
                body.IdChanging += BodyIdChanging;

                LocalizeStrings();
            }
            catch (Exception ex)
            {
                // Any setup failure is only logged, so the control can be left partly initialised.
                LogsController.Write(this.GetType(), ex);
                
            }
        }


        private void BodyIdChanging(object sender, IdChangingEventArgs idChangingEventArgs)
        {
            // Reads the id from the event args rather than from the body control, so the defaults
            // follow the id being set.
            var id = idChangingEventArgs.NewId;

            var newDoorsDefaultValue = BodyToDoorsRelationships.GetDefaultValue(id);
            var newTopDefaultValue = BodyToTopRelationships.GetDefaultValue(id);

            // Doors are set by id while top style is set by value, matching the two different
            // setter calls.
            doors.SetById(newDoorsDefaultValue);
            top_Style.SetCurrentValue(newTopDefaultValue);
        }

        /// <summary>
        /// Set VIN button to enable access depends on Internet access and current user grants.
        /// </summary>
        public void SetVinButtonEnability()
        {
            VinButtonEnablity = true;
            // The final state is the conjunction: enabled only when the session token grants VIN
            // decoding and the app is not in offline mode.
            VinButtonEnablity = ServiceController.UsersController.ApiProxy.SessionToken.VinDecodeAccess &&
                                !ServiceController.OnlineStatusController.OfflineMode;
        }

        #region Localization
        /// <summary>
        /// Re-run to refresh every caption after a language change.
        /// </summary>
        public void LocalizeStrings()
        {
            label_vin.Content = LocalizationController.Translate(LocalizedContentConfig.VinLabel);
            label_motorizedType.Content = LocalizationController.Translate(LocalizedContentConfig.MotorizedTypeLabel);
            label_year.Content = LocalizationController.Translate(LocalizedContentConfig.YearLabel);
            label_make.Content = LocalizationController.Translate(LocalizedContentConfig.MakeLabel);
            label_model.Content = LocalizationController.Translate(LocalizedContentConfig.ModelLabel);
            label_trim.Content = LocalizationController.Translate(LocalizedContentConfig.TrimLabel);
            label_freeText.Content = LocalizationController.Translate(LocalizedContentConfig.FreeTextLabel);
            label_condition.Content = LocalizationController.Translate(LocalizedContentConfig.ConditionLabel);
            label_titleStatus.Content = LocalizationController.Translate(LocalizedContentConfig.TitleStatusLabel);
            label_titledIn.Content = LocalizationController.Translate(LocalizedContentConfig.TitledInLabel);
            label_odometer.Content = LocalizationController.Translate(LocalizedContentConfig.OdometerLabel);
            label_exteriorColor.Content = LocalizationController.Translate(LocalizedContentConfig.ExteriorColorLabel);
            label_stock.Content = LocalizationController.Translate(LocalizedContentConfig.StockLabel);
            label_bodyStyle.Content = LocalizationController.Translate(LocalizedContentConfig.BodyStyleLabel);
            label_doors.Content = LocalizationController.Translate(LocalizedContentConfig.DoorsLabel);
            label_topStyle.Content = LocalizationController.Translate(LocalizedContentConfig.TopStyleLabel);
            label_interiorType.Content = LocalizationController.Translate(LocalizedContentConfig.InteriorTypeLabel);
            label_fuelType.Content = LocalizationController.Translate(LocalizedContentConfig.FuelTypeLabel);
            label_engine.Content = LocalizationController.Translate(LocalizedContentConfig.EngineLabel);
            label_transmission.Content = LocalizationController.Translate(LocalizedContentConfig.TransmissionLabel);
            label_driveType.Content = LocalizationController.Translate(LocalizedContentConfig.DriveTypeLabel);
            label_audio.Content = LocalizationController.Translate(LocalizedContentConfig.AudioLabel);
            label_interiorColor.Content = LocalizationController.Translate(LocalizedContentConfig.InteriorColorLabel);

            // Each localization pass also re-evaluates VIN button access from the current session
            // and online status.
            SetVinButtonEnability();
            
        }

        #endregion

        /// <summary>
        /// Set up dependand comboboxes list with possible values depends on current conditions
        /// </summary>
        public void SetDependencies()
        {
            // Defaults are chosen before the handlers below are attached, so these first
            // selections do not trigger any refill.
            motorizedType.SelectDefault();
            condition.SelectDefault();

            //make - dependent on type
            make.Dependency = motorizedType;
            ((IResponsiveUIElement) make.Dependency).IdChanging += (sender, args) =>
            {
                // The make list is refilled for the new type id and reset to its default; if that
                // changes make's id, the model handler below runs in turn and then the trim
                // handler.
                UpdateTextBox(make, args.NewId);
                make.SelectDefault();
            };
            //body - dependent on type
            body.Dependency = motorizedType;
            ((IResponsiveUIElement)body.Dependency).IdChanging += (sender, args) =>
            {
                // Body depends on type like make does, so it gets the same refill-and-reset step.
                UpdateTextBox(body, args.NewId);
                body.SelectDefault();
            };


            //model - dependent on make
            model.Dependency = make;
            ((IResponsiveUIElement) model.Dependency).IdChanging += (sender, args) =>
            {
                // Model is refilled from the new make id, which continues the cascade down to
                // trim.
                UpdateTextBox(model, args.NewId);
                model.SelectDefault();
            };


            //trim - dependent on model
            trim.Dependency = model;
            ((IResponsiveUIElement) trim.Dependency).IdChanging += (sender, args) =>
            {
                // Trim is the end of the chain, so nothing depends on it here.
                UpdateTextBox(trim, args.NewId);
                trim.SelectDefault();
            };
        }

        /// <summary>
        /// Specify action after add control to main grid
        /// </summary>
        public void PrepareAction()
        {
        }

        /// <summary>
        /// Actualize text in dependand textbox
        /// </summary>
        /// <param name="element"></param>
        /// <param name="newMasterId"></param>
        private void UpdateTextBox(IResponsiveUIElement element, long newMasterId)
        {
            // The element's list is rebuilt by UiFillingHelper using the master's new id as the
            // filter.
            UiFillingHelper.RefreshElement(element, newMasterId);
        }

        /// <summary>
        /// Decode vin numbers
        /// </summary>
        private void button_vin_decode_Click(object sender, RoutedEventArgs e)
        {
            #region Check vin

            // A standard VIN has 17 characters, so a 16-character entry is rejected with a
            // warning, while 17 or more passes on to decoding.
            if (this.vin.Text.Length < 17)
            {
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Warning),
                    LocalizationController.Translate(LocalizedContentConfig.Message_ShortVin));
                return;
            }

            #endregion

            // The flag is set and the button disabled before the task starts, so a second click
            // cannot start another decode until AsyncVin's finally block resets them.
            VinController.DecodeIsInProcess = true;
            button_vin_decode.IsEnabled = false;
            // The text is copied on the UI thread because the worker must not read the TextBox.
            var vin = this.vin.Text;
            // The task is not awaited; AsyncVin handles its own errors and cleanup.
            System.Threading.Tasks.Task.Factory.StartNew(() => AsyncVin(vin));
        }

        /// <summary>
        /// Async processing of vin decoding
        /// </summary>
        /// <param name="vin">Requested vin number</param>
        private void AsyncVin(string vin)
        {
            try
            {
                VinController.DecodeVin(vin);
            }
            catch (Exception exc)
            {
                // Decoding errors are shown with the exception's own message, called from the
                // worker thread.
                ServiceDialogsController.Message(LocalizationController.Translate(LocalizedContentConfig.Title_Error),
                    exc.Message);
            }
            finally
            {
                // Runs whether decoding succeeded or failed, and Invoke moves the reset onto the
                // UI thread.
                Dispatcher.Invoke((Action) (() =>
                {
                    VinController.DecodeIsInProcess = false;
                    button_vin_decode.IsEnabled = true;
                }));
            }
        }

        /// <summary>
        /// The getter reads IsEnabled directly, so it must be called on the UI thread; only the
        /// setter marshals through the dispatcher.
        /// </summary>
        public bool VinButtonEnablity
        {
            get { return button_vin_decode.IsEnabled; }
            set
            {
                Dispatcher.Invoke((Action) (() =>
                {
                    button_vin_decode.IsEnabled = value;
                }));
            }
        }

        #region Barcode reader

        private void ReadVin_OnClick(object sender, RoutedEventArgs e)
        {
            // A new modal window opens on each click, and ShowDialog blocks until it closes.
            var window = new BarcodeWindow();
            // The handler is subscribed before ShowDialog so results raised while the dialog is
            // open are received.
            window.Decoded += Decoded;
            window.ShowDialog();
        }

        private void Decoded(object sender, VinDecoderResultEventArgs vinDecoderResultEventArgs)
        {
            var result = vinDecoderResultEventArgs.ResultString;

            Dispatcher.Invoke((Action) (() =>
            {
                // An empty scan result leaves the current VIN text unchanged.
                if (result != string.Empty)
                {
                    vin.Text = result;
                }
            }));
        }

        /// <summary>
        /// Controls the barcode-read button the same way VinButtonEnablity controls the decode
        /// button.
        /// </summary>
        public bool VinDetectorEnability
        {
            get { return readVin.IsEnabled; }
            set
            {
                Dispatcher.Invoke((Action)(() =>
                {
                    readVin.IsEnabled = value;
                }));
            }
        }
        #endregion
    }
}
