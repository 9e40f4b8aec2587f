/*
 * Checks that report settings and report images survive a save to XML and a read back, and that a
 * full report can be built for a calculated wall. Each test first puts the shared state into a
 * known condition: the culture, the ID counters or the current document. The last test runs the
 * report steps one by one. It renders the result to PDF and then reads the support reaction tables
 * back out of the MigraDoc document.
 */
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Xml.Linq;
using DataModel;
using DocWriter;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using SixLabors.ImageSharp.PixelFormats;
using Util;
using Xunit;

namespace Tests
{
    public class DocWriterTests
    {
        public DocWriterTests()
        {
            // xUnit builds a new instance for every test, so each test starts with the invariant
            // culture. Numbers in descriptions therefore use a dot, as in "12.35".
            Globals.CurrentCulture = CultureInfo.InvariantCulture;
        }

        [Fact]
        public void ReportOptionsReadBackAndMissingOnesKeepTheirDefaults()
        {
            // OblatoDocument.Current is shared by all tests, so it is reset before any option is
            // set.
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
            // PrintGeometry is never set here, so the expected true is its default, kept through
            // the reset and the round trip.
            Assert.Equal(new object[] { "A-", 5, false, true, false, true }, new object[] { doc.PagenumberPrefix, doc.StartpageNumber, doc.PrintToc, doc.PrintAllTriangleElements, doc.PrintReactions, doc.PrintGeometry });

            // No Reset happens before this call, yet the expected values are "", 1, true, false
            // and not "A-", 5, false, true. Options missing from the XML therefore go back to
            // their defaults instead of keeping the values read before.
            doc.DeserializeFromXML(new XElement("PrintDocument", new XElement("PrintLoads", false)));
            Assert.Equal(new object[] { "", 1, true, false, false }, new object[] { doc.PagenumberPrefix, doc.StartpageNumber, doc.PrintToc, doc.PrintAllTriangleElements, doc.PrintLoads });
        }

        [Fact]
        public void ReportImageReadsBackItsCombinationAndSettings()
        {
            // IDs restart so the combination gets a known ID, which the read back uses to find it.
            LastfallKombination.ResetID();
            var lfk = new LastfallKombination { Name = "GZT" };
            var image = new DocImage
            {
                ImageType = DocImageType.ResultImage, SelectedLastfallLFK = lfk, DisplayUnit = LFKResultDisplayUnit.As_z,
                ResultVisualizationType = ResultVisualizationType.ColorsAndNumbers, IsFilterEnabled = true, MinFilterValue = 1.5, MaxFilterValue = 12.345,
                UserDefinedImageRegion = new Rect(-1, 2, 3.5, 4)
            };
            XElement xml = image.SerializeToXML();
            // The combination is saved as a reference, the digit 2 followed by its ID, and not as
            // a copy of its data.
            Assert.Equal("2" + lfk.ID, xml.Element("SelectedLastfallLfk").Value);

            var back = new DocImage();
            back.DeserializeFromXML(xml);
            // Same, not just Equal: reading back resolves the reference to the existing
            // combination object.
            Assert.Same(lfk, back.SelectedLastfallLFK);
            Assert.Equal(new object[] { DocImageType.ResultImage, LFKResultDisplayUnit.As_z, ResultVisualizationType.ColorsAndNumbers, true, 1.5, 12.345, new Rect(-1, 2, 3.5, 4) },
                new object[] { back.ImageType, back.DisplayUnit, back.ResultVisualizationType, back.IsFilterEnabled, back.MinFilterValue, back.MaxFilterValue, back.UserDefinedImageRegion });
            // The expected text shows the maximum 12.345 as 12.35 and the minimum 1.5 as 1.5.
            Assert.Equal("Lastkombination: GZT; Variable: " + LFKResultDisplayUnit.As_z + "; Werte gefiltert von 1.5 bis 12.35", back.ImageDescriptionString);

            // Older files name the visualization "VisualizationType".
            xml.Element("ResultVisualizationType").Name = "VisualizationType";
            // A fresh image makes sure the value can only come from the renamed element.
            back = new DocImage();
            back.DeserializeFromXML(xml);
            Assert.Equal(ResultVisualizationType.ColorsAndNumbers, back.ResultVisualizationType);
        }

        [Fact]
        public void ReportImageOfALoadCaseFindsItAgainByID()
        {
            // An unnamed load case is made first, so "Wind" does not have the first ID after the
            // reset, and finding it shows the lookup uses its own ID.
            Lastfall.ResetID();
            new Lastfall();
            var lf = new Lastfall { Name = "Wind" };
            var image = new DocImage { ImageType = DocImageType.OverviewOfLoads, SelectedLastfallLFK = lf };
            var back = new DocImage();
            back.DeserializeFromXML(image.SerializeToXML());
            Assert.Same(lf, back.SelectedLastfallLFK);
            // For a load overview the description names the load case by its Name.
            Assert.Equal("Übersicht der Lasten; Lastfall: Wind", back.ImageDescriptionString);

            // An overview without a load case is saved and read back without one.
            image.SelectedLastfallLFK = null;
            back = new DocImage();
            back.DeserializeFromXML(image.SerializeToXML());
            Assert.Null(back.SelectedLastfallLFK);
        }

        // OblatoDocWriter.CreateDocument(string, bool) mentions MessageBox, so its steps run here:
        // the document with styles, header and footer, the intro, the three printers, the rendering.
        [Fact]
        public void ReportOfACalculatedWallHasPagesAndItsSupportReactions()
        {
            // The table text is expected in invariant form, such as "4.00" and "-12.50".
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            CalculationTests.Wall();
            CalculationTests.Calculate(0.5);
            OblatoDocument.Current.Reset();
            // The image source is static and needed by PdfSharpCore when rendering images, so it
            // is set only if no earlier test did.
            if (ImageSource.ImageSourceImpl == null)
                ImageSource.ImageSourceImpl = new PdfSharpCore.Utils.ImageSharpImageSource<Rgba32>();
            var writer = new OblatoDocWriter();
            // CreateDocument is private, so it is called through reflection with the arguments 1,
            // "" and true; WriteIntro then adds to the document it returns.
            var document = (Document)typeof(OblatoDocWriter).GetMethod("CreateDocument", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(writer, new object[] { 1, "", true });
            typeof(OblatoDocWriter).GetMethod("WriteIntro", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(writer, new object[] { document });
            // The three printers append their sections to the same document in input, loads and
            // results order.
            new InputPrinter().PrintInput(document, false, false);
            new LoadPrinter(false).PrintLoads(document);
            new ResultPrinter().PrintResults(document, true, false, false, false);

            // MigraDoc's renderer takes a unicode flag; a page count above zero shows the whole
            // document laid out.
            var renderer = new PdfDocumentRenderer(true) { Document = document };
            renderer.RenderDocument();
            Assert.True(renderer.PdfDocument.PageCount > 0);

            // Line 1 (4 m) carries the dead weight of 50 kN, and 1.35 times that in the combination;
            // the tables come per load case and combination, x before z.
            var rows = document.Sections.Cast<Section>().SelectMany(section => section.Elements.OfType<Table>())
                .Where(table => Text(table.Rows[0].Cells[0]) == "Linie Nummer").Select(table => table.Rows[1]).ToList();
            // Two tables for the load case and two for the combination, each with x and then z,
            // give 4 first data rows. rows[1] is the load case in z and rows[3] is the combination
            // in z.
            Assert.Equal(4, rows.Count);
            // 50 kN over 4 m gives 12.5 kN/m, shown in column 4 as -12.50.
            Assert.Equal(new[] { "1", "4.00", "-12.50" }, new[] { Text(rows[1].Cells[0]), Text(rows[1].Cells[1]), Text(rows[1].Cells[4]) });
            // -1.35 × 12.5 = -16.875, compared to one decimal place.
            Assert.Equal(-1.35 * 12.5, double.Parse(Text(rows[3].Cells[4]), CultureInfo.InvariantCulture), 1);
        }

        // MigraDoc keeps the blanks of a text as elements of their own.
        static string Text(Cell cell) => string.Concat(((Paragraph)cell.Elements[0]).Elements.Cast<DocumentObject>().Select(e => (e as Text)?.Content ?? " "));
    }
}
