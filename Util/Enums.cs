/*
 * Enumerations for design norms, load-case kinds, result quantities, axes, direction references,
 * font sizes and visualization modes. Several members are aliases that share an integer with an
 * earlier member. For such a value, Enum.ToString may return either name.
 */
namespace Util
{
  // Names that mean the same thing share one value, so comparisons with either spelling agree.
  public enum NormType { EU, NAD, NAOE, SIA, DIN = NAD, ÖNORM = NAOE, EC2_0_88 = NAD, EC2_0_86 = NAOE, EC2_0_87 = NAOE }

  /// <summary>
  /// EigenGewichtKonstant is 0, the same as Eigengewicht, so it cannot be told apart from it after
  /// assignment.
  /// </summary>
  public enum LastfallArten { Eigengewicht, Schneelast, Temperatureinwirkung, Sonstige, EigenGewichtKonstant = Eigengewicht }

  public enum LFResultDisplayUnit { nxx, nzz, nxz, n1, n2, fx, fz, ftot }

  public enum LFKResultDisplayUnit
  {
    nxx, nzz, nxz, n1, n2, fx, fz, ftot, As_x, As_z, U_sigma,
    /// <summary>
    /// This row only renames values from the first row, for example As is 8 like As_x and AsTan is
    /// 9 like As_z. The next row then continues after U_sigma (10), so SigmaC is 11 and
    /// Auflagerkraefte is 24.
    /// </summary>
    Nxx = nxx, Nxy = nzz, Nxz = nxz, N1 = n1, N2 = n2, Fx = fx, Fz = fz, Ftot = ftot, As = As_x, AsTan = As_z, USigma = U_sigma,
    SigmaC, fy, Mxy, Mxyz, M11, M22, NIPP, NOPP, V1, V2, Wx, Wy, Gelenkspannung, Auflagerkraefte
  }

  public enum AxisType { X, Z }

  public enum Richtungsbezug { INDIVIDUELL, HORIZONTAL, VERTIKAL }

  /// <summary>
  /// Tiny equals Smallest (0) and Normal equals Medium (2), so the six levels keep their order 0 to
  /// 5.
  /// </summary>
  public enum FontsizeLevel { Smallest, Small, Medium, Big, Bigger, Biggest, Tiny = Smallest, Normal = Medium }

  public enum BearingVisualizationType { Style, Symbol, GreyDash = Style, Icon = Symbol }

  public enum LoadVisualizationType { Color, Symbol, Vektorpfeile, RedEdge = Color, Lastsymbol = Symbol }

  public enum ResultVisualizationType { Colors, ColorsAndNumbers }

  public enum SupportImageValueDisplayType { Normal }

  public enum OblatoLicenseType { Student, Demo }
}
