/*
 * Carries the design parameters of one norm variant. Gamma_c, Gamma_s and AswMinTable are derived
 * from the internal normal and exceptional values whenever IsAussergewoehnlicheBelastung is
 * assigned, so Type and those inputs must be filled before the flag is set.
 */
using System;
using System.Collections.Generic;

namespace Util
{
  public class Norm
  {
    private bool mIsAussergewoehnlicheBelastung = false;

    public NormType Type { get; set; }

    public double Alpha_cc { get; set; }

    public bool IsAussergewoehnlicheBelastung 
    { 
      get => mIsAussergewoehnlicheBelastung;
      // The setter copies the values present at that moment; a later change to a Gamma_*_normal
      // value does not reach Gamma_c until the flag is assigned again. Only NAOE switches tables,
      // and every other type keeps the normal table whatever the flag.
      set 
      {
        mIsAussergewoehnlicheBelastung = value;

        if (mIsAussergewoehnlicheBelastung)
        {
          Gamma_c = Gamma_c_aussergewoehnlich;
          Gamma_s = Gamma_s_aussergewoehnlich;
          if (Type == NormType.NAOE)
          {
            AswMinTable = AswMinTable_aussergewoehnlich;
          }
        }
        else
        {
          Gamma_c = Gamma_c_normal;
          Gamma_s = Gamma_s_normal;
          if (Type == NormType.NAOE)
          {
            AswMinTable = AswMinTable_normal;
          }
        }

        if (Type != NormType.NAOE)
        {
          AswMinTable = AswMinTable_normal;
        }
      }
    }

    internal double Gamma_c_normal { get; set; }

    internal double Gamma_c_aussergewoehnlich { get; set; }

    internal double Gamma_s_normal { get; set; }

    internal double Gamma_s_aussergewoehnlich { get; set; }

    public double Gamma_c { get; set; }

    public double Gamma_s { get; set; }

    public double C_Rd_c { get; set; }

    public double Max_Cot_Theta { get; set; }

    public double Min_Cot_Theta { get; set; }

    public double Min_Theta { get; set; }

    public double Max_Theta { get; set; }

    public Dictionary<Betonklasse, double> AswMinTable { get; set; }

    internal Dictionary<Betonklasse, double> AswMinTable_normal { get; set; }

    internal Dictionary<Betonklasse, double> AswMinTable_aussergewoehnlich { get; set; }


    public double GetNue1(double fck)
    {
      if (Type == NormType.NAD)
      {
        return 0.75;
      }
      else
      {
        // For example, fck 30 gives 0.6 * (1 - 0.12) = 0.528.
        return 0.6 * (1.0 - fck / 250.0);
      }
    }

  }
}
