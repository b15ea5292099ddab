/*
 * Makes a Thumb act as a splitter between two grid rows read from a RowDefinitionsContainer in its
 * DataContext. Dragging changes the bottom row's height, and the top's when it is in fixed
 * pixels, within minimums on both rows. A double-click collapses the bottom row into the top one,
 * and the next double-click restores it from _previousHeight. The thumb dims while the pointer is
 * over it.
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
    ///     This custom Thumb allows us to resize the two grid rows that
    ///     hold our TextBlock and IMETextBox.  With this thing, the user can
    ///     resize the controls to his hearts content in this vertical layout.
    ///     This thumb is only active if the MultilingualTouchEditor is constructed
    ///     using the LayoutAlignment.VERTICAL constructor.
    /// </summary>
    public class MoveThumb : Thumb
    {
        /// <summary>
        /// Bottom row's declared height, saved on collapse and put back on restore; until the first
        /// collapse it holds the default GridLength.
        /// </summary>
        private GridLength _previousHeight;

        /// <summary>
        /// Bottom row's rendered height in pixels, saved on collapse and taken back from the top row on restore.
        /// </summary>
        private double _previousActualHeight;

        public MoveThumb()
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
            var rowDefContainer = DataContext as RowDefinitionsContainer;
            var bottomRowHeight = rowDefContainer.BottomRowDefinition.ActualHeight;

            if (bottomRowHeight > 0)
            {
                // Saving the declared Height rather than ActualHeight keeps the row's sizing mode,
                // such as star sizing, for the restore.
                _previousHeight = rowDefContainer.BottomRowDefinition.Height;
                _previousActualHeight = bottomRowHeight;
                // The top row becomes a fixed pixel height covering both rows, e.g. 100 + 60 =
                // 160.
                rowDefContainer.TopRowDefinition.Height = new GridLength(rowDefContainer.TopRowDefinition.ActualHeight +
                                                                         rowDefContainer.BottomRowDefinition
                                                                             .ActualHeight);
                rowDefContainer.BottomRowDefinition.Height = new GridLength(0);
            }
            else
            {
                // Takes the saved value back from the top row: with 160 and a saved 60-pixel
                // height it returns to 100.
                rowDefContainer.TopRowDefinition.Height = new GridLength(rowDefContainer.TopRowDefinition.ActualHeight -
                                                                         _previousActualHeight);
                rowDefContainer.BottomRowDefinition.Height = _previousHeight;
            }
        }

        /// <summary>
        /// Lazily returns the grid's direct children whose attached Grid.Row equals row; children
        /// with no Row set count as row 0.
        /// </summary>
        public static IEnumerable<UIElement> ChildrenInRow(Grid grid, int row)
        {
            return grid.Children.Cast<UIElement>().Where(c => Grid.GetRow(c) == row);
        }

        private void MoveThumb_DragDelta(object sender, DragDeltaEventArgs e)
        {
            var rowDef = DataContext as RowDefinitionsContainer;
            if (rowDef != null)
            {
                // Both heights are the rendered sizes moved by the drag offset: dragging down 10
                // over rows of 100 and 60 tests 110 and 50.
                var height = new GridLength(rowDef.TopRowDefinition.ActualHeight + e.VerticalChange);
                var bottomHeight = new GridLength(rowDef.BottomRowDefinition.ActualHeight - e.VerticalChange);

                // The reason for magic values 40 and 20 is that
                // the bottom row's minimum height is 20 pixels,
                // and top row's minimum height is 40 pixels.
                if (height.Value > 40 &&
                    bottomHeight.Value > 20)
                {
                    // A top row of fixed pixels, as a double-click leaves it, moves with the bottom one.
                    if (rowDef.TopRowDefinition.Height.IsAbsolute)
                        rowDef.TopRowDefinition.Height = height;
                    rowDef.BottomRowDefinition.Height = bottomHeight;
                }
            }
        }
    }
}
