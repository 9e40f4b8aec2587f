/*
 * Supplies one shared Betonklasse object per concrete strength class from C12/15 to C100/115. Each
 * object is built on first request from a fixed row of the static Betonguete table and cached in a
 * private static field. Because every property reads its own row index, the table rows and the
 * properties must stay in the same order. GetConcreteclassByName turns a slash-free short name
 * into the cached instance, and ConcreteClassDictionary turns a slash name into that short name
 * for the lower nine classes. The same instance comes back on every call, so other code can use
 * these objects as dictionary keys by reference.
 */
namespace Util
{
  public class Betonfestigkeiten
  {
    /// <summary>
    /// These backing fields stay null until their property is first read. Nothing here resets them,
    /// so after that first read the property keeps returning the same object.
    /// </summary>
    private static Betonklasse mC1215;
    private static Betonklasse mC1620;
    private static Betonklasse mC2025;
    private static Betonklasse mC2530;
    private static Betonklasse mC3037;
    private static Betonklasse mC3545;
    private static Betonklasse mC4050;
    private static Betonklasse mC4555;
    private static Betonklasse mC5060;
    private static Betonklasse mC5557;
    private static Betonklasse mC6075;
    private static Betonklasse mC7085;
    private static Betonklasse mC8095;
    private static Betonklasse mC90105;
    private static Betonklasse mC100115;

    /// <summary>
    /// Lazily builds C12/15 from row 0. The null check is what keeps the instance unique:
    /// NormHandler's AswMin tables are keyed by these objects, and a fresh instance on each read
    /// would no longer match those keys.
    /// </summary>
    public static Betonklasse C1215
    {
      get
      {
        if (Betonfestigkeiten.mC1215 == null)
        {
          // Row 0 supplies, in column order, fck, cube strength, fcm, fctm, the 5 % and 95 %
          // tensile values and Ecm, which is the constructor's parameter order. The name "C12/15"
          // becomes the ShortName "C1215".
          mC1215 = new Betonklasse("C12/15", Betonguete[0,0], Betonguete[0, 1], Betonguete[0, 2], Betonguete[0, 3], Betonguete[0, 4], Betonguete[0, 5], Betonguete[0, 6]);
        }
        return Betonfestigkeiten.mC1215;
      }
    }

    public static Betonklasse C1620
    {
      get
      {
        if (Betonfestigkeiten.mC1620 == null)
        {
          mC1620 = new Betonklasse("C16/20", Betonguete[1, 0], Betonguete[1, 1], Betonguete[1, 2], Betonguete[1, 3], Betonguete[1, 4], Betonguete[1, 5], Betonguete[1, 6]);
        }
        return Betonfestigkeiten.mC1620;
      }
    }

    public static Betonklasse C2025
    {
      get
      {
        if (Betonfestigkeiten.mC2025 == null)
        {
          mC2025 = new Betonklasse("C20/25", Betonguete[2, 0], Betonguete[2, 1], Betonguete[2, 2], Betonguete[2, 3], Betonguete[2, 4], Betonguete[2, 5], Betonguete[2, 6]);
        }
        return Betonfestigkeiten.mC2025;
      }
    }

    public static Betonklasse C2530
    {
      get
      {
        if (Betonfestigkeiten.mC2530 == null)
        {
          // For example, row 3 gives fck 25, fck_cube 30, fcm 33, fctm 2.6, fctk_005 1.8, fctk_095
          // 3.3 and Ecm 31476.
          mC2530 = new Betonklasse("C25/30", Betonguete[3, 0], Betonguete[3, 1], Betonguete[3, 2], Betonguete[3, 3], Betonguete[3, 4], Betonguete[3, 5], Betonguete[3, 6]);
        }
        return Betonfestigkeiten.mC2530;
      }
    }

    public static Betonklasse C3037
    {
      get
      {
        if (Betonfestigkeiten.mC3037 == null)
        {
          mC3037 = new Betonklasse("C30/37", Betonguete[4, 0], Betonguete[4, 1], Betonguete[4, 2], Betonguete[4, 3], Betonguete[4, 4], Betonguete[4, 5], Betonguete[4, 6]);
        }
        return Betonfestigkeiten.mC3037;
      }
    }

    public static Betonklasse C3545
    {
      get
      {
        if (Betonfestigkeiten.mC3545 == null)
        {
          mC3545 = new Betonklasse("C35/45", Betonguete[5, 0], Betonguete[5, 1], Betonguete[5, 2], Betonguete[5, 3], Betonguete[5, 4], Betonguete[5, 5], Betonguete[5, 6]);
        }
        return Betonfestigkeiten.mC3545;
      }
    }

    public static Betonklasse C4050
    {
      get
      {
        if (Betonfestigkeiten.mC4050 == null)
        {
          mC4050 = new Betonklasse("C40/50", Betonguete[6, 0], Betonguete[6, 1], Betonguete[6, 2], Betonguete[6, 3], Betonguete[6, 4], Betonguete[6, 5], Betonguete[6, 6]);
        }
        return Betonfestigkeiten.mC4050;
      }
    }

    public static Betonklasse C4555
    {
      get
      {
        if (Betonfestigkeiten.mC4555 == null)
        {
          mC4555 = new Betonklasse("C45/55", Betonguete[7, 0], Betonguete[7, 1], Betonguete[7, 2], Betonguete[7, 3], Betonguete[7, 4], Betonguete[7, 5], Betonguete[7, 6]);
        }
        return Betonfestigkeiten.mC4555;
      }
    }

    public static Betonklasse C5060
    {
      get
      {
        if (Betonfestigkeiten.mC5060 == null)
        {
          mC5060 = new Betonklasse("C50/60", Betonguete[8, 0], Betonguete[8, 1], Betonguete[8, 2], Betonguete[8, 3], Betonguete[8, 4], Betonguete[8, 5], Betonguete[8, 6]);
        }
        return Betonfestigkeiten.mC5060;
      }
    }

    public static Betonklasse C5557
    {
      get
      {
        if (Betonfestigkeiten.mC5557 == null)
        {
          mC5557 = new Betonklasse("C55/57", Betonguete[9, 0], Betonguete[9, 1], Betonguete[9, 2], Betonguete[9, 3], Betonguete[9, 4], Betonguete[9, 5], Betonguete[9, 6]);
        }
        return Betonfestigkeiten.mC5557;
      }
    }

    public static Betonklasse C6075
    {
      get
      {
        if (Betonfestigkeiten.mC6075 == null)
        {
          mC6075 = new Betonklasse("C60/75", Betonguete[10, 0], Betonguete[10, 1], Betonguete[10, 2], Betonguete[10, 3], Betonguete[10, 4], Betonguete[10, 5], Betonguete[10, 6]);
        }
        return Betonfestigkeiten.mC6075;
      }
    }

    public static Betonklasse C7085
    {
      get
      {
        if (Betonfestigkeiten.mC7085 == null)
        {
          mC7085 = new Betonklasse("C70/85", Betonguete[11, 0], Betonguete[11, 1], Betonguete[11, 2], Betonguete[11, 3], Betonguete[11, 4], Betonguete[11, 5], Betonguete[11, 6]);
        }
        return Betonfestigkeiten.mC7085;
      }
    }

    public static Betonklasse C8095
    {
      get
      {
        if (Betonfestigkeiten.mC8095 == null)
        {
          mC8095 = new Betonklasse("C80/95", Betonguete[12, 0], Betonguete[12, 1], Betonguete[12, 2], Betonguete[12, 3], Betonguete[12, 4], Betonguete[12, 5], Betonguete[12, 6]);
        }
        return Betonfestigkeiten.mC8095;
      }
    }

    public static Betonklasse C90105
    {
      get
      {
        if (Betonfestigkeiten.mC90105 == null)
        {
          // Row 13. Dropping the slash from "C90/105" gives the ShortName C90105, which is the
          // case label GetConcreteclassByName expects.
          mC90105 = new Betonklasse("C90/105", Betonguete[13, 0], Betonguete[13, 1], Betonguete[13, 2], Betonguete[13, 3], Betonguete[13, 4], Betonguete[13, 5], Betonguete[13, 6]);
        }
        return Betonfestigkeiten.mC90105;
      }
    }

    public static Betonklasse C100115
    {
      get
      {
        if (Betonfestigkeiten.mC100115 == null)
        {
          mC100115 = new Betonklasse("C100/115", Betonguete[14, 0], Betonguete[14, 1], Betonguete[14, 2], Betonguete[14, 3], Betonguete[14, 4], Betonguete[14, 5], Betonguete[14, 6]);
        }
        return Betonfestigkeiten.mC100115;
      }
    }

    /// <summary>
    /// Fifteen rows by seven columns, indexed directly by the properties above, so inserting or
    /// reordering a row shifts every class below it. Static field initializers run before the first
    /// property read touches this field, so the lazy getters always see the table filled. Adding a
    /// class needs a row here, a field, a property and a case label.
    /// </summary>
    private static double[,] Betonguete = new double[,] 
    {
//        fck  fckWürfel20   fcm fctm   fctk5 fctk95 Ecm
        {12,  15,  20,  1.6, 1.1, 2,   27085 },   // C12/15
        {16,  20,  24,  1.9, 1.3, 2.5, 28608 },   // C16/20
        {20,  25,  28,  2.2, 1.5, 2.9, 29962 },   // C20/25
        {25,  30,  33,  2.6, 1.8, 3.3, 31476 },   // C25/30
        {30,  37,  38,  2.9, 2.0, 3.8, 32837 },   // C30/37
        {35,  45,  43,  3.2, 2.2, 4.2, 34077 },   // C35/45
        {40,  50,  48,  3.5, 2.5, 4.6, 35220 },   // C40/50
        {45,  55,  53,  3.8, 2.7, 4.9, 36283 },   // C45/55
        {50,  60,  58,  4.1, 2.9, 5.3, 37278 },   // C50/60
        {55,  67,  63,  4.2, 3.0, 5.5, 38214 },       // C55/67
        {60,  75,  68,  4.4, 3.1, 5.7, 39100 },       // C60/75
        {70,  85,  78,  4.6, 3.2, 6.0, 40743 },       // C70/85
        {80,  95,  88,  4.8, 3.4, 6.3, 42244 },       // C80/95
        {90, 105,  98,  5.0, 3.5, 6.6, 43631 },      // C90/105
        { 100, 115, 108,  5.2, 3.7, 6.8, 44921 }       // C100/115
      };

    /// <summary>
    /// Translates a displayed name with a slash into the slash-free key that GetConcreteclassByName
    /// accepts, e.g. "C25/30" to "C2530". It holds nine entries, C12/15 to C50/60, and it is public
    /// and mutable, so any caller can add or change pairs.
    /// </summary>
    public static System.Collections.Generic.Dictionary<string, string> ConcreteClassDictionary = new System.Collections.Generic.Dictionary<string, string>()
    {
      { "C12/15", "C1215" },
      { "C16/20", "C1620" },
      { "C20/25", "C2025" },
      { "C25/30", "C2530" },
      { "C30/37", "C3037" },
      { "C35/45", "C3545" },
      { "C40/50", "C4050" },
      { "C45/55", "C4555" },
      { "C50/60", "C5060" },
    };

    /// <summary>
    /// Matches the slash-free ShortName form only. "C25/30", a lower-case name or null all fall to
    /// the default and yield null, so callers must check the result before using it.
    /// </summary>
    public static Betonklasse GetConcreteclassByName(string name)
    {
      switch (name)
      {
        case "C1215":
          return Betonfestigkeiten.C1215;
        case "C1620":
          return Betonfestigkeiten.C1620;
        case "C2025":
          return Betonfestigkeiten.C2025;
        case "C2530":
          return Betonfestigkeiten.C2530;
        case "C3037":
          return Betonfestigkeiten.C3037;
        case "C3545":
          return Betonfestigkeiten.C3545;
        case "C4050":
          return Betonfestigkeiten.C4050;
        case "C4555":
          return Betonfestigkeiten.C4555;
        case "C5060":
          return Betonfestigkeiten.C5060;
        case "C5557":
          return Betonfestigkeiten.C5557;
        case "C6075":
          return Betonfestigkeiten.C6075;
        case "C7085":
          return Betonfestigkeiten.C7085;
        case "C8095":
          return Betonfestigkeiten.C8095;
        case "C90105":
          return Betonfestigkeiten.C90105;
        case "C100115":
          return Betonfestigkeiten.C100115;
        default:
          return null;
      }
    }

  }
}
