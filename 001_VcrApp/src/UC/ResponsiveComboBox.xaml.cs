/*
 * A WPF control that wraps an inner combo box of lookup items and registers itself with the
 * reports binder. The binder holds the control's item list and a container of filling,
 * calculating, default-selection, notification and refreshing strategies. Most members look this
 * control up in the binder, so they depend on AddToBinder having registered it first. A selection
 * change copies the chosen lookup's id into Id and raises IdChanging. CalcValue turns an incoming
 * value into text through the calculating strategy, then selects the lookup with that name on the
 * UI thread.
 */
using System;
using System.Collections;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using VcrApp.Code;
using VcrApp.Code.Containers;
using VcrApp.Code.Controllers;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Controllers.ServiceControllers;
using VcrApp.Code.Models;
using VcrApp.Entities.ServiceEntities;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.UC.ReportEditor.Condition.RefreshingStrategies;
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies;
using VcrUtilsLib.LogsController;

namespace VcrApp.UC
{

	public partial class ResponsiveComboBox: UserControl, IResponsiveUIElement, IReportEditorInterfaceElement, IComboboxContainer<ILookUp>
	{
		/// <summary>
		/// Set to true by the Loaded handler attached in the constructor; nothing here resets it.
		/// </summary>
		public bool isLoaded { get; set; }


		/// <summary>
		/// Starts at -1 from the constructor and changes only through SetById or a non-null
		/// selection.
		/// </summary>
		private long _id;


		/// <summary>
		/// A settable delegate property rather than an event; ComboBox_SelectionChanged invokes it
		/// with the new Id.
		/// </summary>
		public EventHandler<IdChangingEventArgs> IdChanging { get; set; }

		public bool Grouping { get; set; }

		public IReportEditorInterfaceElement Dependency { get; set; }

		public ILookUp[] LookUpsContainer { get; set; }

		public ComboBox ComboBox { get { return innerComboBox; } }
		/// <summary>
		/// Null when nothing is selected or when the selected item is not an ILookUp.
		/// </summary>
		public ILookUp Value { get { return ComboBox.SelectedItem as ILookUp; } }
		public ItemCollection Items  { get { return innerComboBox.Items; } }
		public ILookUp SelectedItem
		{
			get
			{
				return innerComboBox.SelectedItem as ILookUp;
			}
			set
			{
				innerComboBox.SelectedItem = value;
			}
		}
		public string Text
		{
			get
			{
				return innerComboBox.Text;
			}
			set
			{
				innerComboBox.Text = value;
			}
		}

		/// <summary>
		/// The calculating strategy runs on the calling thread. Dispatcher.Invoke then blocks until
		/// SetCurrentValue has run on the UI thread. Any exception is logged and swallowed, so the
		/// caller gets no sign of failure.
		/// </summary>
		public void CalcValue( TransactionObject<ServiceContext> transaction, object val
			, System.Collections.Generic.Dictionary<object, ElementBindingObject> _mainInformationElementsDictionary)
		{
			try
			{
				ElementStrategiesContainer strategiesContainer = ContentController.ReportsController.Binder.GetStrategiesContainer(this);

				string stringValue = strategiesContainer.CalculatingStrategy.CalcValue(transaction, this, val);
				Dispatcher.Invoke(new Action(() => {
					SetCurrentValue(stringValue);
				}));
			}
			catch (Exception ex)
			{
				LogsController.Write(GetType(), ex);
			}
		}

		/// <summary>
		/// Id is assigned before the lookup search, so it keeps the requested id even when no item
		/// matches; in that case FirstOrDefault returns null and the selection is cleared.
		/// </summary>
		public void SetById( long id )
		{
			Id = id;
			try
			{
				var lookUpsContainer = ContentController.ReportsController.Binder.MainInformationElementsDictionary[this].ItemsList;
				var lookUp = lookUpsContainer.FirstOrDefault( x => x.id == id );
				innerComboBox.SelectedItem					= lookUp;
			}
			catch ( Exception ex )
			{
				LogsController.Write( GetType(), ex );
				// Errors are logged and then passed back to the caller, unlike CalcValue, which
				// swallows them.
				throw ex;
			}
		}

		public long Id
		{
			get { return _id; }
			set { _id = value; }
		}

		/// <summary>
		/// Matches on lookup_name, not id. If no item matches, the first item is selected; for
		/// example, a value "X" that is absent from the list selects index 0.
		/// </summary>
		public void SetCurrentValue( string value )
		{
			try
			{
				var lookUpsContainer = ContentController.ReportsController.Binder.MainInformationElementsDictionary[this].ItemsList;
				var lookUp = lookUpsContainer.FirstOrDefault(x => x.lookup_name == value );
			   

				if (lookUp != null)
				{
					innerComboBox.SelectedItem = lookUp;
				}
				else
				{
					innerComboBox.SelectedIndex = 0;
				}
			}
			catch (Exception ex)
			{
				LogsController.Write( GetType(), ex );
				throw ex;
			}
		}

		/// <summary>
		/// Each of these setters replaces one strategy in this control's binder container,
		/// overriding the defaults that AddToBinder installed.
		/// </summary>
		public void SetFillingStrategy( IFillingStrategy strategy )
		{
			ElementStrategiesContainer strategiesContainer = ContentController.ReportsController.Binder.GetStrategiesContainer( this );
			strategiesContainer.FillingStrategy = strategy;
		}

		public void SetCalculatingStrategy( ICalculatingStrategy strategy )
		{
			ElementStrategiesContainer strategiesContainer		= ContentController.ReportsController.Binder.GetStrategiesContainer( this );
			strategiesContainer.CalculatingStrategy				= strategy;
		}

		public void SetDefaultSelectionStrategy(IDefaultSelectionStrategy strategy)
		{
			ElementStrategiesContainer container = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
			container.DefaultSelectionStrategy = strategy;
		}

		public void SetNotificationStrategy( INotificationStrategy strategy )
		{
			ElementStrategiesContainer strategiesContainer = ContentController.ReportsController.Binder.GetStrategiesContainer( this );
			strategiesContainer.NotificationStrategy		= strategy;
			
		}

		public void SetRefreshingStrategy( IRefreshingStrategy strategy )
		{
			ElementStrategiesContainer strategiesContainer	= ContentController.ReportsController.Binder.GetStrategiesContainer( this );
			strategiesContainer.RefreshingStrategy			= strategy;
		}

		public IEnumerable ItemsSource
		{
			get
			{
				return innerComboBox.ItemsSource;
			}
			set
			{
				innerComboBox.ItemsSource = value;
			}
		}

		public bool? IsSynchronizedWithCurrentItem
		{
			get
			{
				return innerComboBox.IsSynchronizedWithCurrentItem;
			}
			set
			{
				innerComboBox.IsSynchronizedWithCurrentItem = value;
			}
		}

		public int DefaultIndex { get; set; }

		/// <summary>
		/// Returns silently if the binder has no container for this control. Otherwise it writes
		/// the strategy's text for this control's Name into the inner box's Text.
		/// </summary>
		public void SelectDefault()
		{
			ElementStrategiesContainer container = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
			if (container == null)
				return;
			
			string defaultText = container.DefaultSelectionStrategy.GetDefaultText(Name);
			innerComboBox.Text = defaultText;
		}
		
		/// <summary>
		/// A cleared selection (null) is ignored, so Id and listeners keep the last chosen id.
		/// </summary>
		private void ComboBox_SelectionChanged( object sender, SelectionChangedEventArgs args )
		{
			if ( ComboBox.SelectedItem != null )
			{
				Id = Value.id;
				
			
				if ( IdChanging != null )
				{
					IdChanging( this, new IdChangingEventArgs{ NewId = Id } );
				}
			}
		}
		

		public override string ToString()
		{
			return "[uc:ResponsiveComboBox] " + Name;
		}

		/// <summary>
		/// Id is -1 until something is selected. DefaultIndex is stored but not read anywhere here.
		/// </summary>
		public ResponsiveComboBox()
		{
			InitializeComponent();
			Id = -1;
			Loaded += ( o, args ) => { isLoaded = true; };
			
			innerComboBox.SelectedIndex = 0;
			DefaultIndex = 0;
		}

		/// <summary>
		/// AddObject must run first, because the next line reads this control's entry from the
		/// dictionary. Failures are logged and swallowed.
		/// </summary>
		public void AddToBinder()
		{
			try
			{
				ContentController.ReportsController.Binder.AddObject(this);
				ElementStrategiesContainer strategiesContainer = ContentController.ReportsController.Binder.MainInformationElementsDictionary[this].StrategiesContainer;
				strategiesContainer.FillingStrategy = FillingStrategiesProvider.LookUpFillingStrategy;
				strategiesContainer.CalculatingStrategy = CalculatingStrategiesProvider.ComboBoxCalculatingStrategy;
				strategiesContainer.DefaultSelectionStrategy = DefaultSelectionStrategiesProvider.NotSpecifiedDefaultSelectionStrategy;
				strategiesContainer.NotificationStrategy = NotificationStrategiesProvider.IdNotificationStrategy;
				strategiesContainer.RefreshingStrategy = RefreshingStrategiesProvider.IgnoreRefreshingStrategy;
			}
			catch (Exception ex)
			{
				LogsController.Write(GetType(), ex);
			}
		}

		/// <summary>
		/// Rebinds ItemsSource to the binder's current list for this control, so a refilled list
		/// shows up in the combo box.
		/// </summary>
		public void RefreshFilling()
		{
			ElementStrategiesContainer container = ContentController.ReportsController.Binder.GetStrategiesContainer(this);
			ItemsSource = ContentController.ReportsController.Binder.MainInformationElementsDictionary[this].ItemsList;
		}


		/// <summary>
		/// LINQ Last() throws on an empty list, so this requires at least one item.
		/// </summary>
		public void SelectLast()
		{
			var items = ContentController.ReportsController.Binder.MainInformationElementsDictionary[this].ItemsList;
			ComboBox.SelectedItem = items.Last();
		}


		/// <summary>
		/// Forwards to the notification strategy; AddToBinder sets IdNotificationStrategy as the
		/// default.
		/// </summary>
		public void Notify(ElementBindingObject container)
		{
			var notificationStrategy = ContentController.ReportsController.Binder.GetStrategiesContainer(this).NotificationStrategy;
			notificationStrategy.Notify(this, container);
		}
	}
}
