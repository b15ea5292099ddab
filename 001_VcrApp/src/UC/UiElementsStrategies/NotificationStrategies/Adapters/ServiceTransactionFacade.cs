/*
 * A single shared object that runs catalogue look-ups inside one service transaction, opened when
 * the instance is created and kept for its lifetime. Its methods translate between catalogue
 * captions, values and ids for the notification strategies.
 */
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.UC.UiElementsStrategies.NotificationStrategies.Adapters
{
    public class ServiceTransactionFacade
    {
        public static ServiceTransactionFacade Instance = new ServiceTransactionFacade();

        private TransactionObject<ServiceContext> _serviceTransactionObject;

        #region |   Constructors   |

        /// <summary>
        /// Private so that Instance is the only object, which means every call shares one
        /// ServiceContext.
        /// </summary>
        private ServiceTransactionFacade()
        {
            _serviceTransactionObject = new TransactionObject<ServiceContext>(ServiceContext.Open());
        }

        #endregion |   Constructors   |

        #region |   Methods   |

        /// <summary>
        /// Finds the catalogue item in the given list by its caption and returns that item's value.
        /// </summary>
        public object GetCatalogByCaption(string _catalogListId, string lookup_name)
        {
            var res =
                ServiceController.ServiceModel.GetItemFromCatalogueByCaptionAsPartOfTransaction(
                    _serviceTransactionObject.Context, _catalogListId, lookup_name).item_value;

            return res;
        }

        public long GetCatalogId<T>(string lookup_name) where T : class, ILookUp
        {
            var res = ServiceController.ServiceModel.FirstOrDefaultAsPartOfTransaction<T>(_serviceTransactionObject.Context, lookup_name);
            return res;
        }

        /// <summary>
        /// Maps a system default value to its catalogue caption. It returns NOT SPECIFIED when the
        /// default is NOT SPECIFIED or when no item in the list has that value; the first step
        /// reads the default outside the transaction context.
        /// </summary>
        public string GetCatalogDefault(string name, string CatalogListId)
        {
            var item_value = "NOT SPECIFIED";
            var atribute_value = ServiceController.SystemModel.GetDefault(name);
            if (atribute_value.AreEqualInLowCase("NOT SPECIFIED") == false)
            {
                var catalog_item = ServiceController.ServiceModel.GetItemFromCatalogByValueAsPartOfTransaction(_serviceTransactionObject.Context, CatalogListId, atribute_value);
                if (catalog_item != null)
                {
                    item_value = catalog_item.item_caption;
                }
            }

            return item_value;
        }

        #endregion |   Methods   |
    }
}
