/*
 * Makes a Thumb act as a splitter between two grid columns read from a ColumnDefinitionsContainer
 * in its DataContext, working like MoveThumb but on widths. Dragging sets the right column's
 * width, and the left's when it is in fixed pixels, while the left stays above 40 pixels and the
 * right above 20. A double-click collapses the right column into the left, and the next
 * double-click restores it from _previousWidth.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using VcrResources.Containers;

namespace VcrResources.CustomUI
{
    /// <summary>
    ///     This custom Thumb allows us to resize the two grid columns that
    ///     hold our TextBlock and IMETextBox.  With this thing, the user can
    ///     resize the controls to his hearts content in this OppositeHorizontal
    ///     layout.  This thumb is only active if the MultilingualTouchEditor is
    ///     constructed using the LayoutAlignment.OppositeHorizontal constructor.
    /// </summary>
    public class MoveThumbVertical : Thumb
    {
        /// <summary>
        /// Right column's declared width, saved on collapse so a restore brings back its sizing
        /// mode.
        /// </summary>
        private GridLength _previousWidth;

        /// <summary>
        /// Right column's rendered width in pixels, saved on collapse and taken back from the left column on restore.
        /// </summary>
        private double _previousActualWidth;

        public MoveThumbVertical()
        {
            DragDelta += MoveThumb_DragDelta;
            MouseDoubleClick += OnMouseDoubleClick;
            Opacity = 1.0;

            MouseEnter += (sender, args) =>
            {
                Opacity = 0.6;
            };
            MouseLeave += (sender, args) =>
            {
                Opacity = 1d;
            };
        }

        private void OnMouseDoubleClick(object sender, MouseButtonEventArgs mouseButtonEventArgs)
        {
            var columnDefinitionContainer = DataContext as ColumnDefinitionsContainer;
            var rightColumnDefinition = columnDefinitionContainer.RightColumnDefinition.ActualWidth;

            if (rightColumnDefinition > 0)
            {
                _previousWidth = columnDefinitionContainer.RightColumnDefinition.Width;
                _previousActualWidth = rightColumnDefinition;
                columnDefinitionContainer.LeftColumnDefinition.Width =
                    new GridLength(columnDefinitionContainer.LeftColumnDefinition.ActualWidth +
                                   columnDefinitionContainer.RightColumnDefinition.ActualWidth);
                // A zero width keeps the column defined but hides it, so after layout the next
                // double-click sees ActualWidth 0 and takes the restore branch.
                columnDefinitionContainer.RightColumnDefinition.Width = new GridLength(0);
            }
            else
            {
                // With a 300-pixel left column and a saved 80-pixel width, the left column returns
                // to 220.
                columnDefinitionContainer.LeftColumnDefinition.Width =
                    new GridLength(columnDefinitionContainer.LeftColumnDefinition.ActualWidth - _previousActualWidth);
                columnDefinitionContainer.RightColumnDefinition.Width = _previousWidth;
            }
        }

        /// <summary>
        /// Filters by Grid.Row, not Grid.Column, exactly as MoveThumb.ChildrenInRow does.
        /// </summary>
        public static IEnumerable<UIElement> ChildrenInRow(Grid grid, int row)
        {
            return grid.Children.Cast<UIElement>().Where(c => Grid.GetRow(c) == row);
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var columnDefinitionContainer = DataContext as ColumnDefinitionsContainer;

            if (columnDefinitionContainer != null)
            {
                // Dragging right by 15 over columns of 200 and 100 tests 215 for the left and 85
                // for the right.
                var width = new GridLength(columnDefinitionContainer.LeftColumnDefinition.ActualWidth +
                                           e.HorizontalChange);
                var oppositeWidth = new GridLength(columnDefinitionContainer.RightColumnDefinition.ActualWidth -
                                                   e.HorizontalChange);

                if (width.Value > 40 &&
                    oppositeWidth.Value > 20)
                {
                    // A left column of fixed pixels, as a double-click leaves it, moves with the
                    // right one; a star left column takes the rest by itself.
                    if (columnDefinitionContainer.LeftColumnDefinition.Width.IsAbsolute)
                        columnDefinitionContainer.LeftColumnDefinition.Width = width;
                    columnDefinitionContainer.RightColumnDefinition.Width = oppositeWidth;
                }
            }
        }
    }
}
