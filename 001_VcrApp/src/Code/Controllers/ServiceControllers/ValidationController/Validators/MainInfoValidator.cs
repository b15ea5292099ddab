/*
 * Validates the main information tab of the report editor by reading its controls and collecting a
 * translated message for each rule that fails. All checks run inside one Dispatcher.Invoke on the
 * control's dispatcher because they read WPF control state. Every rule is checked, so several
 * messages can come back together. The odometer rule lives in validOdometer, which is called
 * inside that same dispatcher call.
 */
namespace VcrApp.Code.Controllers.ServiceControllers.ValidationController.Validators
{
    using System;
    using System.Windows.Controls;
    using VcrApp.UC.ReportEditor;
    using VcrLocalization.Localization;
    using VcrApp.Code.Controllers;

    internal class MainInfoValidator : AbstractReportValidator
    {
        private UC_MainInformation _mainInformation;

        public MainInfoValidator(UC_MainInformation mainInformation, TabItem tabItem)
        {
            TabItem = tabItem;
            _mainInformation = mainInformation;
        }

        protected override void TemplatedValidate()
        {
            // Invoke is synchronous, so the messages are already in Errors when Valid counts them.
            _mainInformation.Dispatcher.Invoke(new Action(() =>
            {
                // Any VIN that is not exactly 17 characters fails; a 17-character VIN can still
                // fail the duplicate check that follows.
                if (_mainInformation.vin.Text.Length != 17)
                {
                    Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_VinAlert)/*Vin number invalid*/);
                }

                if (ContentController.MainModel.BadVin(_mainInformation.vin.Text,
                    ContentController.ReportsController.CurrentReport.Vehicle.vehicle_id))
                {
                    Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_VinAlreadyExists)/*Vin number already exists in inventory*/);
                }

                // An Id of 0 counts as no selection for each of the year, make, model, body and
                // condition pickers.
                if (_mainInformation.year.Id == 0)
                {
                    Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_YearAlert)/*Please select vehicle year*/);
                }

                if (_mainInformation.make.Id == 0)
                {
                    Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_MakeAlert)/*Please select vehicle make*/);
                }

                if (_mainInformation.model.Id == 0)
                {
                    Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_ModelAlert)/*Please select vehicle model*/);
                }

                if (_mainInformation.body.Id == 0)
                {
                    Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_BodyAlert)/*Please select vehicle body*/);
                }

                if (_mainInformation.condition.Id == 0)
                {
                    Errors.Add(LocalizationController.Translate(LocalizedContentConfig.Validation_ConditionAlert));
                }

                validOdometer();
            }));
        }

        /// <summary>
        /// Text that Convert.ToInt64 can't parse, such as empty, non-numeric or outside the long
        /// range, lands in the catch. Parsed values below 1, such as "0" or "-5", fail the range
        /// test. Both cases give the same message, while "120000" passes.
        /// </summary>
        private void validOdometer()
        {
            var odometer = string.Empty;
            try
            {
                odometer = _mainInformation.odometer.Text;
                var isValid = Convert.ToInt64(odometer);

                if (isValid < 1)
                {
                    ///Mileage must be a numeric integer greater than 0
                    Errors.Add(string.Format(LocalizationController.Translate(LocalizedContentConfig.Validation_OdometerAlert)));
                }
            }
            catch (Exception)
            {
                ///Mileage value is invalid
                Errors.Add(string.Format(LocalizationController.Translate(LocalizedContentConfig.Validation_OdometerAlert)));
            }
        }
    }
}
