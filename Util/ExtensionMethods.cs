using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace Util
{
  public static class ExtensionMethods
  {
    private const double relativeAcceptanceFactor = 0.00001;

    /// <summary>
    /// Compares two double values of 64bit identity if they are like equal by a given comparison distance
    /// </summary>
    /// <param name="value1"></param>
    /// <param name="value2"></param>
    /// <returns></returns>
    public static bool IsLikelyEqual(this double value1, double value2)
    {
      // The margin is relative to value1 only, so the comparison is not symmetric, and when value1
      // is 0 only an exact match counts as equal. For example 100 matches anything within 0.001.
      double margin = Math.Abs(value1 * relativeAcceptanceFactor);
      if (Math.Abs(value1 - value2) <= margin)
      {
        return true;
      }
      else
      {
        return false;
      }
    }

    public static bool IsZero(this double d)
    {
      // Double.Epsilon is the smallest positive subnormal, so this is true only for exact zero
      // (positive or negative).
      return Math.Abs(d) < Double.Epsilon;
    }

    /// <summary>
    /// Converts a System.Drawing point into a System.Windows.Point
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static System.Windows.Point ConvertToWindowsPoint(this System.Drawing.Point point)
    {
      return new System.Windows.Point(point.X, point.Y);
    }

    /// <summary>
    /// Converts a System.Windows.Point into a System.Drawing Point
    /// </summary>
    /// <param name="point"></param>
    /// <returns></returns>
    public static System.Drawing.Point ConvertToDrawingPoint(this System.Windows.Point point)
    {
      // Math.Round uses banker's rounding, so 2.5 becomes 2 and 3.5 becomes 4; values outside the
      // int range overflow on the cast.
      return new System.Drawing.Point((int)Math.Round(point.X), (int)Math.Round(point.Y));
    }

    /// <summary>
    /// Deletes all objects of an observable collections that match a specified condition
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="coll"></param>
    /// <param name="condition"></param>
    /// <returns></returns>
    public static int RemoveAll<T>(
      this ObservableCollection<T> coll, Func<T, bool> condition)
    {
      // The matches are copied to a list first, because removing items while enumerating the
      // collection itself would throw. Each Remove raises its own change notification, and it
      // removes the first equal item.
      var itemsToRemove = coll.Where(condition).ToList();

      foreach (var itemToRemove in itemsToRemove)
      {
        coll.Remove(itemToRemove);
      }

      return itemsToRemove.Count;
    }
  }
}
