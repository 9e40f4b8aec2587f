using System.Linq;
using System.Threading.Tasks;
using CentralDataManager;
using DataModel;
using Xunit;
using static Tests.CentralDataManagerTests;

namespace Tests
{
    public class GeometryTests
    {
        public GeometryTests()
        {
            NodeModel.ResetID();
            DataManager.Instance.ResetAll();
        }

        // Two nodes within the threshold joined by an edge are not merged, and cleaning goes on
        // with the rest: the duplicate elsewhere is merged.
        [Fact]
        public void CleaningReturnsAndKeepsAShortEdge()
        {
            DataInput input = DataManager.Instance.Input;
            NodeModel a = At(0, 0), b = At(0.02, 0);
            foreach (NodeModel node in new[] { a, b, At(5, 5), At(5, 5) })
                input.UserNodes.Add(node);
            var edge = new EdgeModel { StartNode = a, EndNode = b };
            input.UserEdges.Add(edge);

            Task cleaning = Task.Run(() => new ModelCleaner().CleanInputModel(true, true, true, true));

            Assert.True(cleaning.Wait(5000), "cleaning did not return");
            Assert.Equal(3, input.UserNodes.Count);
            Assert.Equal(new[] { edge }, input.UserEdges);
            Assert.Same(b, edge.EndNode);
        }

        // A node 1 m beside the middle of a 1000 m edge is not on it, so the edge stays whole.
        [Fact]
        public void ANodeBesideALongEdgeDoesNotSplitIt()
        {
            DataInput input = DataManager.Instance.Input;
            NodeModel a = At(0, 0), b = At(1000, 0), c = At(500, 1);
            foreach (NodeModel node in new[] { a, b, c })
                input.UserNodes.Add(node);
            var edge = new EdgeModel { StartNode = a, EndNode = b };
            input.UserEdges.Add(edge);

            new ModelCleaner().CleanInputModel(false, false, true, false);

            Assert.Equal(new[] { edge }, input.UserEdges);
            Assert.Same(b, edge.EndNode);
        }

        // A second edge c-b over the surface's edge b-c, with a line load in two load cases, is
        // kept in b-c's place, so the surface's edges stay in connected order.
        [Fact]
        public void MergingADoubleEdgeKeepsTheSurfaceEdgesInOrder()
        {
            DataInput input = DataManager.Instance.Input;
            NodeModel a = At(0, 0), b = At(4, 0), c = At(4, 3), d = At(0, 3);
            var surface = new SurfaceModel();
            input.UserSurfaces.Add(surface);
            foreach (var ends in new[] { new[] { a, b }, new[] { b, c }, new[] { c, d }, new[] { d, a }, new[] { c, b } })
                input.UserEdges.Add(new EdgeModel { StartNode = ends[0], EndNode = ends[1] });
            EdgeModel ab = input.UserEdges[0], cd = input.UserEdges[2], da = input.UserEdges[3], cb = input.UserEdges[4];
            foreach (EdgeModel edge in input.UserEdges.Take(4))
                surface.SurfaceEdges.Add(edge);
            foreach (Lastfall lastfall in new[] { new Lastfall(), new Lastfall() })
            {
                lastfall.EdgeLoads.Add(new Linienlast { Edge = cb, Dz = 1 });
                input.Lastfälle.Add(lastfall);
            }

            new ModelCleaner().CleanInputModel(false, true, false, false);

            Assert.Equal(new[] { ab, cb, cd, da }, surface.SurfaceEdges);
        }
    }
}
