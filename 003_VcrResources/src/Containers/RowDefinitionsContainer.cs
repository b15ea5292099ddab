/*
 * Pairs the top and bottom grid rows that MoveThumb reads from its DataContext to resize, collapse
 * or restore the bottom row.
 */
using System.Windows.Controls;

namespace VcrResources.Containers
{
    /// <summary>
    ///     Holds two RowDefinition's together.
    ///     This is passed to the UserControl DataTemplate
    ///     that is passed to the MultilingualTouchEditor.
    /// </summary>
    public class RowDefinitionsContainer
    {
        public RowDefinition TopRowDefinition { get; set; }
        public RowDefinition BottomRowDefinition { get; set; }
    }
}
