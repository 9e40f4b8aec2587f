/*
 * Maps a number to a heatmap colour. The value is first scaled to its fraction of the min-max
 * range, then turned into an RGB triple, which the brush overloads wrap in a SolidColorBrush.
 */
using System.Windows.Media;

namespace Util
{
  public class ImageHelper
  {

    public static double GetNormalizedValue(double value, double min, double max)
    {
      var range = max - min;
      var normalized = (value - min) / range;
      // The division above runs before this check. When min equals max it yields infinity or NaN,
      // which is replaced here by 0, so a flat range maps to blue. A value outside the range gives
      // a fraction below 0 or above 1.
      if(range == 0)
      {
        normalized = 0;
      }
      return normalized;
    }

    public static SolidColorBrush GetHeatmapColorBrush(double value, double min, double max)
    {
      return GetHeatmapColorBrush(GetNormalizedValue(value, min, max));
    }

    public static SolidColorBrush GetHeatmapColorBrush(double normalizedValue)
    {
      var rgb = GetHeatmapRgb(normalizedValue);
      return new SolidColorBrush(Color.FromRgb(rgb[0], rgb[1], rgb[2]));
    }

    public static byte[] GetHeatmapRgb(double value, double min, double max)
    {
      return GetHeatmapRgb(GetNormalizedValue(value, min, max));
    }

    public static byte[] GetHeatmapRgb(double normalizedValue)
    {
      byte r = 0;
      byte g = 0;
      byte b = 0;

      {
        // NaN arrives here when value, min or max is NaN, and it gives black.
        if (double.IsNaN(normalizedValue))
        {
          r = 0;
          g = 0;
          b = 0;
        }
        // intervall 0.00 - 0.25 are heatmap blue tones from dark blue to turquoise 
        // intervall 0.25 - 0.50 are heatmap blue-to-green tones from turquoise, transitioning to green 
        // intervall 0.50 - 0.75 are heatmap yellow-orange-red tones from yellow to strongly red
        // intervall 0.75 - 1.00 are heatmap transition from red to pink
        else if(normalizedValue <= 0.25)
        {
          // Each quarter ramps one channel across 0..255 while the other two stay fixed: blue to
          // cyan, cyan to green, green to yellow, and yellow to red. For example, 0.125 gives g =
          // 127.5, truncated to 127, so the result is (0, 127, 255).
          r = 0;
          g = (byte)(normalizedValue * 4 * 255);
          b = 255;
        }
        else if(normalizedValue <= 0.5)
        {
          r = 0;
          g = 255;
          b = (byte)(255 - ((normalizedValue - 0.25) * 4 * 255));
        }
        else if (normalizedValue <= 0.75)
        {
          r = (byte)((normalizedValue - 0.50) * 4 * 255);
          g = 255;
          b = 0;
        }
        else
        {
          r = 255;
          // For example, 0.875 gives g = 255 - 127.5 = 127.5, truncated to 127, so the result is
          // (255, 127, 0).
          g = (byte)(255 - ((normalizedValue - 0.75) * 4 * 255));
          b = 0;
        }

      }
      return new byte[] { r, g, b };
    }
  }
}
