/*
 * Draws a line on the inkCav canvas for each touch and logs the time and position where each touch
 * went down and came up. Touch-down starts a Polyline stored per TouchDevice, preview moves extend
 * it, and touch-up appends a "down;up" text line to the view model's CoordinateStr. Clear empties
 * the canvas and runs the view model's ClearCommand.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using ZALVOTRA.ScreenCheck.TestWindow;
using ZALVOTRA.ScreenCheck.UI;

namespace ZALVOTRA.ScreenCheck
{
    public partial class TouchWindow : WindowBase
    {
        /// <summary>
        /// Maps each touch device to the line it is drawing, so several fingers can draw at once.
        /// </summary>
        private Dictionary<TouchDevice, Polyline> touchPoints = new Dictionary<TouchDevice, Polyline>();
        private TouchViewModel TouchViewModel;
        public StringBuilder CoordinateSb2 = new StringBuilder();

        private string TouchDownStr = string.Empty;
        private string TouchUpStr = string.Empty;

        public TouchWindow()
        {
            InitializeComponent();
            TouchViewModel = new TouchViewModel(Close);
            DataContext = TouchViewModel;
        }

        private void Clear_Click(object sender, RoutedEventArgs e)
        {
            inkCav.Children.Clear();
            TouchViewModel?.ClearCommand.Execute(null);
        }

        private void WindowBase_TouchDown(object sender, TouchEventArgs e)
        {
            Point point = e.GetTouchPoint(this).Position;

            // Gives a 24-hour time with milliseconds and hyphens, then the window-relative point,
            // ending in ';' so the up text can follow it.
            var TouchStr = $"{DateTime.Now.ToString("HH-mm-ss-fff")}:({point.X},{point.Y});";
            TouchViewModel.MouseDownStr = TouchStr;

            Polyline line = new Polyline { Stroke = Brushes.Black, StrokeThickness = 2, IsHitTestVisible = false };
            line.Points.Add(e.GetTouchPoint(this).Position);
            // The indexer replaces any line already stored for this device, where Add would throw.
            touchPoints[e.TouchDevice] = line;
            inkCav.Children.Add(line);

            // Capture keeps this device's move and up events coming to the window after the finger
            // leaves it.
            e.TouchDevice.Capture(this);

        }

        private void WindowBase_TouchUp(object sender, TouchEventArgs e)
        {
            Point point = e.GetTouchPoint(this).Position;
            TouchViewModel.MouseUpStr = $"{DateTime.Now.ToString("HH-mm-ss-fff")}:({point.X},{point.Y})\n";
            // Cleared first so each touch adds only its own down text plus up text, which ends in
            // '\n', as one line.
            CoordinateSb2.Clear();
            CoordinateSb2.Append(TouchViewModel.MouseDownStr);
            CoordinateSb2.Append(TouchViewModel.MouseUpStr);
            TouchViewModel.CoordinateStr += CoordinateSb2.ToString();

            if (e.TouchDevice.Captured == this)
            {
                e.TouchDevice.Capture(null);
            }
        }

        private void WindowBase_PreviewTouchMove(object sender, TouchEventArgs e)
        {
            // Moves from devices that had no touch-down here have no line, so they are ignored.
            if (touchPoints.ContainsKey(e.TouchDevice))
            {
                Polyline line = touchPoints[e.TouchDevice];
                Point point = e.GetTouchPoint(this).Position;
                line.Points.Add(point);
            }
        }
    }
}
