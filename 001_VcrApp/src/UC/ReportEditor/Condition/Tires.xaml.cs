/*
 * Shows a report's five tire positions as decorator elements in one list view and fills each
 * element from the report's tire data. The constructor builds the elements in a fixed order and
 * binds them. LoadFromReport then matches report tires to elements by Description and resets any
 * element that has no match.
 */
using System.Collections.ObjectModel;
using System.Linq;
using VcrApp.Entities.ReportEntities;
using System.Collections.Generic;
using VcrApp.UC.Primitives;
using VcrApp.UC.ReportEditor.Condition.Elementary;
using System.Windows;

namespace VcrApp.UC.ReportEditor.Condition
{
    /// <summary>
    /// Interaction logic for Tires.xaml
    /// </summary>
    public partial class Tires : ILoadable<Tire>
    {
        /// <summary>
        /// Built once in the constructor. LoadFromReport updates these elements in place and never
        /// adds or removes any.
        /// </summary>
        public ObservableCollection<VcrApp.UC.ReportEditor.Condition.Elementary.ITireDecorator> TireUiElements;

        public Tires()
        {
            InitializeComponent();

            TireUiElements = new ObservableCollection<ITireDecorator>();

            // The fl and rl positions use the mirrored element and the spare is centred. full is
            // true only for fl and spare.
            TireUiElements.Add(new MirrorTireUiElement() { Description = "fl", full = true });
            TireUiElements.Add(new TireUiElement() { Description = "fr", full = false });
            TireUiElements.Add(new MirrorTireUiElement() { Description = "rl", full = false });
            TireUiElements.Add(new TireUiElement() { Description = "rr", full = false });
            TireUiElements.Add(new TireUiElement() { HorizontalAlignment = HorizontalAlignment.Center, Description = "spare", full = true });

            TiresListView.ItemsSource = TireUiElements;
        }

        public void LoadFromReport(List<Tire> reportItems)
        {
            
            for (int i = 0; i < TireUiElements.Count; i++)
            {
                var tireElement = TireUiElements[i];

                // The first tire with the same Description wins and later duplicates are ignored.
                // Report tires named anything other than fl, fr, rl, rr or spare are never shown.
                var loaded = reportItems.FirstOrDefault(x => x.Description == tireElement.Description);
                if (loaded != null)
                {
                    tireElement.Load(loaded);
                }
                else
                {
                    // Elements without a match are reset, so data from a previously loaded report
                    // does not carry over.
                    tireElement.Default();
                }
            }
        }
    }
}
