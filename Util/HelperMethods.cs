using System;
using System.Runtime.InteropServices;
using System.IO;
using System.Windows;
using System.Windows.Media;

namespace Util
{
  public class HelperMethods
  {
    [DllImport("gdi32.dll")]
    static extern int GetDeviceCaps(IntPtr hdc, int nIndex);

    public enum DeviceCap
    {
      VERTRES = 10,
      DESKTOPVERTRES = 117
    }


    /// <summary>
    /// A missing file cannot be opened and is reported as locked, like a file in use; nothing is
    /// created. Only IOException is caught; access-denied or invalid-path errors still throw.
    /// </summary>
    public static bool IsFileLocked(string fileName)
    {
      FileInfo file = new FileInfo(fileName);
      FileStream stream = null;
      try
      {
        stream = file.Open(FileMode.Open, FileAccess.ReadWrite, FileShare.Read);
      }
      catch (IOException)
      {
        //the file is unavailable because it is:
        //still being written to
        //or being processed by another thread
        //or does not exist (has already been processed)
        return true;
      }
      finally
      {
        if (stream != null)
          stream.Close();
      }
      
      //file is not locked
      return false;
    }

  /// <summary>
  /// One-to-one mapping onto the display unit of the same name; any value without a case throws.
  /// </summary>
  public static LFKResultDisplayUnit GetLfkUnitForLfUnit(LFResultDisplayUnit inputLfUnit)
    {
      switch (inputLfUnit)
      {
        case LFResultDisplayUnit.nxx:
          return LFKResultDisplayUnit.nxx;
        case LFResultDisplayUnit.nzz:
          return LFKResultDisplayUnit.nzz;
        case LFResultDisplayUnit.nxz:
          return LFKResultDisplayUnit.nxz;
        case LFResultDisplayUnit.n1:
          return LFKResultDisplayUnit.n1;
        case LFResultDisplayUnit.n2:
          return LFKResultDisplayUnit.n2;
        case LFResultDisplayUnit.fx:
          return LFKResultDisplayUnit.fx;
        case LFResultDisplayUnit.fz:
          return LFKResultDisplayUnit.fz;
        case LFResultDisplayUnit.ftot:
          return LFKResultDisplayUnit.ftot;

        default:
          throw new Exception("Unknown LFResultDisplayUnit");
      }
    }

    /// <summary>
    /// This method maps the display unit to the coordinate in which the output of the computation of, e.g.,
    /// reibung is displayed.
    /// </summary>
    /// <param name="unit"></param>
    /// <returns></returns>
    public static char GetCoordinateForDisplayUnit(LFKResultDisplayUnit unit)
    {
      // The z-direction units map to 'y', and anything unlisted falls back to 'x'.
      switch (unit)
      {
        case LFKResultDisplayUnit.As_x:
        case LFKResultDisplayUnit.nxx:
        case LFKResultDisplayUnit.fx:
        case LFKResultDisplayUnit.n1:
          return 'x';
        case LFKResultDisplayUnit.As_z:
        case LFKResultDisplayUnit.nzz:
        case LFKResultDisplayUnit.fz:
        case LFKResultDisplayUnit.n2:
          return 'y';
        case LFKResultDisplayUnit.U_sigma:
        default:
          return 'x';
      }
    }


    /// <summary>
    /// The ratio of physical to logical vertical resolution, e.g. 1440 / 960 = 1.5. The HDC and
    /// the Graphics object are released before returning.
    /// </summary>
    public static float getScalingFactor()
    {
      System.Drawing.Graphics g = System.Drawing.Graphics.FromHwnd(IntPtr.Zero);
      IntPtr desktop = g.GetHdc();

      int logicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.VERTRES);
      int physicalScreenHeight = GetDeviceCaps(desktop, (int)DeviceCap.DESKTOPVERTRES);
      g.ReleaseHdc(desktop);
      g.Dispose();

      return (float)physicalScreenHeight / (float)logicalScreenHeight;
    }

    /// <summary>
    /// Signed-area barycentric test. s and t must share a sign, and the check on A normalizes
    /// orientation so both clockwise and counter-clockwise triangles work. The strict s &gt; 0 and
    /// t &gt; 0 exclude two of the edges while (s + t) &lt;= A includes the third; a degenerate
    /// triangle with A = 0 contains no points.
    /// </summary>
    public static bool IsPointInTriangle(System.Windows.Point pointToCheck, System.Windows.Point p0, System.Windows.Point p1, System.Windows.Point p2)
    {
      var s = p0.Y * p2.X - p0.X * p2.Y + (p2.Y - p0.Y) * pointToCheck.X + (p0.X - p2.X) * pointToCheck.Y;
      var t = p0.X * p1.Y - p0.Y * p1.X + (p0.Y - p1.Y) * pointToCheck.X + (p1.X - p0.X) * pointToCheck.Y;

      if ((s < 0) != (t < 0))
        return false;

      var A = -p1.Y * p2.X + p0.Y * (p2.X - p1.X) + p0.X * (p1.Y - p2.Y) + p1.X * p2.Y;
      if (A < 0.0)
      {
        s = -s;
        t = -t;
        A = -A;
      }
      return s > 0 && t > 0 && (s + t) <= A;
    }

    /// <summary>
    /// Centroid is the vertex mean, shifted by the optional offsets.
    /// </summary>
    public static System.Windows.Point GetTriangleCenter(System.Windows.Point p0, System.Windows.Point p1, System.Windows.Point p2,
double xOffset = 0, double yOffset = 0)
    {
      var x = (p0.X + p1.X + p2.X) / 3 + xOffset;
      var y = (p0.Y + p1.Y + p2.Y) / 3 + yOffset;
      return new System.Windows.Point(x, y);
    }


  }
}
