/*
 * Lets the left mouse button drag an element inside its nearest Canvas ancestor. A press caches
 * that Canvas and the ancestor placed directly in it, records where the pointer sits inside that
 * ancestor, and captures the mouse. Moves during a drag set the ancestor's Canvas.Top and
 * Canvas.Left, and release ends capture and the drag.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Interactivity;
using System.Windows.Media;

namespace PrinoTo.UI.Common.Behavior
{
    public class DragInCanvasBehavior : Behavior<UIElement>
    {
        bool isDragging = false;
        private Canvas canvas;
        private Point mouseOffset;
        /// <summary>
        /// The ancestor whose parent is the Canvas; this is what moves, not necessarily the
        /// associated object itself.
        /// </summary>
        private DependencyObject itemElement;

        protected override void OnAttached()
        {
            base.OnAttached();
            base.AssociatedObject.MouseLeftButtonDown += AssociatedObject_MouseLeftButtonDown;
            base.AssociatedObject.MouseMove += AssociatedObject_MouseMove;
            base.AssociatedObject.MouseLeftButtonUp += AssociatedObject_MouseLeftButtonUp;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            base.AssociatedObject.MouseLeftButtonDown -= AssociatedObject_MouseLeftButtonDown;
            base.AssociatedObject.MouseMove -= AssociatedObject_MouseMove;
            base.AssociatedObject.MouseLeftButtonUp -= AssociatedObject_MouseLeftButtonUp;

        }

        #region Event Handler

        private void AssociatedObject_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // The lookup runs only while nothing is cached; later presses reuse the stored canvas
            // and ancestor.
            if (this.canvas == null || this.itemElement == null)
            {
                itemElement = this.AssociatedObject;

                while (true)
                {
                    if (VisualTreeHelper.GetParent(itemElement) is Canvas)
                    {
                        canvas = (Canvas)VisualTreeHelper.GetParent(itemElement);
                        break;
                    }
                    else
                        itemElement = VisualTreeHelper.GetParent(itemElement);
                }
            }
            this.isDragging = true;
            // The offset is relative to the moved ancestor, so the grab point stays under the
            // pointer instead of the element's corner jumping to it.
            mouseOffset = e.GetPosition((IInputElement)itemElement);
            // Capture keeps move and up events arriving while the pointer is outside the element.
            base.AssociatedObject.CaptureMouse();
        }

        private void AssociatedObject_MouseMove(object sender, MouseEventArgs e)
        {
            if (isDragging)
            {
                // Calculate the current position of the object.
                var element = itemElement as FrameworkElement;
                Point newPosition = e.GetPosition(canvas);
                double newTop = newPosition.Y - mouseOffset.Y;
                double newLeft = newPosition.X - mouseOffset.X;
                // Set new position of object.
                if (newTop >= 0 && newTop <= canvas.ActualHeight - element.ActualHeight)
                {
                    itemElement.SetValue(Canvas.TopProperty, newTop);
                }
                if (newLeft >= 0 && newLeft <= canvas.ActualWidth - element.ActualWidth)
                {
                    itemElement.SetValue(Canvas.LeftProperty, newLeft);
                }

            }
        }

        private void AssociatedObject_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            if (isDragging)
            {
                base.AssociatedObject.ReleaseMouseCapture();
                this.isDragging = false;
            }
        }
        #endregion
    }
}
