/*
 * Builds three Norm variants (EU, NAD, NAOE) with fixed factors and strut-angle limits, plus
 * AswMin tables keyed by the cached Betonklasse instances, and hands them out through one shared
 * instance. GetNorm rebuilds all three before choosing one, then sets the exceptional-load flag,
 * which copies the matching gamma values and table into the returned object.
 */
using System;

namespace Util
{
  /// <summary>
  /// Lazily created singleton handing out the Norm of a type; creation is not synchronized.
  /// </summary>
  public class NormHandler
  {
    private static NormHandler mInstance;

    public static NormHandler Instance
    {
      get
      {
        if (mInstance == null)
        {
          mInstance = new NormHandler();
        }
        return mInstance;
      }
    }

    private Norm Standard;

    private Norm NAD;

    private Norm NAOE;

    private NormHandler()
    {
      SetupNorms();
    }

    /// <summary>
    /// Every call sets up the norms anew and returns a Norm of its own, so a later call with a
    /// different flag leaves the Gamma values and tables of an earlier caller's Norm unchanged.
    /// Any type other than NAD and NAOE falls back to the standard set.
    /// </summary>
    public Norm GetNorm(NormType type, bool isAussergewoehnlicheBelastung)
    {
      SetupNorms();
      Norm n = Standard;
      if (type == NormType.NAD)
      {
        n = NAD;
      }
      else if (type == NormType.NAOE)
      {
        n = NAOE;
      }
      // The flag is set last because the setter reads Type and the tables that SetupAswMinTables
      // has just assigned.
      n.IsAussergewoehnlicheBelastung = isAussergewoehnlicheBelastung;
      return n;
    }

    private void SetupNorms()
    {
      // Object initializers assign in written order, so IsAussergewoehnlicheBelastung = false runs
      // after the gamma inputs and copies 1.5 and 1.15 into Gamma_c and Gamma_s.
      // AswMinTable_normal is still null at that point, so AswMinTable stays null until
      // SetupAswMinTables runs.
      Standard = new Norm()
      {
        Type = NormType.EU,
        Gamma_c_normal = 1.5,
        Gamma_c_aussergewoehnlich = 1.2,
        Gamma_s_normal = 1.15,
        Gamma_s_aussergewoehnlich = 1.0,
        Alpha_cc = 1,
        C_Rd_c = 0.18,
        Max_Cot_Theta = 2.5,
        Min_Cot_Theta = 1.0,
        Min_Theta = 21.8,
        Max_Theta = 45.0,
        IsAussergewoehnlicheBelastung = false
      };

      // Min_Theta is entered separately and equals arctan(1/3.0) ≈ 18.4 degrees; the code does not
      // link the two values.
      NAD = new Norm()
      {
        Type = NormType.NAD,
        Gamma_c_normal = 1.5,
        Gamma_c_aussergewoehnlich = 1.3,
        Gamma_s_normal = 1.15,
        Gamma_s_aussergewoehnlich = 1.0,
        Alpha_cc = 0.85,
        C_Rd_c = 0.15,
        Max_Cot_Theta = 3.0,
        Min_Cot_Theta = 1.0,
        Min_Theta = 18.4,
        Max_Theta = 45.0,
        IsAussergewoehnlicheBelastung = false
      };

      // The cot limit 1.67 corresponds to arctan(1/1.67) ≈ 31 degrees, the Min_Theta entered here.
      NAOE = new Norm()
      {
        Type = NormType.NAOE,
        Gamma_c_normal = 1.5,
        Gamma_c_aussergewoehnlich = 1.3,
        Gamma_s_normal = 1.15,
        Gamma_s_aussergewoehnlich = 1.0,
        Alpha_cc = 1,
        C_Rd_c = 0.18,
        Max_Cot_Theta = 1.67,
        Min_Cot_Theta = 1.0,
        Min_Theta = 31,
        Max_Theta = 59,
        IsAussergewoehnlicheBelastung = false
      };

      // Must come after the three assignments above, because it writes into those new objects.
      SetupAswMinTables();
    }

    private void SetupAswMinTables()
    {
      // The chained assignment makes AswMinTable and AswMinTable_normal the same dictionary. Each
      // table holds nine classes, C12/15 to C50/60, so the indexer finds no entry for a higher
      // class.
      Standard.AswMinTable_normal = Standard.AswMinTable = new System.Collections.Generic.Dictionary<Betonklasse, double>(){
            { Betonfestigkeiten.C1215, 0.5543 },
            { Betonfestigkeiten.C1620, 0.6400 },
            { Betonfestigkeiten.C2025, 0.7155 },
            { Betonfestigkeiten.C2530, 0.8000 },
            { Betonfestigkeiten.C3037, 0.8764 },
            { Betonfestigkeiten.C3545, 0.9466 },
            { Betonfestigkeiten.C4050, 1.0119 },
            { Betonfestigkeiten.C4555, 1.0733 },
            { Betonfestigkeiten.C5060, 1.1314 },
      };

      NAD.AswMinTable_normal = NAD.AswMinTable = new System.Collections.Generic.Dictionary<Betonklasse, double>(){
            { Betonfestigkeiten.C1215, 0.5120 },
            { Betonfestigkeiten.C1620, 0.6080 },
            { Betonfestigkeiten.C2025, 0.7040 },
            { Betonfestigkeiten.C2530, 0.8320 },
            { Betonfestigkeiten.C3037, 0.9280 },
            { Betonfestigkeiten.C3545, 1.0240 },
            { Betonfestigkeiten.C4050, 1.1200 },
            { Betonfestigkeiten.C4555, 1.2160 },
            { Betonfestigkeiten.C5060, 1.3120 },
      };

      NAOE.AswMinTable_normal = NAOE.AswMinTable = new System.Collections.Generic.Dictionary<Betonklasse, double>(){
            { Betonfestigkeiten.C1215, 0.5520 },
            { Betonfestigkeiten.C1620, 0.6555 },
            { Betonfestigkeiten.C2025, 0.7590 },
            { Betonfestigkeiten.C2530, 0.8970 },
            { Betonfestigkeiten.C3037, 1.0005 },
            { Betonfestigkeiten.C3545, 1.1040 },
            { Betonfestigkeiten.C4050, 1.2075 },
            { Betonfestigkeiten.C4555, 1.3110 },
            { Betonfestigkeiten.C5060, 1.4145 },
      };

      // Standard and NAD never receive an exceptional table, and the setter reads this table only
      // when Type is NAOE.
      NAOE.AswMinTable_aussergewoehnlich = new System.Collections.Generic.Dictionary<Betonklasse, double>(){
            { Betonfestigkeiten.C1215, 0.4800 },
            { Betonfestigkeiten.C1620, 0.5700 },
            { Betonfestigkeiten.C2025, 0.6600 },
            { Betonfestigkeiten.C2530, 0.7800 },
            { Betonfestigkeiten.C3037, 0.8700 },
            { Betonfestigkeiten.C3545, 0.9600 },
            { Betonfestigkeiten.C4050, 1.0500 },
            { Betonfestigkeiten.C4555, 1.1400 },
            { Betonfestigkeiten.C5060, 1.2300 },
      };

    }

  }
}
