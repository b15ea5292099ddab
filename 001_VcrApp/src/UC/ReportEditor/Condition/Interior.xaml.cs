/*
 * Interior condition section that passes its layer1 panel to ConditionLoadHelper. It hands report
 * condition templates to the same helper through ILoadable.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;

namespace VcrApp.UC.ReportEditor.Condition
{
	/// <summary>
	/// Interaction logic for Interior.xaml
	/// </summary>
	public partial class Interior : ILoadable<ConditionTemplate>
	{
		public Interior()
		{
			InitializeComponent();
            
			// This must follow InitializeComponent, since layer1 is created there.
			ConditionLoadHelper.Init(this, layer1);
		}

		public void LoadFromReport(List<ConditionTemplate> report)
		{
			ConditionLoadHelper.LoadConditions(this, report);
		}
	}
}
