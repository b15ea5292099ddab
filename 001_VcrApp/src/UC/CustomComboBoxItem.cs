/*
 * Exposes one vcr__templates record as a dependency property, so a combo box's item binding can
 * fill each entry.
 */
using VcrApp.Entities.ServiceEntities;
using System.Windows.Controls;
using System.Windows;

namespace VcrApp.UC {
    public partial class CustomComboBoxItem : UserControl
    {
        /// <summary>
        /// Empty metadata gives no default value, so Template reads null until something sets it.
        /// </summary>
        public static readonly DependencyProperty TemplateProperty =
            DependencyProperty.Register("Template", typeof(vcr__templates), typeof(CustomComboBoxItem),
                new FrameworkPropertyMetadata() { });
        /// <summary>
        /// WPF bindings call GetValue and SetValue directly, bypassing this wrapper, so add no
        /// logic here.
        /// </summary>
        public vcr__templates Template
        {
            get
            {
                return (vcr__templates)GetValue(TemplateProperty);
            }
            set
            {
                SetValue(TemplateProperty, value);
            }
        }
        public CustomComboBoxItem()
        {
            // Loads the control's XAML layout.
            InitializeComponent();
        }
    }
}
