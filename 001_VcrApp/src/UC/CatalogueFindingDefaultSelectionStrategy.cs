using System;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies.Adapters;

namespace VcrApp.UC
{
    /// <summary>
    /// Default selection strategy that looks the default up in a catalogue list.
    /// </summary>
    public class CatalogueFindingDefaultSelectionStrategy : IDefaultSelectionStrategy
    {
        #region Members

        public String CatalogListId { get; set; }

        #endregion

        #region Constructor

        public CatalogueFindingDefaultSelectionStrategy(String catalog_list_id)
        {
            CatalogListId = catalog_list_id;
        }

        #endregion

        #region Implementation of IDefaultSelectionStrategy

        /// <summary>
        /// Returns default text for provided reference.
        /// </summary>
        /// <param name="name">Reference to a certain type of data.</param>
        public string GetDefaultText(String name)
        {
            String result;
            result = ServiceTransactionFacade.Instance.GetCatalogDefault(name, CatalogListId);
            return result;
        }

        #endregion
    }
    
}
