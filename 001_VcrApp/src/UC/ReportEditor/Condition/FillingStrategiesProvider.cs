/*
 * Supplies the strategies that fill list-type report fields with choices and then bind those
 * choices to the field. Fill reads the field's element name from the report binder's dictionary
 * and queries the service model inside the caller's transaction. It stores the resulting list,
 * with a default entry first, back into that dictionary entry, and RefreshFilling later sets the
 * stored list as the field's items source. Fill therefore has to run before RefreshFilling for the
 * same element, and the element must already be a key in the dictionary. The provider keeps one
 * shared instance of each strategy.
 */
using System .Collections .Generic ;
using System .Linq ;
using VcrApp .Code .Controllers ;
using VcrApp .Code .Controllers .ServiceControllers ;
using VcrApp .Code .Models ;
using VcrApp .Entities .ServiceEntities ;
using System .Collections .ObjectModel ;
using System .Linq .Expressions ;
using VcrUtilsLib .Comparers ;
using System .ComponentModel ;
using System .Windows .Data ;

namespace VcrApp .UC .ReportEditor .Condition 
{
  using LookUpsCollection = IEnumerable < ILookUp > ;
  public static class FillingStrategiesProvider 
  {
    public static CatalogFillingStrategy CatalogFillingStrategy { get; set; }

    public static CatalogFillingStrategyWithNotSpecified CatalogFillingStrategyWithNotSpecified
    {
      get; set;
    }

    public static LookUpFillingStrategy LookUpFillingStrategy { get; set; }

    public static TitleStateFillingStrategy TitleStateFillingStrategy { get; set; } 

    public static LookUpInvertedFillingStrategy LookUpInvertedFillingStrategy { get; set; }
    
    /// <summary>
    /// Each strategy is created once here; the public setters let callers swap in other instances.
    /// </summary>
    static FillingStrategiesProvider ()
    {
      CatalogFillingStrategy = new CatalogFillingStrategy();
      CatalogFillingStrategyWithNotSpecified = new CatalogFillingStrategyWithNotSpecified();
      LookUpFillingStrategy = new LookUpFillingStrategy ();
      LookUpInvertedFillingStrategy = new LookUpInvertedFillingStrategy ();
      TitleStateFillingStrategy = new TitleStateFillingStrategy();
    }
  }

  /// <summary>
  /// Fills a field from a catalogue named after the element, optionally narrowed by system
  /// settings, with the factory's default entry first.
  /// </summary>
  public class CatalogFillingStrategyWithNotSpecified : IFillingStrategy
  {
    public void Fill(TransactionObject<ServiceContext> transaction, IResponsiveUIElement element, long masterId)
    {
        string elementName = ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ElementName;
        var items = ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, elementName);
        var settings = ServiceController.SystemModel.Settings;
        // A settings entry named after the field acts as a whitelist of item values; a missing or
        // empty entry keeps the whole catalogue.
        if(settings.ContainsKey(elementName))
        {
            var settingsValues = settings[elementName];
            if (settingsValues.Count > 0)
            {
                items = items.Where(x => settingsValues.Contains(x.item_value)).
                    ToArray();
            }
        }
        List<ILookUp> lookUpItemsList = new List<ILookUp> {LookUpsFactory.Default(elementName)};
        // Proxies are keyed by catalogue id plus 1000, e.g. id 7 becomes 1007, and are sorted
        // alphanumerically by caption after the default entry, which stays on top.
        var forSort = items.Select(x => LookUpsFactory.CreateProxy(x.id + 1000, x.item_caption));
        lookUpItemsList.AddRange(forSort.OrderBy(x=>x.lookup_name, VcrUtilsLib.Comparers.AlphanumComparator.Instance));
        ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList = new ObservableCollection<ILookUp>(lookUpItemsList);
    }

    public void RefreshFilling(IResponsiveUIElement element)
    {
      var data = ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList;
      element.ItemsSource = data;
      // This strategy never groups; the list is bound as it is.
      element.IsSynchronizedWithCurrentItem = true;
    }
  }

  public class LookUpFillingStrategy : IFillingStrategy
  {
    /// <summary>
    /// Virtual so the inverted variant can replace only the sort order.
    /// </summary>
    public virtual void Fill(TransactionObject<ServiceContext> transaction, IResponsiveUIElement element, long masterId)
    {
      var items = new List<ILookUp>();
      string elementName = ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ElementName;
      items.Add(LookUpsFactory.Default(elementName));
      // Lookups are fetched for the given masterId inside the transaction and sorted
      // alphanumerically by name behind the default entry.
      items.AddRange(ServiceController.ServiceModel.GetLookUpsCollectionAsPartOfTransaction(transaction.Context, elementName, masterId).OrderBy(x => x.lookup_name, AlphanumComparator.Instance));
      ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList = new ObservableCollection<ILookUp>(items);
    }

    public void RefreshFilling(IResponsiveUIElement element)
    {
        var data = ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList;
        // Grouped fields bind to the collection's default view grouped by ParentName; others bind
        // to the stored list directly.
        if (element.Grouping)
        {
            ICollectionView itemsView = CollectionViewSource.GetDefaultView(data);
            itemsView.GroupDescriptions.Add(new PropertyGroupDescription("ParentName"));
            element.ItemsSource = itemsView;
            element.IsSynchronizedWithCurrentItem = true;
        }
        else
        {
            element.ItemsSource = data;
        }
    }
  }

  /// <summary>
  /// Same as the base fill except that names are sorted with AlphanumComparatorInverted;
  /// RefreshFilling is inherited unchanged.
  /// </summary>
  public class LookUpInvertedFillingStrategy : LookUpFillingStrategy
  {
    public override void Fill(TransactionObject<ServiceContext> transaction, IResponsiveUIElement element, long masterId)
    {
      var items = new List<ILookUp>();
      string elementName = ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ElementName;
      items.Add(LookUpsFactory.Default(elementName));
      items.AddRange(ServiceController.ServiceModel.GetLookUpsCollectionAsPartOfTransaction(transaction.Context, elementName, masterId).OrderBy(x => x.lookup_name, AlphanumComparatorInverted.Instance));
      ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList = new ObservableCollection<ILookUp>(items);
    }
  }

  public class TitleStateFillingStrategy : IFillingStrategy
  {
    public void Fill(TransactionObject<ServiceContext> transaction, IResponsiveUIElement element, long masterId)
    {
      var items = new List<ILookUp>();
      // Runs only while the field has no items source, so the state list is built once per element
      // and later calls do nothing.
      if (element.ItemsSource == null)
      {
        var states = ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, "title_state");
        var canadaStates = ServiceController.ServiceModel.GetItemsFromCatalogueAsPartOfTransaction(transaction.Context, "title_state_ca");
        items.Add(LookUpsFactory.Default());
        // Each state gets one of these two in-memory country objects as its master; US states come
        // first, then Canadian ones, each block sorted on its own.
        var country1 = new lu_geo_country() { lookup_name = "USA" };
        var country2 = new lu_geo_country() { lookup_name = "Canada"};
        items.AddRange(states.Select(x => new lu_geo_state() { lookup_name = x.item_caption, master = country1, id = x.id }).OrderBy(x=>x.lookup_name, AlphanumComparator.Instance));
        items.AddRange(canadaStates.Select(x => new lu_geo_state() { lookup_name = x.item_caption, master = country2, id = x.id }).OrderBy(x=>x.lookup_name, AlphanumComparator.Instance));
        ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList = new ObservableCollection<ILookUp>(items);
      }
    }

    public void RefreshFilling(IResponsiveUIElement element)
    {
      // Binds only on the first call; once ItemsSource is set, neither method here touches the
      // list again.
      if (element.ItemsSource == null)
      {
        var data = ContentController.ReportsController.Binder.MainInformationElementsDictionary[element].ItemsList;
        ICollectionView itemsView = CollectionViewSource.GetDefaultView(data);
        itemsView.GroupDescriptions.Add(new PropertyGroupDescription("ParentName"));
        element.ItemsSource = itemsView;
        element.IsSynchronizedWithCurrentItem = true;
      }
    }
  }
}
