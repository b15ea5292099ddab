/*
 * Mechanics condition section wired to ConditionLoadHelper like the interior section. It passes
 * layer1 at construction and report templates on load.
 */
using System.Collections.Generic;
using System.Windows.Controls;
using VcrApp.Entities.ReportEntities;
using VcrApp.UC.Primitives;

namespace VcrApp.UC.ReportEditor.Condition
{
	/// <summary>
	/// Interaction logic for Mechanics.xaml
	/// </summary>
	public partial class Mechanics: ILoadable<ConditionTemplate>
	{
		public Mechanics()
		{
			InitializeComponent();

			// layer1 exists only after InitializeComponent.
			ConditionLoadHelper.Init(this, layer1);
		}

		public void LoadFromReport(List<ConditionTemplate> report)
		{
			ConditionLoadHelper.LoadConditions(this, report);
		}
	}
}
