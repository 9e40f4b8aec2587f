using System;
using System.IO;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using CentralDataManager;
using DataModel;
using Util;
using Vector = System.Windows.Vector;

namespace ImageLibrary
{
    /// <summary>
    /// A white drawing of a coordinate region (metres, z pointing down as on the screen), fitted
    /// into 600 x 800 DIP (15 cm x 20 cm at 96 dpi) plus a margin for symbols and labels, and saved
    /// as PNG at twice that resolution.
    /// </summary>
    internal class ImageDrawing
    {
        private const double Margin = 40;
        private const double PixelsPerDip = 2;

        private readonly Rect region;
        private readonly double scale;
        private readonly DrawingVisual visual = new DrawingVisual();

        public DrawingContext Context { get; }
        public double Width { get; }
        public double Height { get; }

        public ImageDrawing(Rect region) : this(region, 600, 800) { }

        public ImageDrawing(Rect region, double maxWidth, double maxHeight)
        {
            this.region = region;
            // A region without width or height (a single node, a straight line) is limited by the
            // other side only; without both it falls back to the screen scale.
            double scaleX = region.Width > 0 ? maxWidth / region.Width : double.MaxValue;
            double scaleY = region.Height > 0 ? maxHeight / region.Height : double.MaxValue;
            scale = Math.Min(scaleX, scaleY);
            if (scale == double.MaxValue)
            {
                scale = ViewManager.Instance.ScaleFactor;
            }

            Width = region.Width * scale + 2 * Margin;
            Height = region.Height * scale + 2 * Margin;
            Context = visual.RenderOpen();
            Context.DrawRectangle(Brushes.White, null, new Rect(0, 0, Width, Height));
        }

        /// <summary>
        /// Image position (DIP) of a point given in metres.
        /// </summary>
        public Point P(double x, double y)
        {
            return new Point(Margin + (x - region.X) * scale, Margin + (y - region.Y) * scale);
        }

        public Point P(NodeModel node)
        {
            return P(node.X, node.Y);
        }

        public void Line(Pen pen, Point from, Point to)
        {
            Context.DrawLine(pen, from, to);
        }

        /// <summary>
        /// Arrow from 'from' to its tip 'to'.
        /// </summary>
        public void Arrow(Pen pen, Point from, Point to)
        {
            Vector dir = to - from;
            if (dir.Length == 0)
            {
                return;
            }
            dir.Normalize();
            Vector normal = new Vector(-dir.Y, dir.X);
            Context.DrawLine(pen, from, to);
            Polygon(pen.Brush, null, to, to - dir * 7 + normal * 3, to - dir * 7 - normal * 3);
        }

        public void Polygon(Brush fill, Pen pen, params Point[] points)
        {
            StreamGeometry geometry = new StreamGeometry();
            using (StreamGeometryContext ctx = geometry.Open())
            {
                ctx.BeginFigure(points[0], fill != null, true);
                for (int i = 1; i < points.Length; i++)
                {
                    ctx.LineTo(points[i], true, false);
                }
            }
            geometry.Freeze();
            Context.DrawGeometry(fill, pen, geometry);
        }

        /// <summary>
        /// Open polyline given as x,y pairs in a local frame that is turned by 'angle' degrees
        /// (clockwise on the image) and moved to 'at'. Symbols are drawn pointing down (+y).
        /// </summary>
        public void Symbol(Pen pen, Point at, double angle, params double[] xy)
        {
            Matrix m = Matrix.Identity;
            m.Rotate(angle);
            m.Translate(at.X, at.Y);
            for (int i = 2; i < xy.Length; i += 2)
            {
                Context.DrawLine(pen, m.Transform(new Point(xy[i - 2], xy[i - 1])), m.Transform(new Point(xy[i], xy[i + 1])));
            }
        }

        public FormattedText Text(string text, double size, Brush brush)
        {
            return new FormattedText(text, Globals.CurrentCulture, FlowDirection.LeftToRight,
                new Typeface("Arial"), size, brush, PixelsPerDip);
        }

        /// <summary>
        /// Writes text centred on 'at', on a white background so it stays readable over lines.
        /// </summary>
        public void Label(string text, Point at, Brush brush, double size = 9, bool background = true)
        {
            FormattedText formatted = Text(text, size, brush);
            Point origin = new Point(at.X - formatted.Width / 2, at.Y - formatted.Height / 2);
            if (background)
            {
                Context.DrawRectangle(Brushes.White, null, new Rect(origin, new Size(formatted.Width, formatted.Height)));
            }
            Context.DrawText(formatted, origin);
        }

        public static Pen CreatePen(Brush brush, double thickness, params double[] dashes)
        {
            Pen pen = new Pen(brush, thickness);
            if (dashes.Length > 0)
            {
                pen.DashStyle = new DashStyle(dashes, 0);
            }
            pen.Freeze();
            return pen;
        }

        public byte[] ToPng()
        {
            Context.Close();
            RenderTargetBitmap bitmap = new RenderTargetBitmap((int)Math.Ceiling(Width * PixelsPerDip), (int)Math.Ceiling(Height * PixelsPerDip),
                96 * PixelsPerDip, 96 * PixelsPerDip, PixelFormats.Pbgra32);
            bitmap.Render(visual);
            PngBitmapEncoder encoder = new PngBitmapEncoder();
            encoder.Frames.Add(BitmapFrame.Create(bitmap));
            using (MemoryStream stream = new MemoryStream())
            {
                encoder.Save(stream);
                return stream.ToArray();
            }
        }

        /// <summary>
        /// The calculation result of a Lastfall or a Lastfallkombination, or null if there is none.
        /// </summary>
        public static FEResult GetFEResult(object lastfallOrLfk)
        {
            DataOutput output = DataManager.Instance.Output;
            if (lastfallOrLfk is Lastfall lf && output.LastfallErgebnisse.ContainsKey(lf))
            {
                return output.LastfallErgebnisse[lf].FEResult;
            }
            if (lastfallOrLfk is LastfallKombination lfk && output.LFKErgebnisse.ContainsKey(lfk))
            {
                return output.LFKErgebnisse[lfk].FEResult;
            }
            return null;
        }

        /// <summary>
        /// Range of the colour scale as in the result view: the filter only narrows the result
        /// extremes.
        /// </summary>
        public static void GetRange(FEResult result, LFKResultDisplayUnit displayUnit, bool isFilterEnabled,
            double minFilterValue, double maxFilterValue, out double min, out double max)
        {
            min = result.MinFEElementResult.GetValue(displayUnit);
            max = result.MaxFEElementResult.GetValue(displayUnit);
            if (isFilterEnabled)
            {
                min = Math.Max(min, minFilterValue);
                max = Math.Min(max, maxFilterValue);
            }
        }

        public static Brush HeatmapBrush(double normalizedValue)
        {
            byte[] rgb = ImageHelper.GetHeatmapRgb(normalizedValue);
            SolidColorBrush brush = new SolidColorBrush(Color.FromRgb(rgb[0], rgb[1], rgb[2]));
            brush.Freeze();
            return brush;
        }
    }
}
