/*
 * A clickable toggle whose checked state is shown only by its background colour, taken from two
 * brushes in the visual settings. Setting Value repaints at once. A mouse press marks the report
 * as dirty and flips the value, and the Return key flips it as well. The caption is copied into
 * the label when the control loads.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using VcrApp.Code.Configs;
using VcrApp.Code.Controllers;
using VcrApp.Entities;
using VcrApp.UC.ReportEditor.Condition;
using VcrApp.UC.UiElementsStrategies;
using VcrApp.UC.UiElementsStrategies.CalculationStrategies;
using VcrApp.UC.UiElementsStrategies.NotificationStrategies;
namespace VcrApp.UC
{
    /// <summary>
    /// Interaction logic for CustomRadioButton.xaml
    /// </summary>
    public partial class CustomRadioButton : UserControl
    {
		
		
		
		#region Fields

        private bool _value;
        /// <summary>
        /// Both keys are filled in the constructor before the first Refresh, which would otherwise
        /// throw KeyNotFoundException on lookup.
        /// </summary>
        private Dictionary<bool, SolidColorBrush> _colors = new Dictionary<bool, SolidColorBrush>(); 
        #endregion

        #region Properties


	    public String Caption { get; set; }
        public bool Value
        {
            get { return _value; }
            // Every assignment repaints through Refresh, so callers never need to repaint after
            // changing Value.
            set { _value = value; Refresh(); }
        }
        #endregion
		
		#region Constructor

        public CustomRadioButton()
        {
            InitializeComponent();

            _colors.Add(true, VisualSettingsConfig.CustomRadioButtonCheckedBrush);
            _colors.Add(false, VisualSettingsConfig.CustomRadioButtonUnCheckedBrush);
            
            Refresh();
        }

        #endregion

        #region Events Handlers

        private void CustomRadioButton_OnMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Marks the report dirty before flipping, so the change is recorded even though Value
            // itself knows nothing of reports.
            ContentController.ReportsController.SetDirty();
            Value = !Value;
            Refresh();
        }


        #endregion


        #region Auxilary Functions

        /// <summary>
        /// Updates the background according to the checked state
        /// </summary>
        private void Refresh()
        {
            Background = _colors[Value];
        }




        #endregion

        private void CustomRadioButton_OnLoaded(object sender, RoutedEventArgs e)
        {
            // Read on Load rather than in the constructor, so a Caption set after construction,
            // for example from XAML, is the one shown.
            CaptionLabel.Content = Caption; 
        }

        private void CustomRadioButton_OnKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Return)
            {
                Value = !Value;
            }
        }
    }
}
