/*
 * Checks that each data model class survives a trip through its own XML form. Each test serializes
 * an object, usually resets that class's static ID counter, deserializes into a fresh instance and
 * then checks the field values. It also checks that the lookup by ID returns the loaded instance
 * and what ID the next new object gets. The constructor sets the invariant culture and resets all
 * five ID counters before every test, since xUnit builds a new instance of this class for each
 * test and each theory row.
 */
using System.Globalization;
using System.Linq;
using System.Xml.Linq;
using DataModel;
using Util;
using Xunit;

namespace Tests
{
    public class DataModelTests
    {
        public DataModelTests()
        {
            Globals.CurrentCulture = CultureInfo.InvariantCulture;
            Lastfall.ResetID();
            LastfallKombination.ResetID();
            BeamModel.ResetID();
            SpringModel.ResetID();
            NodeModel.ResetID();
        }

        [Fact]
        public void LastfallRoundTripKeepsValuesIdAndLoads()
        {
            var node = new NodeModel();
            var lf = new Lastfall { Name = "Eigenlast", LastfallArt = LastfallArten.Eigengewicht, IstMasterlastfall = true };
            lf.HatEigenlast = true;
            // The ID is set by hand so the assertions can tell the saved ID from one the reset
            // counter would hand out.
            lf.ID = 7;
            lf.PointLoads.Add(new Punktlast { Node = node, Dx = 1.5, Dz = -2.25 });
            XElement xml = lf.SerializeToXML();

            Lastfall.ResetID();
            var back = new Lastfall();
            back.DeserializeFromXML(xml);
            // back got ID 1 from the reset counter on construction; loading replaces it with 7,
            // and the lookup for 1 then finds nothing.
            Assert.Equal(7, back.ID);
            Assert.Same(back, Lastfall.GetLastfallWithID(7));
            Assert.Null(Lastfall.GetLastfallWithID(1));
            // The counter continues after the highest loaded ID, so the next case gets 8.
            Assert.Equal(8, new Lastfall().ID);
            Assert.Equal("Eigenlast", back.Name);
            Assert.Equal(LastfallArten.Eigengewicht, back.LastfallArt);
            Assert.True(back.HatEigenlast);
            Assert.True(back.IstMasterlastfall);
            Punktlast pl = Assert.Single(back.PointLoads);
            // The point load comes back referring to its node by ID rather than holding the node
            // object.
            Assert.Equal(node.ID, pl.NodeID);
            Assert.Equal(1.5, pl.Dx);
            Assert.Equal(-2.25, pl.Dz);
        }

        // Self load survives only for the Eigengewicht type (Typ is read before HatEigenlast).
        [Theory]
        [InlineData("Ständige_Last", LastfallArten.Eigengewicht)]
        [InlineData("Schnee_Eislast", LastfallArten.Schneelast)]
        [InlineData("Temperaturlast", LastfallArten.Temperatureinwirkung)]
        [InlineData("Wind", LastfallArten.Sonstige)]
        [InlineData("Schneelast", LastfallArten.Schneelast)]
        public void LegacyAndUnknownTypeNamesAreMapped(string typ, LastfallArten expected)
        {
            var lf = new Lastfall();
            lf.DeserializeFromXML(new XElement("Lastfall", new XElement("ID", 3), new XElement("Name", "L"),
                new XElement("Typ", typ), new XElement("HatEigenlast", "True")));
            Assert.Equal(expected, lf.LastfallArt);
            // Only the Ständige_Last row keeps the self load, since it is the only row mapped to
            // Eigengewicht.
            Assert.Equal(expected == LastfallArten.Eigengewicht, lf.HatEigenlast);
        }

        [Fact]
        public void KombinationRoundTripKeepsFactorsAndPrunesUnknownCases()
        {
            var g = new Lastfall { Name = "G", LastfallArt = LastfallArten.Eigengewicht };
            var s = new Lastfall { Name = "S", LastfallArt = LastfallArten.Schneelast };
            var lfk = new LastfallKombination { Name = "GZT" };
            lfk.LastfälleMitFaktor.Add(new LastfallMitFaktor { CurrentLastfall = g });
            var ms = new LastfallMitFaktor { CurrentLastfall = s };
            ms.Sicherheitsfaktor = 1.2;
            lfk.LastfälleMitFaktor.Add(ms);
            XElement xml = lfk.SerializeToXML();

            var back = new LastfallKombination();
            back.DeserializeFromXML(xml);
            Assert.Equal("GZT", back.Name);
            Assert.Equal(new[] { g, s }, back.LastfälleMitFaktor.Select(m => m.CurrentLastfall));
            // g's factor was never set, yet 1.35 comes back; s keeps the 1.2 set on it.
            Assert.Equal(new[] { 1.35, 1.2 }, back.LastfälleMitFaktor.Select(m => m.Sicherheitsfaktor));

            // Older files have no name; entries whose load case is missing are dropped.
            xml.Element("Name").Remove();
            // No load case with ID 99 exists in this test, so this added entry is the one expected
            // to be dropped.
            xml.Element("Lastfälle").Add(new XElement("LastfallMitFaktor", new XElement("LastfallID", 99), new XElement("Faktor", "1.0")));
            var old = new LastfallKombination();
            old.DeserializeFromXML(xml);
            Assert.Equal("Lastfallkombination 1", old.Name);
            // The two entries whose cases exist remain; the added one is gone.
            Assert.Equal(2, old.LastfälleMitFaktor.Count);
        }

        [Fact]
        public void LoadedKombinationIsFoundUnderItsSavedId()
        {
            var lfk = new LastfallKombination { Name = "K", ID = 3 };
            XElement xml = lfk.SerializeToXML();
            LastfallKombination.ResetID();
            var back = new LastfallKombination();
            back.DeserializeFromXML(xml);
            Assert.Same(back, LastfallKombination.GetLfkWithId(3));
            // Only inequality is checked here, unlike the exact next-ID checks for Lastfall and
            // BeamModel.
            Assert.NotEqual(3, new LastfallKombination().ID);
        }

        [Theory]
        [InlineData(BeamType.Normalbalken, BeamInputMode.ManualInput, 30, 50, "B-b30-h50")]
        [InlineData(BeamType.DurchlaufträgerÜberZwischenstützen, BeamInputMode.ManualInput, 30, 50, "Üz-b30-h50-bp100-hp20")]
        [InlineData(BeamType.DurchlaufträgerUberZ, BeamInputMode.CrossSectionValueInput, 30, 50, "Uz-1")]
        public void BeamNameFollowsTypeModeAndDimensions(BeamType type, BeamInputMode mode, double b, double h, string name)
        {
            var beam = new BeamModel { BeamInputMode = mode, BeamType = type, BeamWidth = b, BeamHeight = h, PlateWidth = 100, PlateHeight = 20 };
            Assert.Equal(name, beam.Name);
        }

        [Fact]
        public void BeamRoundTripRestoresValuesClassAndId()
        {
            var beam = new BeamModel { BeamType = BeamType.Normalbalken, BeamWidth = 25, BeamHeight = 60, A = 0.15, Iy = 0.0045,
                BeamConcreteClass = Betonfestigkeiten.C3037, BewehrungsabstandOben = 4, ID = 5 };
            XElement xml = beam.SerializeToXML();

            BeamModel.ResetID();
            var back = new BeamModel();
            back.DeserializeFromXML(xml);
            Assert.Same(back, BeamModel.GetBeamWithID(5));
            Assert.Null(BeamModel.GetBeamWithID(1));
            // The counter continues after the loaded ID 5.
            Assert.Equal(6, new BeamModel().ID);
            Assert.Equal("B-b25-h60", back.Name);
            // The concrete class comes back as the same shared instance, not a copy.
            Assert.Same(Betonfestigkeiten.C3037, back.BeamConcreteClass);
            Assert.Equal(new[] { 0.15, 0.0045, 25, 60, 4 },
                new[] { back.A, back.Iy, back.BeamWidth, back.BeamHeight, back.BewehrungsabstandOben });
            // Loading the same XML, and so the already registered ID 5, into a second beam throws;
            // Assert.Throws requires the exact type System.Exception, not a subclass.
            Assert.Throws<System.Exception>(() => new BeamModel().DeserializeFromXML(xml));
        }

        [Fact]
        public void SpringRoundTripKeepsStoredNameAndId()
        {
            var spring = new SpringModel { StiffnessFx = 250.5, StiffnessFz = 0 };
            spring.Name = "Wandfeder";
            spring.ID = 4;
            XElement xml = spring.SerializeToXML();

            SpringModel.ResetID();
            var back = new SpringModel();
            back.DeserializeFromXML(xml);
            Assert.Same(back, SpringModel.GetSpringWithID(4));
            // The name set by hand comes back as stored.
            Assert.Equal("Wandfeder", back.Name);
            Assert.Equal(250.5, back.StiffnessFx);
            // A stiffness of 0 is kept as well.
            Assert.Equal(0, back.StiffnessFz);
        }

        [Fact]
        public void BetonDatenRoundTrip()
        {
            var d = new BetonDaten();
            d.Thickness = 25; d.d_x_u = 3; d.d_y_o = 4.5; d.ConcreteClass = "C3545";
            var back = new BetonDaten();
            back.DeserializeFromXML(d.SerializeToXML());
            // Thickness is given in centimetres and read back in metres, 25 to 0.25.
            Assert.Equal(0.25, back.ThicknessInM);
            Assert.Equal(new[] { 3, 4.5 }, new[] { back.d_x_u, back.d_y_o });
            Assert.Equal("C3545", back.ConcreteClass);
        }
    }
}
