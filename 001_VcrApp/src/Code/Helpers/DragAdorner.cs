/*
 * Draws a rectangle of the given size and brush over the adorned element and shifts it by a
 * translation built from the two offsets. Setting either offset asks the adorner layer to update,
 * and that update makes WPF call GetDesiredTransform again to pick up the new values. Neither the
 * adorner nor its rectangle takes hit tests, so mouse input reaches the elements beneath during a
 * drag.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VcrApp.Code.Helpers
{
    /// <summary>
    /// Semi-transparent copy of a dragged item, drawn in the adorner layer and moved by OffsetLeft/OffsetTop
    /// </summary>
    public class DragAdorner : Adorner
    {
        private readonly Rectangle _child;
        private double _offsetLeft;
        private double _offsetTop;

        public DragAdorner(UIElement adornedElement, Size size, Brush brush)
            : base(adornedElement)
        {
            _child = new Rectangle { Width = size.Width, Height = size.Height, Fill = brush, IsHitTestVisible = false };
            IsHitTestVisible = false;
            // Registers the rectangle as a visual child; together with GetVisualChild and
            // VisualChildrenCount this is what makes it render.
            AddVisualChild(_child);
        }

        public double OffsetLeft
        {
            get { return _offsetLeft; }
            set
            {
                _offsetLeft = value;
                UpdatePosition();
            }
        }

        public double OffsetTop
        {
            get { return _offsetTop; }
            set
            {
                _offsetTop = value;
                UpdatePosition();
            }
        }

        private void UpdatePosition()
        {
            // Before the adorner is added to a layer, the offsets are only stored and take effect
            // at the next layout.
            var layer = Parent as AdornerLayer;
            if (layer != null)
                layer.Update(AdornedElement);
        }

        protected override Size MeasureOverride(Size constraint)
        {
            _child.Measure(constraint);
            return _child.DesiredSize;
        }

        protected override Size ArrangeOverride(Size finalSize)
        {
            _child.Arrange(new Rect(finalSize));
            return finalSize;
        }

        /// <summary>
        /// The index is ignored because there is exactly one child, matching VisualChildrenCount.
        /// </summary>
        protected override Visual GetVisualChild(int index)
        {
            return _child;
        }

        protected override int VisualChildrenCount
        {
            get { return 1; }
        }

        public override GeneralTransform GetDesiredTransform(GeneralTransform transform)
        {
            var result = new GeneralTransformGroup();
            result.Children.Add(base.GetDesiredTransform(transform));
            // The translation is applied after the base transform, so offsets of (10, 20) draw the
            // rectangle 10 right and 20 down from where the layer would place it.
            result.Children.Add(new TranslateTransform(_offsetLeft, _offsetTop));
            return result;
        }
    }
}
