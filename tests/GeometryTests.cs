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
    }
}
