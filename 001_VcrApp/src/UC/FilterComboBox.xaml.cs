/*
 * Wraps one ComboBox of LookUpProxy items as a link in the filter chain. SelectedId gives the
 * chosen lookup id, and any change of selection makes FiltersController refresh the chain, passing
 * this box's Index.
 */
using System;
using System.Collections;
using System.Windows.Controls;
using System.Windows.Input;
using VcrApp.Code.Controllers.ContentControllers;
using VcrApp.Code.Helpers.FillingHelpers;

namespace VcrApp.UC
{
    public partial class FilterComboBox : UserControl
    {
        /// <summary>
        /// Position of this box in the filter chain, passed to FiltersController.RefreshChain when
        /// the selection changes.
        /// </summary>
        public int Index;

        public IEnumerable ItemsSource
        {
            get { return comboBox1.ItemsSource; }
            set { comboBox1.ItemsSource = value; }
        }

        public string FilterName
        {
            get;
            set;
        }

        public FilterComboBox()
        {
            InitializeComponent();
        }

        public void Select(object o)
        {
            comboBox1.SelectedItem = o;
        }


        public virtual long SelectedId
        {
            get
            {
                object selectedItem = comboBox1.SelectedItem;
                // Returns 0 when nothing is selected. The wrappers filter only on ids of 1 or
                // more, so 0 means no filter. The cast requires every item to be a LookUpProxy.
                return selectedItem == null ? 0 : ((LookUpProxy)selectedItem).id;
            }
        }

        public EventHandler<VehiclesFiltersEventArgs> SelectionChanged { get; set; }

        private void ComboBox1_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FiltersController.RefreshChain(Index);
        }

        public void SelectDefault()
        {
            comboBox1.SelectedIndex = 0;
        }

        private void ComboBox1_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
        }
    }
}
