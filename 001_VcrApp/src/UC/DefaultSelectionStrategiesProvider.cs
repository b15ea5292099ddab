/*
 * Supplies the FilterComboBox default-selection strategies and declares combo box subclasses for
 * each lookup filter. The four shared strategies are created once in the static constructor. The
 * catalogue strategy is built anew on each call because it carries a catalogue list id. Each
 * subclass sets its own Index and installs an empty observable collection of its item type as
 * ItemsSource; the user box also reports the selected user's id.
 */
using System;
using VcrApp.UC.UiElementsStrategies.DefaultSelectionStrategies;

namespace VcrApp.UC
{
    /// <summary>
    /// Provides special strategies to FilterComboBox selection routines.
    /// </summary>
    public class DefaultSelectionStrategiesProvider
    {
        /// <summary>
        /// These are settable, so assigning a new instance changes the strategy for every later
        /// reader.
        /// </summary>
        public static NotSpecifiedDefaultSelectionStrategy NotSpecifiedDefaultSelectionStrategy { get; set; }
        public static SystemDefaultSelectionStrategy SystemDefaultSelectionStrategy { get; set; }
        public static ListingCategoryDefaultSelectionStrategy ListingCategoryDefaultSelectionStrategy { get; set; }
        public static ConfiguredDefaultSelectionStrategy ConfiguredDefaultSelectionStrategy { get; set; }

        /// <summary>
        /// Each call returns a new instance, so two calls with the same id give distinct objects.
        /// </summary>
        public static CatalogueFindingDefaultSelectionStrategy GetCatalogueFindingDefaultSelectionStrategy(String catalog_list_id)
        {
            return new CatalogueFindingDefaultSelectionStrategy(catalog_list_id);
        }

        static DefaultSelectionStrategiesProvider()
        {
            ListingCategoryDefaultSelectionStrategy = new ListingCategoryDefaultSelectionStrategy();
            NotSpecifiedDefaultSelectionStrategy = new NotSpecifiedDefaultSelectionStrategy();
            SystemDefaultSelectionStrategy = new SystemDefaultSelectionStrategy();
            ConfiguredDefaultSelectionStrategy = new ConfiguredDefaultSelectionStrategy();
        }
    }

    public class VehicleTypeFilterComboBox : FilterComboBox
    {
        public VehicleTypeFilterComboBox()
        {
            // Each subclass sets a distinct Index: 1 to 5 here, 0 for users.
            Index = 1;
            
            // A new empty collection per instance, so every box starts with no items.
            ItemsSource = new System.Collections.ObjectModel.ObservableCollection<VcrApp.Code.Helpers.FillingHelpers.LookUpProxy>();
        }
    }

    public class TitleFilterComboBox : FilterComboBox
    {
        public TitleFilterComboBox()
        {
            Index = 2;

            ItemsSource = new System.Collections.ObjectModel.ObservableCollection<VcrApp.Code.Helpers.FillingHelpers.LookUpProxy>();
        }
    }

    public class MakeFilterComboBox : FilterComboBox
    {
        public MakeFilterComboBox()
        {
            Index = 3;

            ItemsSource = new System.Collections.ObjectModel.ObservableCollection<VcrApp.Code.Helpers.FillingHelpers.LookUpProxy>();
        }
    }

    public class ModelFilterComboBox : FilterComboBox
    {
        public ModelFilterComboBox()
        {
            Index = 4;

            ItemsSource = new System.Collections.ObjectModel.ObservableCollection<VcrApp.Code.Helpers.FillingHelpers.LookUpProxy>();
        }
    }

    public class TrimFilterComboBox : FilterComboBox
    {
        public TrimFilterComboBox()
        {
            Index = 5;

            ItemsSource = new System.Collections.ObjectModel.ObservableCollection<VcrApp.Code.Helpers.FillingHelpers.LookUpProxy>();
        }
    }

    public class UserFilterComboBox : FilterComboBox
    {
        public UserFilterComboBox()
        {
            Index = 0;

            ItemsSource = new System.Collections.ObjectModel.ObservableCollection<VcrApp.Code.Proxies.UserProxy>();
        }
        /// <summary>
        /// No selection gives 0; otherwise the user field of the selected UserProxy, and an item of
        /// another type fails the cast with InvalidCastException.
        /// </summary>
        public override Int64 SelectedId { 
            get
            {
                object item = comboBox1.SelectedItem;
                if (item == null) return 0;
                return ((VcrApp.Code.Proxies.UserProxy)item).user;
            }
        }
    }
}
