/*
 * Fetches settings JSON from the service, parses it into a dictionary and writes the defaults plus
 * two named settings lists into the system database in one transaction. The defaults are taken
 * from their own nested object and synced first. The two settings keys are then matched to list
 * names by position. Both are traced after the commit. The second method reads the inspected-by
 * default through SystemModel, adds it to the in-memory inspector list if it is missing, and makes
 * it the current default.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VcrApp.Code.Configs;
using JsonKeys = VcrApp.Code.Configs.JsonKeys;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Helpers;
using VcrApp.Code.Models;
using VcrApp.Entities.ReportEntities;
using VcrApp.Entities.SystemEntities;
using PRIDALOR.PRIDALOR.Helpers;

namespace VcrApp.Code.Controllers.ServiceControllers
{
    class SettingsSynchronizationController
    {
        public void Synchronize()
        {
            string response = ServiceController.UsersController.ApiProxy.GetSettings();

            var responseJsonDict = JsonHelper.GetJsonDictionary(response);

            using (TransactionObject<SystemContext> transaction = new TransactionObject<SystemContext>(SystemContext.Open()))
            {
                // The `as` cast gives null, rather than throwing, when the defaults entry is
                // present but is not a JSON object.
                var defaultsDictionary = responseJsonDict[JsonKeys.SettingsSynchronizationConfig.DefaultsKey] as Dictionary<string, object>;

                ServiceController.SystemModel.SyncDefaults(defaultsDictionary, transaction);

                // The key array and the list-name array are paired by index: the first key is
                // stored under the first list name and the second key under the second.
                ServiceController.SystemModel.SyncSettings(responseJsonDict, transaction,
                    new[]
                    {
                        JsonKeys.SettingsSynchronizationConfig.FacilitatedAuctionSettingsKey,
                        JsonKeys.SettingsSynchronizationConfig.InspectionCompIdSettingsKey
                    },

                    new[]
                    {
                        JsonKeys.SettingsSynchronizationConfig.FacilitatedAuctionSettingsListName,
                        JsonKeys.SettingsSynchronizationConfig.InspectionCompIdSettingsListName
                    }
                );

                // Tracing runs after the commit but still inside the using block, so it reports
                // the values that were just written through the same transaction object.
                transaction.Commit();

                ServiceController.SystemModel.TraceDefaults(transaction);
                ServiceController.SystemModel.TraceSettings(transaction);
            }
        }

        public void AddDefaultInspectorIfNeed()
        {
            var inspectorName = ServiceController.SystemModel.GetDefault(JsonKeys.SettingsSynchronizationConfig.InspectedByKey);

            // The containment check keeps repeated calls from adding the same inspector name
            // twice, while the default below is set every time.
            if (!DefaultValuesConfig.InspectedByValues.Contains(inspectorName))
            {
                DefaultValuesConfig.InspectedByValues.Add(inspectorName);
            }

            DefaultValuesConfig.InspectedByDefault = inspectorName;
        }
    }
}
