/*
 * Computes a catalogue caption only when a master element's text matches the configured activation
 * identifier, and returns an empty string otherwise.
 */
using VcrApp.Code.Configs;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.UC.UiElementsStrategies.CalculationStrategies
{
    using System.Windows.Controls;
    using VcrApp.UC.ReportEditor.Condition;
    using VcrApp.Code.Models;
    using VcrApp.Code.Controllers;
    using VcrApp.Entities.ServiceEntities;
    using VcrApp.Code.Helpers.OptimisationHelpers;
    using VcrApp.Code.Controllers.ServiceControllers;
    using VcrApp.UC.ReportEditor;

    public class PhysicalLocationCodeCalculatingStrategy : CatalogueCalculatingStrategy
    {
        /// <summary>
        /// The element whose Text decides whether this one gets a value; supplied per instance
        /// through CalculatingStrategiesProvider.
        /// </summary>
        private IReportEditorInterfaceElement master;
        public PhysicalLocationCodeCalculatingStrategy(IReportEditorInterfaceElement physical_location_ind_element)
        {
            this.master = physical_location_ind_element;
        }

        #region implementation of ICalculatingStrategy

        public override string CalcValue(TransactionObject<ServiceContext> transaction, IReportEditorInterfaceElement element, object val)
        {
            // The comparison goes through StringsHelper.AreEqualInLowCase against
            // DefaultValuesConfig.PhisicalLocationCodeActivationIdentifier; when it fails, no
            // catalogue lookup or service call is made.
            return StringsHelper.AreEqualInLowCase(master.Text, DefaultValuesConfig.PhisicalLocationCodeActivationIdentifier)
                       ? base.CalcValue(transaction, element, val)
                       : string.Empty;
        }
        #endregion

    }
}
