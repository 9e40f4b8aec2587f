using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;
using CentralDataManager;
using Util;

namespace Oblato.UserControls.ResultVisuals
{
    /// <summary>
    /// One triangle of the result mesh, filled with its heatmap colour. If IsVectorTextVisible is
    /// set, UpdateLabels writes the element's value at its centre. UserControlBase shifts it like
    /// the system visuals.
    /// </summary>
    public class ResultTriangle : UserControlBase
    {
        private readonly Polygon mPolygon;
        private readonly TextBlock mLabel;
        private readonly Point mCenter;

        public bool IsVectorTextVisible { get; set; }

        public FEElementResult ElementResult { get; set; }

        public SolidColorBrush HeatmapColor
        {
            get { return (SolidColorBrush)mPolygon.Fill; }
            set
            {
                // The outline in the same colour closes the hairline gaps between neighbours.
                mPolygon.Fill = value;
                mPolygon.Stroke = value;
            }
        }

        /// <summary>
        /// The corners are in canvas units (metres times ScaleFactor).
        /// </summary>
        public ResultTriangle(Point p0, Point p1, Point p2)
        {
            mPolygon = new Polygon() { Points = new PointCollection() { p0, p1, p2 }, StrokeThickness = 0.5 };
            mLabel = new TextBlock() { FontSize = 8, IsHitTestVisible = false, Visibility = Visibility.Collapsed };
            mCenter = HelperMethods.GetTriangleCenter(p0, p1, p2);

            Canvas canvas = new Canvas();
            canvas.Children.Add(mPolygon);
            canvas.Children.Add(mLabel);
            Content = canvas;
        }

        /// <summary>
        /// Writes the value of the current display unit (ViewManager.LFKDisplayUnit), centred on
        /// the triangle.
        /// </summary>
        public void UpdateLabels()
        {
            if (!IsVectorTextVisible || ElementResult == null)
            {
                mLabel.Visibility = Visibility.Collapsed;
                return;
            }

            double value = ElementResult.GetValue(ViewManager.Instance.LFKDisplayUnit);
            mLabel.Text = Math.Round(value, 2).ToString(Globals.CurrentCulture);
            mLabel.Visibility = Visibility.Visible;
            mLabel.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(mLabel, mCenter.X - mLabel.DesiredSize.Width / 2);
            Canvas.SetTop(mLabel, mCenter.Y - mLabel.DesiredSize.Height / 2);
        }

        public void SetTooltipText(string text)
        {
            mPolygon.ToolTip = text;
        }
    }
}
