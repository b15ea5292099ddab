/*
 * A condition-editor user control that hands both setup and loading to ConditionLoadHelper. It
 * registers itself with layer1 once InitializeComponent has built the element, and forwards report
 * templates unchanged.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;

namespace VcrApp.UC.ReportEditor.Condition
{
    /// <summary>
    /// Логика взаимодействия для Frame.xaml
    /// </summary>
    public partial class Frame : UserControl, ILoadable<ConditionTemplate>
    {
        public Frame()
        {
            InitializeComponent();
            ConditionLoadHelper.Init(this, layer1);
        }

        public void LoadFromReport(List<ConditionTemplate> report)
        {
            ConditionLoadHelper.LoadConditions(this, report);
        }
    }
}
