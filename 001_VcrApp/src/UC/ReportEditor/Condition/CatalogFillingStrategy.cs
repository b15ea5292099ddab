/*
 * Fills a catalogue-backed element's item list and later binds that list to the element. Fill
 * reads the element's name from the report binder and loads that catalogue's items inside the
 * given transaction. If the system settings hold a non-empty value list for that name, only items
 * with those values are kept. The sorted lookups are then stored back on the binder entry.
 * RefreshFilling only reads that stored list, so Fill must have run for the element first.
 */
namespace VcrApp.UC.ReportEditor.Condition
{
	using System.Collections.Generic;
	using System.Collections.ObjectModel;
	using System.Linq;
	using Code.Models;
	using Entities.ServiceEntities;
	using Code.Controllers.ServiceControllers;
	using VcrUtilsLib.Comparers;

	public class CatalogFillingStrategy : IFillingStrategy
	{
		public void Fill(TransactionObject<ServiceContext> transaction, IResponsiveUIElement element, long masterId)
		{
			// The binder indexer throws if the element was never registered in
			// MainInformationElementsDictionary.
			string elementName = VcrApp.Code.Controllers.ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ElementName;
			vcr__attrs_lists_items[] itemsCollection =
			    ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, elementName);
			var settingDictionary = ServiceController.SystemModel.Settings;
			if (settingDictionary.ContainsKey(elementName))
			{
				var settingsValues = settingDictionary[elementName];
				if (settingsValues.Count > 0)
				{
					// An empty settings list means no restriction, not an empty result.
					itemsCollection = itemsCollection.Where(x => settingsValues.Contains(x.item_value)).ToArray();
				}
			}
			var items = new List<ILookUp>();
			// Each lookup id is the catalogue item id plus 1000, so item 5 becomes 1005, and the
			// caption becomes the lookup name.
			var itemsFromDb = itemsCollection.Select(x => LookUpsFactory.CreateProxy(x.id + 1000, x.item_caption));
			items.AddRange(itemsFromDb.OrderBy(x => x.lookup_name, AlphanumComparator.Instance));
			VcrApp.Code.Controllers.ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList =
				new
				    ObservableCollection<ILookUp>(items);
		}

		public void RefreshFilling(IResponsiveUIElement element)
		{
			var items =
				VcrApp.Code.Controllers.ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList;
			element.ItemsSource = items;
			element.IsSynchronizedWithCurrentItem = true;
		}
	}
}
