/*
 * A condition element whose click opens the full condition editor instead of the small one;
 * loading, colouring and highlighting all come from ConditionUiElement.
 */
namespace VcrApp.UC.ReportEditor.Condition
{
	using Code.Controllers;

	public class ExtendedConditionUiElement : ConditionUiElement
	{
		public bool LockOnSelection { get; set; }

		public string MainRectangleName { get; set; }

		/// <summary>
		/// Set from XAML: the given rectangle's size becomes the size of this element's main rectangle.
		/// </summary>
		public new System.Windows.Shapes.Rectangle MainRectangle
		{
			get { return base.MainRectangle; }
			set
			{
				// Only the width and height are copied, so the base element keeps drawing into its
				// own rectangle.
				base.MainRectangle.Width = value.Width;
				base.MainRectangle.Height = value.Height;
			}
		}

		/// <summary>
		/// Passes the same arguments as the base click but selects the condition editor strategy.
		/// </summary>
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
