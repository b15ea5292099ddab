/*
 * Pairs the left and right grid columns that MoveThumbVertical reads from its DataContext to
 * resize, collapse or restore the right column.
 */
using System.Windows.Controls;

namespace VcrResources.Containers
{
    /// <summary>
    ///     Holds two ColumnDefinition's together.
    ///     This is passed to the UserControl DataTemplate
    ///     that is passed to the MultilingualTouchEditor.
    /// </summary>
    public class ColumnDefinitionsContainer
    {
        public ColumnDefinition LeftColumnDefinition { get; set; }
        public ColumnDefinition RightColumnDefinition { get; set; }
    }
}
