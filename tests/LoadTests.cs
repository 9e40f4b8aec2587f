using System.Globalization;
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
            var triangles = FEParserTests.Rectangle(2, 1, 0.05).CurrentTriangles.Values;
            DataManager.Instance.Input.UserSurfaces.Add(new SurfaceModel { IsMasterSurface = true });
            NodeModel a = At(0, 0), b = At(1, 0), c = At(1, 1), d = At(0, 1);
            var left = new SurfaceModel();
            foreach (var ends in new[] { new[] { a, b }, new[] { b, c }, new[] { c, d }, new[] { d, a } })
                left.SurfaceEdges.Add(new EdgeModel { StartNode = ends[0], EndNode = ends[1] });
            var lastfall = new Lastfall();
            lastfall.BodyLoads.Add(new Flächenlast { Dx = 5, SurfaceID = left.ID });

            new FEStratifier().StratifyLoads(lastfall);
            Assert.All(triangles, t => Assert.Equal(t.Centroid.X < 1 ? 5 : 0, t.LastDx));
        }
    }
}
