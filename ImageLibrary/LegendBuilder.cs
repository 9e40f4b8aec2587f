using System;
using System.Windows;
using System.Windows.Media;
using CentralDataManager;
using Util;

namespace ImageLibrary
{
    /// <summary>
    /// Draws the legend of a result image: the name of the result and eight colour fields in seven
    /// equal steps from the minimum to the maximum (as the legend of the result view), in a row.
    /// </summary>
    public class LegendBuilder
    {
        private const int FieldCount = 8;
        private const double FieldWidth = 60;

        /// <summary>
        /// PNG bytes of the legend, or null if there is no result for the Lastfall or
        /// Lastfallkombination.
        /// </summary>
        public byte[] CreateLegend(object lastfallOrLfk, LFKResultDisplayUnit displayUnit, bool isFilterEnabled, double minFilterValue, double maxFilterValue)
        {
            FEResult result = ImageDrawing.GetFEResult(lastfallOrLfk);
            if (result == null)
            {
                return null;
            }

            double min, max;
            ImageDrawing.GetRange(result, displayUnit, isFilterEnabled, minFilterValue, maxFilterValue, out min, out max);

            // A region of FieldCount * FieldWidth by 20 DIP at scale 1 leaves a 40 DIP margin around it.
            ImageDrawing drawing = new ImageDrawing(new Rect(0, 0, FieldCount * FieldWidth, 20), FieldCount * FieldWidth, 20);
            drawing.Context.DrawText(drawing.Text(displayUnit.ToString(), 10, Brushes.Black), drawing.P(0, -16));

            for (int i = 0; i < FieldCount; i++)
            {
                double ratio = (double)i / (FieldCount - 1);
                double value = min + (max - min) * ratio;
                string text = Math.Round(value, 2).ToString(Globals.CurrentCulture);
                // Filtered values beyond the range carry the colour of the nearest end.
                if (isFilterEnabled && i == 0)
                    text = "< " + text;
                else if (isFilterEnabled && i == FieldCount - 1)
                    text = "> " + text;

                drawing.Context.DrawRectangle(ImageDrawing.HeatmapBrush(ratio), null, new Rect(drawing.P(i * FieldWidth + 1, 0), new Size(FieldWidth - 2, 20)));
                drawing.Label(text, drawing.P(i * FieldWidth + FieldWidth / 2, 30), Brushes.Black, 9, false);
            }

            return drawing.ToPng();
        }
    }
}
