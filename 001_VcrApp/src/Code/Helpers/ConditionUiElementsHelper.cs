/*
 * Links condition UI elements to the canvases they should draw on by matching each canvas's Tag
 * text against an element's name, using the StringsHelper comparison helpers.
 */
using System.Linq;
using System.Windows.Controls;
using VcrApp.UC.ReportEditor.Condition;
using VcrResources.Resources;
using VcrUtilsLib.Helpers.Optimization;

namespace VcrApp.Code.Helpers
{
    public class ConditionUiElementsHelper
    {
        /// <summary>
        /// Each element gets the first canvas whose Tag matches its DescriptionName, and elements
        /// with no match keep their current Canvas. Every canvas needs a non-null Tag, or ToString
        /// throws.
        /// </summary>
        public static void SetCanvasesToExtendedUiElements(ExtendedConditionUiElement[] elements, Canvas[] canvases)
        {
            //досетим canvas
            for (int i = 0; i < elements.Length; i++)
            {
                for (int c = 0; c < canvases.Length; c++)
                {
                    var canvas = canvases[c];
                    var element = elements[i];
                    string canvasTag = canvas.Tag.ToString();
                    if (canvasTag.AreEqualInLowCase(element.DescriptionName))
                    {
                        element.Canvas = canvas;
                        break;
                    }
                }
            }
        }

        public static void SetCanvasesToConditionElementCompositions(ConditionUiElementComposition[] compositions, Canvas[] canvases)
        {
            for (int i = 0; i < compositions.Length; i++)
            {
                ConditionUiElementComposition composition = compositions[i];
                // For a composition captioned Door, the canvases sought are tagged "left Door" and
                // "right Door"; a side with no matching canvas keeps its existing Canvas.
                string leftCanvasTag = "left " + composition.Caption;
                // FirstOrDefault returns null when no tag matches, which the null check below
                // relies on.
                Canvas leftCanvas = canvases.FirstOrDefault(StringsHelper.AreEqualInLowCasePredicate<Canvas>(x => x.Tag.ToString(), leftCanvasTag).Compile());
                if (leftCanvas != null)
                {
                    composition.Left.Canvas = leftCanvas;
                }

                string rightCanvasTag = "right " + composition.Caption;
                Canvas rightCanvas = canvases.FirstOrDefault(StringsHelper.AreEqualInLowCasePredicate<Canvas>(x => x.Tag.ToString(), rightCanvasTag).Compile());
                if (rightCanvas != null)
                {
                    compositions[i].Right.Canvas = rightCanvas;
                }
            }
        }
    }
}
