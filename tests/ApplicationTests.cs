/*
 * Exercises two pieces of application-wide static state: the selection list that
 * SelectionHandler's click handlers keep, and the project held by DataManager.Instance, which
 * ProjectFile writes to XML and reads back. The constructor runs before each test because
 * SelectedObjects and Globals.CurrentCulture outlive a single test. The round-trip test fills the
 * shared DataInput, serializes it, empties the project and loads the XML again. Its assertions
 * then read everything back through the same input reference taken before saving.
 */
using System.Globalization;
using System.Linq;
using CentralDataManager;
using DataModel;
using Oblato;
using Util;
using Xunit;
using static Oblato.SelectionHandler.SelectionHandler;

namespace Tests
{
    public class ApplicationTests
    {
        /// <summary>
        /// SelectedObjects is static, so it is cleared here; otherwise objects selected by an
        /// earlier test would still be listed and break the exact sequence comparisons.
        /// </summary>
        public ApplicationTests()
        {
            Globals.CurrentCulture = CultureInfo.InvariantCulture;
            SelectedObjects.Clear();
        }

        [Fact]
        public void PlainClickReplacesTheSelectionAndCtrlClickToggles()
        {
            NodeModel node = new NodeModel(), other = new NodeModel();
            var edge = new EdgeModel();
            // The second argument is the Ctrl flag: false replaces the selection, and true toggles
            // the object in or out while the others stay in click order.
            NodeClicked(node, false);
            EdgeClicked(edge, true);
            NodeClicked(other, true);
            Assert.Equal(new object[] { node, edge, other }, SelectedObjects);
            // Ctrl-clicking the edge that is already selected removes only it and keeps node and
            // other in their order.
            EdgeClicked(edge, true);
            Assert.Equal(new object[] { node, other }, SelectedObjects);
            // A plain click on an object that is already selected still drops every other object.
            NodeClicked(other, false);
            Assert.Equal(new object[] { other }, SelectedObjects);
        }

        // Saved under a culture with a decimal comma, read under one with a decimal point.
        [Fact]
        public void ProjectValuesLoadCasesAndCombinationsReadBackFromTheProjectFile()
        {
            // Both culture settings change together here and again before loading, so saving runs
            // wholly under de-DE and loading wholly under the invariant culture.
            CultureInfo.CurrentCulture = Globals.CurrentCulture = new CultureInfo("de-DE");
            ProjectFile.Reset();
            DataInput input = DataManager.Instance.Input;
            input.ProjectName = "Wand";
            input.Positionsbezeichnung = "Pos 7";
            input.CurrentNorm = NormHandler.Instance.GetNorm(NormType.NAOE, true);
            input.IsAussergewoehnlicheBelastung = true;
            input.VerwendeMindestbewehrung = true;
            input.SigmaRdMaxFaktor = 0.6;
            input.AsMinXFaktor = 0.3;
            input.TriangleMaxEdgeLength = 0.25;
            // This Lastfall is never added to the project, but creating it moves Schnee off the
            // first ID; the checks below expect Schnee to come back as ID 2 and the next new
            // Lastfall to get 3.
            var deleted = new Lastfall();
            var schnee = new Lastfall { Name = "Schnee", LastfallArt = LastfallArten.Schneelast };
            input.Lastfälle.Add(schnee);
            var lfk = new LastfallKombination { Name = "GZT" };
            lfk.LastfälleMitFaktor.Add(new LastfallMitFaktor { CurrentLastfall = schnee, Sicherheitsfaktor = 1.5 });
            input.LastfallKombinationen.Add(lfk);
            schnee.BodyLoads.Add(new Flächenlast { Dx = 1.5 });
            input.EdgeSprings.Add(new SpringModel { StiffnessFx = 250.5 });
            var beam = new BeamModel { BeamWidth = 25, BeamHeight = 60, A = 0.15 };
            // The name is set after the dimensions; the check below expects this stored name back
            // rather than one built from type and dimensions.
            beam.Name = "Unterzug";
            input.Beams.Add(beam);

            var file = ProjectFile.ToXML();
            CultureInfo.CurrentCulture = Globals.CurrentCulture = CultureInfo.InvariantCulture;
            // New() empties the project before FromXML, so every value asserted below must come
            // from the file rather than from objects still in memory.
            ProjectFile.New();
            ProjectFile.FromXML(file);

            Assert.Equal(new object[] { "Wand", "Pos 7", NormType.NAOE, true, true, 0.6, 0.3, 0.25 },
                new object[] { input.ProjectName, input.Positionsbezeichnung, input.CurrentNorm.Type, input.CurrentNorm.IsAussergewoehnlicheBelastung,
                    input.VerwendeMindestbewehrung, input.SigmaRdMaxFaktor, input.AsMinXFaktor, input.TriangleMaxEdgeLength });
            Lastfall loaded = Assert.Single(input.Lastfälle);
            Assert.Equal(new object[] { 2, "Schnee", LastfallArten.Schneelast }, new object[] { loaded.ID, loaded.Name, loaded.LastfallArt });
            // The lookup must return the loaded instance, so loading registers each case under its
            // saved ID.
            Assert.Same(loaded, Lastfall.GetLastfallWithID(2));
            LastfallMitFaktor entry = Assert.Single(Assert.Single(input.LastfallKombinationen).LastfälleMitFaktor);
            // The combination's entry points at that same loaded case, not at the Schnee object
            // built before saving.
            Assert.Same(loaded, entry.CurrentLastfall);
            Assert.Equal(1.5, entry.Sicherheitsfaktor);
            // The ID counter continues after the highest loaded ID, 2, so the next new case gets
            // 3.
            Assert.Equal(3, new Lastfall().ID);
            Assert.Equal(1.5, Assert.Single(loaded.BodyLoads).Dx);
            Assert.Equal(250.5, Assert.Single(input.EdgeSprings).StiffnessFx);
            BeamModel beamBack = Assert.Single(input.Beams);
            Assert.Equal(new object[] { "Unterzug", 0.15, 60.0 }, new object[] { beamBack.Name, beamBack.A, beamBack.BeamHeight });
        }
    }
}
