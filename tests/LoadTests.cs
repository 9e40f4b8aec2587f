/*
 * Checks that loads reach the mesh where they belong. A line load's direction and a support
 * image's axis must survive XML. A surface load on a second surface must reach only the triangles
 * inside it. A line load on a sloping edge and a point load must add up to their totals on the
 * vertices. The constructor restarts every ID counter, so IDs in one test do not depend on earlier
 * tests.
 */
using System.Globalization;
using System.Linq;
using CentralDataManager;
using DataModel;
using DocWriter;
using FELibrary;
using Util;
using Xunit;
using static Tests.CentralDataManagerTests;

namespace Tests
{
    public class LoadTests
    {
        public LoadTests()
        {
            Globals.CurrentCulture = CultureInfo.InvariantCulture;
            NodeModel.ResetID();
            EdgeModel.ResetID();
            SurfaceModel.ResetID();
            // Restarting the counters keeps IDs such as SurfaceID the same in every run.
            Lastfall.ResetID();
        }

        [Fact]
        public void LineLoadDirectionAndSupportImageAxisReadBack()
        {
            var load = new Linienlast { Edge = new EdgeModel(), RichtungsbezugsTyp = Richtungsbezug.VERTIKAL };
            var loadBack = new Linienlast();
            loadBack.DeserializeFromXML(load.SerializeToXML());
            Assert.Equal(Richtungsbezug.VERTIKAL, loadBack.RichtungsbezugsTyp);

            var image = new DocImage { ImageType = DocImageType.SupportResults, SelectedLastfallLFK = new Lastfall(), Axis = AxisType.Z };
            var imageBack = new DocImage();
            imageBack.DeserializeFromXML(image.SerializeToXML());
            Assert.Equal(AxisType.Z, imageBack.Axis);
        }

        [Fact]
        public void SurfaceLoadTypedOnASecondSurfaceLoadsOnlyItsTriangles()
        {
            // The small 0.05 area limit gives enough triangles on both sides of x = 1.
            var triangles = FEParserTests.Rectangle(2, 1, 0.05).CurrentTriangles.Values;
            // The full rectangle is the master surface, and the left 1 m square is reached only
            // through the load's SurfaceID.
            DataManager.Instance.Input.UserSurfaces.Add(new SurfaceModel { IsMasterSurface = true });
            NodeModel a = At(0, 0), b = At(1, 0), c = At(1, 1), d = At(0, 1);
            var left = new SurfaceModel();
            foreach (var ends in new[] { new[] { a, b }, new[] { b, c }, new[] { c, d }, new[] { d, a } })
                left.SurfaceEdges.Add(new EdgeModel { StartNode = ends[0], EndNode = ends[1] });
            var lastfall = new Lastfall();
            lastfall.BodyLoads.Add(new Flächenlast { Dx = 5, SurfaceID = left.ID });

            new FEStratifier().StratifyLoads(lastfall);
            // Triangles whose centroid lies left of x = 1 take Dx 5, and the rest take nothing.
            Assert.All(triangles, t => Assert.Equal(t.Centroid.X < 1 ? 5 : 0, t.LastDx));
        }

        // A 4 m x 3 m triangle: its 5 m slope carries 1 kN/m in x and 2 kN/m in z per metre of its
        // length, its corner a point load.
        [Fact]
        public void LineLoadOnAnInclinedEdgeAndPointLoadLandOnTheirVertices()
        {
            // A new project replaces the shared input before nodes and edges are added.
            Oblato.ProjectFile.New();
            DataInput input = DataManager.Instance.Input;
            NodeModel a = At(0, 0), b = At(4, 0), c = At(0, 3);
            foreach (NodeModel node in new[] { a, b, c })
                input.UserNodes.Add(node);
            foreach (var ends in new[] { new[] { a, b }, new[] { b, c }, new[] { c, a } })
                input.UserEdges.Add(new EdgeModel { StartNode = ends[0], EndNode = ends[1] });
            EdgeModel slope = input.UserEdges[1];
            var lastfall = new Lastfall();
            lastfall.EdgeLoads.Add(new Linienlast { Edge = slope, Dx = 1, Dz = 2 });
            lastfall.PointLoads.Add(new Punktlast { Node = a, Dx = 1, Dz = 3 });
            input.Lastfälle.Add(lastfall);

            // Triangulate returns true when meshing succeeds; the load steps need the mesh and the
            // edge vertices it creates.
            Assert.True(Triangulator.Instance.Triangulate(0.5, 0.5));
            new FEStratifier().StratifyLoads(lastfall);

            Assert.True(slope.SegmentInnerVertices.Count > 0);
            var onSlope = slope.SegmentInnerVertices.Concat(new[] { b.TriVertex, c.TriVertex });
            // The slope's vertices, with both end corners, hold 5 m × 2 kN/m = 10 in z and 5 m × 1
            // kN/m = 5 in x.
            Assert.Equal(10, onSlope.Sum(v => v.LastDz), 9);
            Assert.Equal(5, onSlope.Sum(v => v.LastDx), 9);
            // Corner a is not on the slope, so it holds only the point load.
            Assert.Equal(new[] { 1.0, 3.0 }, new[] { a.TriVertex.LastDx, a.TriVertex.LastDz });
        }
    }
}
