/*
 * Code-behind for a resource dictionary that styles a borderless window: its handlers close,
 * minimise and maximise or restore the window, drag it by the title bar, and resize it by dragging
 * thin rectangles along its edges. Each handler finds its window from the sender, so one
 * dictionary serves every window using the style. Edge resizing is a three-step sequence:
 * mouse-down sets ResizeInProcess and captures the mouse, mouse-move handlers resize only while
 * that flag is set, and mouse-up clears it. On load a window part also tries to enable
 * touch-keyboard focus tracking and records the outcome in TouchscreenInterceptor.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;

namespace VcrResources.Resources
{
    public partial class VIRWindowStyleController : ResourceDictionary
    {
        /// <summary>
        /// Static, so once creating the input panel configuration has failed, every later load in
        /// the process skips the attempt.
        /// </summary>
        private static bool FAILED_SOFT_KEYBOARD;
        /// <summary>
        /// Fill shown on an edge rectangle while the pointer is over it; inActiveBrush is put back
        /// when the pointer leaves.
        /// </summary>
        private SolidColorBrush activeBrush = new SolidColorBrush(Colors.AliceBlue);
        private SolidColorBrush inActiveBrush = new SolidColorBrush(Colors.Transparent);
        /// <summary>
        /// Shared by every edge rectangle handled by this dictionary instance; move handlers do
        /// nothing while it is false.
        /// </summary>
        public bool ResizeInProcess { get; set; }

        #region private button event handlers

        private void SetButtonStates(object sender, RoutedEventArgs e)
        {
        }

        private void PART_CLOSE_Click(object sender, RoutedEventArgs e)
        {
            FindWindow(sender as Button).Close();
        }

        private void PART_MINIMIZE_Click(object sender, RoutedEventArgs e)
        {
            FindWindow(sender as Button).WindowState = WindowState.Minimized;
        }

        private void PART_MAXIMIZE_RESTORE_Click(object sender, RoutedEventArgs e)
        {
            var win = FindWindow(sender as Button);
            MaximizeRestore(win);
        }
        
        /// <summary>
        /// Toggles between Normal and Maximized, so a Minimized window goes to Normal; windows with
        /// NoResize are left unchanged.
        /// </summary>
        private void MaximizeRestore(Window window)
        {
            if (window.ResizeMode != ResizeMode.NoResize)
            {
                if (window.WindowState == WindowState.Normal)
                {
                    window.WindowState = WindowState.Maximized;
                }
                else
                {
                    window.WindowState = WindowState.Normal;
                }
            }
        }
        private void PART_TITLEBAR_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // A left double-click toggles maximise or restore before the drag starts.
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                var win = FindWindow(sender as DependencyObject);
                MaximizeRestore(win);
            }
            // DragMove runs on every left press, including the double-click, and returns when the
            // button is released.
            FindWindow(sender as Border).DragMove();
        }

        /// <summary>
        /// Window.GetWindow walks up from the element to the Window hosting it, which lets one set
        /// of handlers serve any window.
        /// </summary>
        private Window FindWindow(DependencyObject control)
        {
            var curr = Window.GetWindow(control);
            return curr;
        }
        /// <summary>
        /// First step of resizing.
        /// </summary>
        private void resizeInit(object sender, MouseButtonEventArgs e)
        {
            var sizeRect = sender as Rectangle;
            var sizeWindow = FindWindow(sizeRect);
            // Resizing starts only when the sender is a Rectangle and ResizeMode is CanResize or
            // CanResizeWithGrip.
            if (sizeRect != null &&
                sizeWindow.ResizeMode != ResizeMode.NoResize &&
                sizeWindow.ResizeMode != ResizeMode.CanMinimize)
            {
                ResizeInProcess = true;
                // Capture keeps move and up events coming to this thin strip even after the
                // pointer leaves it, as a fast drag does at once.
                sizeRect.CaptureMouse();
            }
        }
        private void resizeEnd(object sender, MouseButtonEventArgs e)
        {
            var sizeWindow = sender as Rectangle;
            if (sizeWindow != null)
            {
                // Clearing the flag stops every move handler, so hovering over an edge afterwards
                // resizes nothing.
                ResizeInProcess = false;
                sizeWindow.ReleaseMouseCapture();
            }
        }
        private void resizeMoveHeightBottom(object sender, MouseEventArgs e)
        {
            if (ResizeInProcess)
            {
                var sizeBottom = sender as Rectangle;
                var sizeWindow = FindWindow(sizeBottom);
                if (sizeBottom != null)
                {
                    // The pointer's distance below the window's top, plus one pixel, becomes the
                    // new height: a pointer 500 pixels down gives 501. It applies only strictly
                    // between MinHeight and MaxHeight, and MaxHeight is infinite unless set.
                    double mousePos = e.GetPosition(sizeWindow).Y;
                    sizeBottom.CaptureMouse();
                    mousePos += 1;
                    if ((mousePos > sizeWindow.MinHeight) && (mousePos < sizeWindow.MaxHeight))
                    {
                        sizeWindow.Height = mousePos;
                    }
                }
            }
        }
        private void resizeMoveHeightTop(object sender, MouseEventArgs e)
        {
            if (ResizeInProcess)
            {
                var sizeTop = sender as Rectangle;
                var sizeWindow = FindWindow(sizeTop);
                if (sizeTop != null)
                {
                    var mousePos = e.GetPosition(sizeWindow).Y;
                    sizeTop.CaptureMouse();
                    mousePos += 1;
                    // The offset is how far the pointer sits below the top edge; adding it to Top
                    // and subtracting it from Height keeps the bottom edge still. With height 500
                    // and the pointer at 20, 21 after the extra pixel, Top grows by 21 and Height
                    // becomes 479.
                    if (sizeWindow.Height - mousePos > sizeWindow.MinHeight &&
                        sizeWindow.Height - mousePos < sizeWindow.MaxHeight)
                    {
                        sizeWindow.Top += mousePos;
                        sizeWindow.Height -= mousePos;
                    }
                    else
                    {
                        // Out of range, the move is marked handled and the window keeps its size
                        // and position.
                        e.Handled = true;
                    }
                }
            }
        }
        private void resizeMoveWidthRight(object sender, MouseEventArgs e)
        {
            if (ResizeInProcess)
            {
                var sizeRight = sender as Rectangle;
                var sizeWindow = FindWindow(sizeRight);
                if (sizeRight != null)
                {
                    // The pointer's distance from the left edge, plus one pixel, becomes the new
                    // width, within MinWidth and MaxWidth.
                    var mousePos = e.GetPosition(sizeWindow).X;
                    sizeRight.CaptureMouse();
                    mousePos += 1;
                    if ((mousePos > sizeWindow.MinWidth) && (mousePos < sizeWindow.MaxWidth))
                    {
                        sizeWindow.Width = mousePos;
                    }
                }
            }
        }
        private void resizeMoveWidthLeft(object sender, MouseEventArgs e)
        {
            if (ResizeInProcess)
            {
                var sizeLeft = sender as Rectangle;
                var sizeWindow = FindWindow(sizeLeft);
                if (sizeLeft != null)
                {
                    var mousePos = e.GetPosition(sizeWindow).X;
                    sizeLeft.CaptureMouse();
                    mousePos += 1;
                    // Mirrors the top edge: moving Left by the offset and shrinking Width by it
                    // keeps the right edge still; a pointer left of the window gives a negative
                    // offset and widens it.
                    if (sizeWindow.Width - mousePos > sizeWindow.MinWidth &&
                        sizeWindow.Width - mousePos < sizeWindow.MaxWidth)
                    {
                        sizeWindow.Left += mousePos;
                        sizeWindow.Width -= mousePos;
                    }
                    else
                    {
                        e.Handled = true;
                    }
                }
            }
        }
        private void resizeRectangleMouseIn(object sender, MouseEventArgs e)
        {
            var myRectangle = sender as Rectangle;
            var rectWindow = FindWindow(myRectangle);
            // Highlights the edge only when resizing is allowed and the window is not maximised,
            // the same modes resizeInit accepts.
            if (rectWindow.ResizeMode != ResizeMode.NoResize && rectWindow.ResizeMode != ResizeMode.CanMinimize &&
                rectWindow.WindowState != WindowState.Maximized)
            {
                myRectangle.Fill = activeBrush;
            }
        }
        private void resizeRectangleMouseLeft(object sender, MouseEventArgs e)
        {
            var myRectangle = sender as Rectangle;
            // Always resets the fill, whether or not the edge was highlighted.
            myRectangle.Fill = inActiveBrush;
        }

        #endregion

        #region private routed event handlers

        private void PART_LOADED(object sender, RoutedEventArgs e)
        {
            // Once creation has failed, later loads return at once, leaving the touch flag false.
            if (FAILED_SOFT_KEYBOARD)
            {
                return;
            }

            try
            {
                // Creating the configuration object is the touch test: any exception during
                // creation or focus tracking marks the UI as not touchable.
                var soft_keyboard = new InputPanelConfiguration();
                var panelConfiguration = soft_keyboard as IInputPanelConfiguration;
                if (panelConfiguration != null)
                {
                    // Focus tracking is enabled only when the object exposes
                    // IInputPanelConfiguration, yet touch is reported as available whenever
                    // creation succeeds.
                    panelConfiguration.EnableFocusTracking();
                }
                TouchscreenInterceptor.SetTouchable(true);
            }
            catch (Exception)
            {
                TouchscreenInterceptor.SetTouchable(false);
                FAILED_SOFT_KEYBOARD = true;
            }
        }

        private void PART_BUTTON_INITIALIZED(object sender, EventArgs e)
        {
            var btn = sender as Button;
            var win = FindWindow(btn);
            // NoResize hides every button this handler is attached to; CanMinimize hides only the
            // button named PART_MAXIMIZE_RESTORE.
            if (win.ResizeMode == ResizeMode.NoResize)
            {
                btn.Visibility = Visibility.Hidden;
            }
            if (win.ResizeMode == ResizeMode.CanMinimize && btn.Name == "PART_MAXIMIZE_RESTORE")
            {
                btn.Visibility = Visibility.Hidden;
            }
        }

        private void PART_RESIZEGTIP_INITIALIZED(object sender, EventArgs e)
        {
            var rgrip = sender as ResizeGrip;
            var win = FindWindow(rgrip);
            // The grip shows only for CanResizeWithGrip and is hidden for every other mode.
            rgrip.Visibility = win.ResizeMode == ResizeMode.CanResizeWithGrip
                ? Visibility.Visible
                : Visibility.Hidden;
        }
        private void FrameworkElement_OnLoaded(object sender, RoutedEventArgs e)
        {
            var myRectangle = sender as Rectangle;
            // The window is found by walking the visual tree from the rectangle rather than with
            // Window.GetWindow.
            Window win = FindAnchestor<Window>(myRectangle);
            // Edges get a resize cursor only when the window can be resized; RectangleTop and
            // RectangleBottom get the north-south cursor, and every other rectangle gets the
            // east-west one.
            if (win.ResizeMode != ResizeMode.NoResize && win.ResizeMode != ResizeMode.CanMinimize)
            {
                if (myRectangle.Name == "RectangleTop" || myRectangle.Name == "RectangleBottom")
                {
                    myRectangle.Cursor = Cursors.SizeNS;
                }
                else
                {
                    myRectangle.Cursor = Cursors.SizeWE;
                }
            }
        }
        /// <summary>
        /// Returns current itself when it is already a T, otherwise the nearest visual ancestor of
        /// type T, or null once the root passes without a match.
        /// </summary>
        public static T FindAnchestor<T>(DependencyObject current)
            where T : DependencyObject
        {
            do
            {
                if (current is T)
                {
                    return (T)current;
                }
                // GetParent follows only the visual tree, so an element not yet in a window's tree
                // reaches null and ends the walk.
                current = VisualTreeHelper.GetParent(current);
            }
            while (current != null);
            return null;
        }

        #endregion
    }
}
