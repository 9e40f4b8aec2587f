using System.Globalization;
using System.Windows;
using System.Xml.Linq;
using DataModel;
using DocWriter;
using Util;
using Xunit;

namespace Tests
{
    public class DocWriterTests
    {
        public DocWriterTests()
        {
            Globals.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void ReportOptionsReadBackAndMissingOnesKeepTheirDefaults()
        {
            OblatoDocument doc = OblatoDocument.Current;
            doc.Reset();
            doc.PagenumberPrefix = "A-";
            doc.StartpageNumber = 5;
            doc.PrintToc = false;
            doc.PrintAllTriangleElements = true;
            doc.PrintReactions = false;
            XElement xml = doc.SerializeToXML();
            doc.Reset();
            doc.DeserializeFromXML(xml);
            Assert.Equal(new object[] { "A-", 5, false, true, false, true }, new object[] { doc.PagenumberPrefix, doc.StartpageNumber, doc.PrintToc, doc.PrintAllTriangleElements, doc.PrintReactions, doc.PrintGeometry });

            doc.DeserializeFromXML(new XElement("PrintDocument", new XElement("PrintLoads", false)));
            Assert.Equal(new object[] { "", 1, true, false, false }, new object[] { doc.PagenumberPrefix, doc.StartpageNumber, doc.PrintToc, doc.PrintAllTriangleElements, doc.PrintLoads });
        }

        [Fact]
        public void ReportImageReadsBackItsCombinationAndSettings()
        {
            LastfallKombination.ResetID();
            var lfk = new LastfallKombination { Name = "GZT" };
            var image = new DocImage
            {
                ImageType = DocImageType.ResultImage, SelectedLastfallLFK = lfk, DisplayUnit = LFKResultDisplayUnit.As_z,
                ResultVisualizationType = ResultVisualizationType.ColorsAndNumbers, IsFilterEnabled = true, MinFilterValue = 1.5, MaxFilterValue = 12.345,
                UserDefinedImageRegion = new Rect(-1, 2, 3.5, 4)
            };
            XElement xml = image.SerializeToXML();
            Assert.Equal("2" + lfk.ID, xml.Element("SelectedLastfallLfk").Value);

            var back = new DocImage();
            back.DeserializeFromXML(xml);
            Assert.Same(lfk, back.SelectedLastfallLFK);
            Assert.Equal(new object[] { DocImageType.ResultImage, LFKResultDisplayUnit.As_z, ResultVisualizationType.ColorsAndNumbers, true, 1.5, 12.345, new Rect(-1, 2, 3.5, 4) },
                new object[] { back.ImageType, back.DisplayUnit, back.ResultVisualizationType, back.IsFilterEnabled, back.MinFilterValue, back.MaxFilterValue, back.UserDefinedImageRegion });
            Assert.Equal("Lastkombination: GZT; Variable: " + LFKResultDisplayUnit.As_z + "; Werte gefiltert von 1.5 bis 12.35", back.ImageDescriptionString);

            // Older files name the visualization "VisualizationType".
            xml.Element("ResultVisualizationType").Name = "VisualizationType";
            back = new DocImage();
            back.DeserializeFromXML(xml);
            Assert.Equal(ResultVisualizationType.ColorsAndNumbers, back.ResultVisualizationType);
        }

        [Fact]
        public void ReportImageOfALoadCaseFindsItAgainByID()
        {
            Lastfall.ResetID();
            new Lastfall();
            var lf = new Lastfall { Name = "Wind" };
            var image = new DocImage { ImageType = DocImageType.OverviewOfLoads, SelectedLastfallLFK = lf };
            var back = new DocImage();
            back.DeserializeFromXML(image.SerializeToXML());
            Assert.Same(lf, back.SelectedLastfallLFK);
            Assert.Equal("Übersicht der Lasten; Lastfall: Wind", back.ImageDescriptionString);
        }
    }
}
