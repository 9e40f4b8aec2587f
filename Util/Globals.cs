/*
 * Holds process-wide mutable settings: a culture that stays null until assigned, a license file
 * name, and a coordinate floor of -25.
 */
namespace Util
{
  public static class Globals
  {
    public static System.Globalization.CultureInfo CurrentCulture { get; set; }

    public static string LicenseFileName = ".polluxlicense";

    public static double MinimumSupportedCoordinate = -25;

  }
}
