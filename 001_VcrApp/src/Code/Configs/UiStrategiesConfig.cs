/*
 * Wires behaviour into the report editor's controls by handing each one strategy objects from
 * providers. These cover how a control's choices are filled, how its value is calculated, which
 * item is selected by default, how changes are announced and, for a few lookups, how the control
 * refreshes. Some strategies are shared members of a provider; others come from factory methods
 * that take a field name, a catalogue name, an entity type or another control. Config only passes
 * strategies to the Set methods, and what each assignment does is decided by the controls.
 */
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.UC.ReportEditor.Condition.RefreshingStrategies;
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies;
using VcrApp.Entities.ServiceEntities;
using VcrApp.Windows;

namespace VcrApp.Code.Configs
{
    internal static class UiStrategiesConfig
    {
        /// <summary>
        /// The calls run in order, so if a sub-panel or control is null, the NullReferenceException
        /// leaves the controls above it configured and those below it untouched.
        /// </summary>
        public static void Config(ReportEditor reportEditor)
        {
            // Listing categories get catalogue filling with string calculation. The notification
            // factory receives the control's own field name, a pattern repeated for the location
            // combo boxes below.
            reportEditor.ListingOptions.vehicle_listing_categories_evnerex.
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategy);

            reportEditor.ListingOptions.vehicle_listing_categories_evnerex.SetCalculatingStrategy
                (CalculatingStrategiesProvider.StringCalculatingStrategy);
            // This default-selection strategy is used only for this field; the other fields use
            // the configured or the catalogue-finding defaults.
            reportEditor.ListingOptions.vehicle_listing_categories_evnerex.SetDefaultSelectionStrategy
                (UC.DefaultSelectionStrategiesProvider.ListingCategoryDefaultSelectionStrategy);
            reportEditor.ListingOptions.vehicle_listing_categories_evnerex.SetNotificationStrategy
                (NotificationStrategiesProvider.
                GetCatalogueComboBoxNotificationStrategy("vehicle_listing_categories_evnerex"));


            // закен: locations

            reportEditor.LocationContacts.physical_location_ind.
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategy);
            // inspection_company_id is the only location catalogue filled with the
            // WithNotSpecified variant.
            reportEditor.LocationContacts.inspection_company_id.
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategyWithNotSpecified);
            reportEditor.LocationContacts.facilitated_auction_code.
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategy);
            reportEditor.LocationContacts.physical_location_code.
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategy);

            reportEditor.LocationContacts.facilitated_auction_code.
                SetCalculatingStrategy(CalculatingStrategiesProvider.CatalogueCalculatingStrategy);
            reportEditor.LocationContacts.physical_location_ind.
                SetCalculatingStrategy(CalculatingStrategiesProvider.CatalogueCalculatingStrategy);
            reportEditor.LocationContacts.inspection_company_id.
                SetCalculatingStrategy(CalculatingStrategiesProvider.CatalogueCalculatingStrategy);
            // The code field's calculation is built from the physical_location_ind control of the
            // same editor, which ties the two controls together.
            reportEditor.LocationContacts.physical_location_code.
                SetCalculatingStrategy(CalculatingStrategiesProvider.
                GetPhysicalLocationCodeCalculatingStrategy(reportEditor.LocationContacts.physical_location_ind));

            reportEditor.LocationContacts.physical_location_ind.
                SetDefaultSelectionStrategy(UC.DefaultSelectionStrategiesProvider.ConfiguredDefaultSelectionStrategy);
            // inspection_company_id and facilitated_auction_code find their default in the
            // catalogue by field name, while the two physical location fields use the configured
            // default.
            reportEditor.LocationContacts.inspection_company_id.
                SetDefaultSelectionStrategy(UC.DefaultSelectionStrategiesProvider.
                GetCatalogueFindingDefaultSelectionStrategy("inspection_company_id"));
            reportEditor.LocationContacts.facilitated_auction_code.
                SetDefaultSelectionStrategy(UC.DefaultSelectionStrategiesProvider.
                GetCatalogueFindingDefaultSelectionStrategy("facilitated_auction_code"));
            reportEditor.LocationContacts.physical_location_code.
                SetDefaultSelectionStrategy(UC.DefaultSelectionStrategiesProvider.ConfiguredDefaultSelectionStrategy);

            reportEditor.LocationContacts.physical_location_ind.
                SetNotificationStrategy(NotificationStrategiesProvider.
                GetCatalogueComboBoxNotificationStrategy("physical_location_ind"));
            reportEditor.LocationContacts.facilitated_auction_code.
                SetNotificationStrategy(NotificationStrategiesProvider.
                GetCatalogueComboBoxNotificationStrategy("facilitated_auction_code"));
            reportEditor.LocationContacts.physical_location_ind.
                SetNotificationStrategy(NotificationStrategiesProvider.
                GetCatalogueComboBoxNotificationStrategy("physical_location_ind"));
            reportEditor.LocationContacts.inspection_company_id.
                SetNotificationStrategy(NotificationStrategiesProvider.
                GetCatalogueComboBoxNotificationStrategy("inspection_company_id"));
            // The code field's notification is also built from the indicator control, matching its
            // calculating strategy.
            reportEditor.LocationContacts.physical_location_code.
                SetNotificationStrategy(NotificationStrategiesProvider.
                GetPhysicalLocationCodeNotificationStrategy(reportEditor.LocationContacts.physical_location_ind));

            // location calculations
            reportEditor.LocationContacts.textBox_address.
                SetCalculatingStrategy(CalculatingStrategiesProvider.VerbatimStringCalculatingStrategy);


            //// закен: Description

            reportEditor.Description.textBox_Description.
                SetCalculatingStrategy(CalculatingStrategiesProvider.VerbatimStringCalculatingStrategy);


            //// закен: AdditionalComments

            reportEditor.AdditionalComments.textBox_AdditionalComments.
                SetCalculatingStrategy(CalculatingStrategiesProvider.VerbatimStringCalculatingStrategy);


            //// закен: MainInformation 

            //// strings
            reportEditor.MainInformation.vin.
                SetCalculatingStrategy(CalculatingStrategiesProvider.VerbatimStringCalculatingStrategy);
            // Plain text boxes get only a calculating strategy; no filling, default or
            // notification strategy is set for them here.
            reportEditor.MainInformation.odometer.
                SetCalculatingStrategy(CalculatingStrategiesProvider.VerbatimStringCalculatingStrategy);
            reportEditor.MainInformation.freeText.
                SetCalculatingStrategy(CalculatingStrategiesProvider.VerbatimStringCalculatingStrategy);
            reportEditor.MainInformation.stock.
                SetCalculatingStrategy(CalculatingStrategiesProvider.VerbatimStringCalculatingStrategy);

            //// autocompletes

            //the interface is fillable and refreshable
            reportEditor.MainInformation.AutoCompletes["make"].
                SetRefreshingStrategy(RefreshingStrategiesProvider.RefillingRefreshingStrategy);
            // make, model, trim and body are the only controls given a refreshing strategy;
            // further down they also get lookup filling.
            reportEditor.MainInformation.AutoCompletes["model"].
                SetRefreshingStrategy(RefreshingStrategiesProvider.RefillingRefreshingStrategy);
            reportEditor.MainInformation.AutoCompletes["trim"].
                SetRefreshingStrategy(RefreshingStrategiesProvider.RefillingRefreshingStrategy);
            reportEditor.MainInformation.AutoCompletes["body"].
                SetRefreshingStrategy(RefreshingStrategiesProvider.RefillingRefreshingStrategy);

            //the interface is filldable
            reportEditor.MainInformation.AutoCompletes["motorizedType"].
                SetFillingStrategy(FillingStrategiesProvider.LookUpFillingStrategy);
            // motorizedType is filled by lookup like make, but it gets a configured default
            // selection and no refreshing strategy.
            reportEditor.MainInformation.AutoCompletes["motorizedType"].
                SetDefaultSelectionStrategy(UC.DefaultSelectionStrategiesProvider.ConfiguredDefaultSelectionStrategy);
            reportEditor.MainInformation.AutoCompletes["make"].
                SetFillingStrategy(FillingStrategiesProvider.LookUpFillingStrategy);
            reportEditor.MainInformation.AutoCompletes["model"].
                SetFillingStrategy(FillingStrategiesProvider.LookUpFillingStrategy);
            reportEditor.MainInformation.AutoCompletes["trim"].
                SetFillingStrategy(FillingStrategiesProvider.LookUpFillingStrategy);
            reportEditor.MainInformation.AutoCompletes["body"].
                SetFillingStrategy(FillingStrategiesProvider.LookUpFillingStrategy);
            // year is the only control filled with the inverted lookup strategy.
            reportEditor.MainInformation.AutoCompletes["year"].
                SetFillingStrategy(FillingStrategiesProvider.LookUpInvertedFillingStrategy);
            reportEditor.MainInformation.AutoCompletes["title_status"].
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategyWithNotSpecified);
            // title_state has its own filling strategy; the other catalogue-backed fields here
            // share CatalogFillingStrategyWithNotSpecified.
            reportEditor.MainInformation.AutoCompletes["title_state"].
                SetFillingStrategy(FillingStrategiesProvider.TitleStateFillingStrategy);
            reportEditor.MainInformation.AutoCompletes["audio"].
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategyWithNotSpecified);
            reportEditor.MainInformation.AutoCompletes["top_Style"].
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategyWithNotSpecified);
            reportEditor.MainInformation.AutoCompletes["exteriorColor"].
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategyWithNotSpecified);
            reportEditor.MainInformation.AutoCompletes["interiorColor"].
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategyWithNotSpecified);
            reportEditor.MainInformation.AutoCompletes["interior_type"].
                SetFillingStrategy(FillingStrategiesProvider.CatalogFillingStrategyWithNotSpecified);
            

            //the interface is calculatable
            reportEditor.MainInformation.AutoCompletes["audio"].
                          SetCalculatingStrategy(CalculatingStrategiesProvider.StringCalculatingStrategy);
            reportEditor.MainInformation.AutoCompletes["top_Style"].
                          SetCalculatingStrategy(CalculatingStrategiesProvider.StringCalculatingStrategy);
            reportEditor.MainInformation.AutoCompletes["interior_type"].
                          SetCalculatingStrategy(CalculatingStrategiesProvider.StringCalculatingStrategy);
            reportEditor.MainInformation.AutoCompletes["title_status"].
                          SetCalculatingStrategy(CalculatingStrategiesProvider.StringCalculatingStrategy);
            reportEditor.MainInformation.AutoCompletes["title_state"].
                          SetCalculatingStrategy(CalculatingStrategiesProvider.StringCalculatingStrategy);
            // condition gets only a default-selection strategy in this method; no filling,
            // calculating or notification strategy is assigned to it here.
            reportEditor.MainInformation.AutoCompletes["condition"].
                SetDefaultSelectionStrategy(UC.DefaultSelectionStrategiesProvider.ConfiguredDefaultSelectionStrategy);
            
            // Both colour fields use a mixed calculating strategy built for "Colors" and notify
            // through a strategy typed on lu_color, unlike the other catalogue fields here, which
            // calculate and notify as plain strings.
            reportEditor.MainInformation.AutoCompletes["exteriorColor"].
                          SetCalculatingStrategy(CalculatingStrategiesProvider.GetMixedCalculatingStrategy("Colors"));
            reportEditor.MainInformation.AutoCompletes["interiorColor"].
                          SetCalculatingStrategy(CalculatingStrategiesProvider.GetMixedCalculatingStrategy("Colors"));


            //interface array notification
            reportEditor.MainInformation.AutoCompletes["audio"].
                SetNotificationStrategy(NotificationStrategiesProvider.StringNotificationStrategy);
            // audio, top_Style, interior_type, title_status and title_state share the same string
            // strategies for both calculating and notifying.
            reportEditor.MainInformation.AutoCompletes["top_Style"].
                SetNotificationStrategy(NotificationStrategiesProvider.StringNotificationStrategy);
            reportEditor.MainInformation.AutoCompletes["interior_type"].
                SetNotificationStrategy(NotificationStrategiesProvider.StringNotificationStrategy);
            reportEditor.MainInformation.AutoCompletes["title_status"].
                SetNotificationStrategy(NotificationStrategiesProvider.StringNotificationStrategy);
            reportEditor.MainInformation.AutoCompletes["title_state"].
                SetNotificationStrategy(NotificationStrategiesProvider.StringNotificationStrategy);
            reportEditor.MainInformation.AutoCompletes["interiorColor"].
                SetNotificationStrategy(NotificationStrategiesProvider.
                GetCatalogueToIdComboBoxNotificationStrategy<lu_color>());
            reportEditor.MainInformation.AutoCompletes["exteriorColor"].
                SetNotificationStrategy(NotificationStrategiesProvider.
                GetCatalogueToIdComboBoxNotificationStrategy<lu_color>());



            //// закен: Condition 

            reportEditor.Condition.VehicleConditionPanel.OdorComboBox.
                SetCalculatingStrategy(CalculatingStrategiesProvider.StringCalculatingStrategy);

            // The condition panel's two combo boxes get only string calculation; their items and
            // defaults are not configured in this method.
            reportEditor.Condition.VehicleConditionPanel.InspectedByComboBox.
                SetCalculatingStrategy(CalculatingStrategiesProvider.StringCalculatingStrategy);
        }
 
    }
}
