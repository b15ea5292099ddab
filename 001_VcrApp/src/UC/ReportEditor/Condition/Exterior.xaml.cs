/*
 * A condition-editor user control that hands both its setup and its report loading to
 * ConditionLoadHelper. The constructor builds the XAML tree and then registers the control with
 * its layer1 element. LoadFromReport passes the condition templates straight through.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;

namespace VcrApp.UC.ReportEditor.Condition
{
    /// <summary>
    /// Логика взаимодействия для Exterior.xaml
    /// </summary>
    public partial class Exterior : UserControl, ILoadable<ConditionTemplate>
    {
        public Exterior()
        {
            InitializeComponent();
            // This must come after InitializeComponent, because layer1 is only assigned there.
            ConditionLoadHelper.Init(this, layer1);
        }

        public void LoadFromReport(List<ConditionTemplate> reportItems)
        {
            ConditionLoadHelper.LoadConditions(this, reportItems);
        }
    }
}
