/*
 * Checks the shared helpers: norm values for each type and load state, concrete class lookup, load
 * factors, the mapping of result units and point-in-triangle. Norms, registries and DataManager
 * are single shared instances, so the assembly attribute runs all tests one after another. The
 * norm tests always ask for the opposite load state first. This shows a later request does not
 * change a norm handed out before.
 */
using System;
using Util;
using Xunit;

// Norm instances, the ID registries and DataManager are process-wide singletons: run serially.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    public class UtilTests
    {
        // Norm values per type and load state; SIA falls back to the standard (EU) set.
        [Theory]
        [InlineData(NormType.SIA, false, NormType.EU, 1.5, 1.15, 1.0, 0.7155)]
        [InlineData(NormType.NAD, true, NormType.NAD, 1.3, 1.0, 0.85, 0.7040)]
        [InlineData(NormType.NAOE, false, NormType.NAOE, 1.5, 1.15, 1.0, 0.7590)]
        [InlineData(NormType.NAOE, true, NormType.NAOE, 1.3, 1.0, 1.0, 0.6600)]
        public void GetNormGivesValuesOfTypeAndLoadState(NormType type, bool accidental, NormType expType,
            double gammaC, double gammaS, double alphaCc, double aswMinC2025)
        {
            // Asking for the other load state first shows that the second call still gives the
            // requested state.
            Norm n = NormHandler.Instance.GetNorm(type, !accidental);
            n = NormHandler.Instance.GetNorm(type, accidental);
            Assert.Equal(expType, n.Type);
            Assert.Equal(accidental, n.IsAussergewoehnlicheBelastung);
            Assert.Equal(gammaC, n.Gamma_c);
            Assert.Equal(gammaS, n.Gamma_s);
            Assert.Equal(alphaCc, n.Alpha_cc);
            Assert.Equal(aswMinC2025, n.AswMinTable[Betonfestigkeiten.C2025]);
            // The type is asked for again under normal loading, so later tests do not start from
            // an accidental norm.
            NormHandler.Instance.GetNorm(type, false);
        }

        // A later call for the same type under normal loading leaves an accidental norm as it is.
        [Fact]
        public void EachNormKeepsTheLoadStateItWasGivenFor()
        {
            Norm accidental = NormHandler.Instance.GetNorm(NormType.NAD, true);
            Norm normal = NormHandler.Instance.GetNorm(NormType.NAD, false);
            // The accidental NAD norm still has 1.3 and 1.0 after the normal request, so the two
            // are separate objects.
            Assert.Equal(new object[] { true, 1.3, 1.0 }, new object[] { accidental.IsAussergewoehnlicheBelastung, accidental.Gamma_c, accidental.Gamma_s });
            Assert.Equal(1.5, normal.Gamma_c);
        }

        [Theory]
        [InlineData("C3037", 30, 2.9, 32837)]
        public void ConcreteClassByShortName(string name, double fck, double fctm, double ecm)
        {
            Betonklasse k = Betonfestigkeiten.GetConcreteclassByName(name);
            Assert.Equal(fck, k.fck);
            Assert.Equal(fctm, k.fctm);
            Assert.Equal(ecm, k.Ecm);
            // Same: each lookup returns one shared class object, not a new one.
            Assert.Same(k, Betonfestigkeiten.GetConcreteclassByName(name));
        }

        [Theory]
        [InlineData("C30/37")]
        public void UnknownConcreteClassGivesNull(string name)
        {
            // Only short names such as "C3037" are found; the display form "C30/37" gives null.
            Assert.Null(Betonfestigkeiten.GetConcreteclassByName(name));
        }

        [Fact]
        public void ConcreteClassDictionaryMapsDisplayToShortName()
        {
            // Each key is the display name and each value is the short name used for lookup.
            foreach (var kv in Betonfestigkeiten.ConcreteClassDictionary)
                Assert.Equal(kv.Key, Betonfestigkeiten.GetConcreteclassByName(kv.Value).Name);
        }

        [Theory]
        [InlineData(LastfallArten.Eigengewicht, 1.35)]
        [InlineData(LastfallArten.Schneelast, 1.5)]
        public void LoadFactorPerLoadCaseType(LastfallArten art, double factor)
        {
            Assert.Equal(factor, LastfallFaktoren.FaktorFürLastfallArt(art));
        }

        [Fact]
        public void LfUnitMapsToLfkUnitOfSameNameElseThrows()
        {
            // Every LF unit maps to the LFK unit with the same enum name.
            foreach (LFResultDisplayUnit u in Enum.GetValues(typeof(LFResultDisplayUnit)))
                Assert.Equal((LFKResultDisplayUnit)Enum.Parse(typeof(LFKResultDisplayUnit), u.ToString()),
                    HelperMethods.GetLfkUnitForLfUnit(u));
            // 99 is no defined LF unit; Assert.Throws requires the exact type Exception.
            Assert.Throws<Exception>(() => HelperMethods.GetLfkUnitForLfUnit((LFResultDisplayUnit)99));
        }

        // The result viewer's point-in-triangle test works for both orientations.
        [Theory]
        [InlineData(1, 1, true)]
        [InlineData(3, 3, false)]
        [InlineData(-1, 1, false)]
        public void PointInTriangleForBothOrientations(double x, double y, bool inside)
        {
            var p = new System.Windows.Point(x, y);
            var a = new System.Windows.Point(0, 0);
            var b = new System.Windows.Point(4, 0);
            var c = new System.Windows.Point(0, 4);
            // Swapping b and c reverses the winding. (1, 1) is inside; (3, 3) has x + y = 6 > 4,
            // beyond the long side; (-1, 1) lies left of x = 0.
            Assert.Equal(inside, HelperMethods.IsPointInTriangle(p, a, b, c));
            Assert.Equal(inside, HelperMethods.IsPointInTriangle(p, a, c, b));
        }
    }
}
