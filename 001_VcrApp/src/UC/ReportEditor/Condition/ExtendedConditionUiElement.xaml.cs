namespace VcrApp.UC.ReportEditor.Condition
{
	using Code.Controllers;

	public class ExtendedConditionUiElement : ConditionUiElement
	{
		public override void TemplatedClick(string description)
		{
			var arguments = new System.Collections.Generic.Dictionary<string, object>();
			arguments.Add("Sender", this);
			arguments.Add("Section", this.Section);
			arguments.Add("Description", this.DescriptionName);
			arguments.Add("DescriptionNew", this.DescriptionNew);

			UiController.EditorsWindowsController.SetStrategy(
				EditorsWindowsController
					.GetConditionEditorWindowStrategy());
			UiController.EditorsWindowsController.Show(arguments);
		}
	}
}
