/*
 * Registers the condition elements and drawing canvases of a report-editor control, and later
 * loads condition data into them. Init records both element kinds found among the control's
 * logical children and every canvas under the given canvas. It pairs them through
 * ConditionUiElementsHelper and routes each canvas's mouse enter, leave and down events to
 * UiController. LoadConditions then feeds the templates to each recorded element and reloads each
 * composition. Both tables are static and keyed per control type, so Init must run for a control's
 * type before LoadConditions is called for it.
 */
namespace VcrApp.UC.ReportEditor.Condition
{
	using System.Collections.Generic;
	using Entities.ReportEntities;
	using System.Linq;
	using System.Windows.Controls;
	using Code.Controllers;
	using VcrUtilsLib.Helpers.MVVC;
	using Code.Helpers;
	using Primitives;

	public static class ConditionLoadHelper
	{
		private static Dictionary<string, ExtendedConditionUiElement[]> uiElements = new Dictionary<string, ExtendedConditionUiElement[]>();
		private static Dictionary<string, ConditionUiElementComposition[]> uiCompositions = new Dictionary<string, ConditionUiElementComposition[]> ();

		public static void Init(UserControl control, Canvas canvas)
		{
			// The key is the lower-cased type name, so two instances of the same control class
			// share one entry and the later Init replaces the earlier one.
			var key = control.GetType().ToString().ToLower();
			if (uiElements.ContainsKey(key))
			{
				uiElements.Remove(key);
			}
            if (uiCompositions.ContainsKey(key))
            {
                uiCompositions.Remove(key);
            }
			uiElements.Add(key, control.GetLogicalChildCollection<ExtendedConditionUiElement>().ToArray());
            uiCompositions.Add(key, control.GetLogicalChildCollection<ConditionUiElementComposition>().ToArray());
			var canvases = canvas.GetLogicalChildCollection<Canvas>().ToArray();
			ConditionUiElementsHelper.SetCanvasesToExtendedUiElements(uiElements[key], canvases);
            ConditionUiElementsHelper.SetCanvasesToConditionElementCompositions(uiCompositions[key], canvases);
			for (int i = 0; i < canvases.Length; i++)
			{
				var canvas1 = canvases[i];
				canvas1.MouseEnter += UiController.CanvasMouseEnter;
                canvas1.MouseLeave += UiController.CanvasMouseLeave;
                canvas1.MouseDown += UiController.CanvasClick;
			}
		}

        public static void LoadConditions(ILoadable<ConditionTemplate> control, List<ConditionTemplate> conditionTemplates)
		{
			var key = control.GetType().ToString().ToLower();
			// Indexing throws KeyNotFoundException if Init never ran for this control type.
			var elements = uiElements[key].ToList();
            var compositions = uiCompositions[key];
			for (int i = 0; i < elements.Count; i++)
			{
				elements[i].Load(conditionTemplates);
			}
            // Compositions load after all elements and get no template list.
            for (int i = 0; i < compositions.Length; i++)
            {
                compositions[i].Load();
            }
		}
	}
}
