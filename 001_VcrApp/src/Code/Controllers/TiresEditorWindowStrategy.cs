/*
 * Opens an editor window for one tire description and writes its five combo box choices through
 * TiresHelper, either for that tire alone or for every entry in Constants.TiresDescriptions. One
 * editor is kept, and an open one is closed before a new one is made.
 */
using System.Collections.Generic;
using VcrApp.Code.Configs;
using VcrApp.Code.Helpers;
using VcrApp.Windows;

namespace VcrApp.Code.Controllers
{
	public class TiresEditorWindowStrategy : AbstractEditorWindowStrategy
	{
		private TiresEditorWindow TiresEditorWindow { get; set; }

	    /// <summary>
	    /// Expects a "Description" string and a "Full" bool; a missing key throws
	    /// KeyNotFoundException and a value that is not a bool throws InvalidCastException.
	    /// </summary>
	    public override void Show(Dictionary<string, object> initData)
	    {
	        Show(initData["Description"].ToString(), (bool) initData["Full"]);
	    }

		private void Show(string description, bool full)
		{
			if (TiresEditorWindow != null)
				TiresEditorWindow.Close();

			TiresEditorWindow = new TiresEditorWindow(description);
			TiresEditorWindow.Open(full);
		}

		/// <summary>
		/// Copies the same five selections to every tire description; each combo needs a selected
		/// item, or the ToString call throws NullReferenceException.
		/// </summary>
		public override void ApplyAll()
		{
			for (var i = 0; i < Constants.TiresDescriptions.Length; i++)
			{
				var description = Constants.TiresDescriptions[i];

				TiresHelper.SetTireValues(description,
					TiresEditorWindow.StatusComboBox.SelectedItem.ToString(),
					TiresEditorWindow.TreadComboBox.SelectedItem.ToString(),
					TiresEditorWindow.TireTemplateComboBox.SelectedItem.ToString(),
					TiresEditorWindow.RimSizeComboBox.SelectedItem.ToString(),
					TiresEditorWindow.ManufacturerComboBox.SelectedItem.ToString());
			}
		}

		public override void SubmitChanges()
		{
			var tireTemplate = TiresEditorWindow.TireTemplateComboBox.SelectedItem.ToString();
			var rimSize = TiresEditorWindow.RimSizeComboBox.SelectedItem.ToString();
			var status = TiresEditorWindow.StatusComboBox.SelectedItem.ToString();
			var tread = TiresEditorWindow.TreadComboBox.SelectedItem.ToString();
			var manufacturer = TiresEditorWindow.ManufacturerComboBox.SelectedItem.ToString();
			var section = TiresEditorWindow.DescriptionCode;
			
			// The tire's own values are set first, then SetSameFormulaAndRimSize is called with
			// the same template and rim size.
			TiresHelper.SetTireValues(section, status, tread, tireTemplate, rimSize, manufacturer);
			TiresHelper.SetSameFormulaAndRimSize(section, tireTemplate, rimSize);
		}

		public override void Close()
		{
			if (TiresEditorWindow != null)
				TiresEditorWindow.Close();
		}
	}
}
