/*
 * Builds the PDF report with MigraDocCore and lays it out and renders it with PdfSharpCore.
 * CreateDocument reads the print options from OblatoDocument.Current, resets the static
 * ImageCounter and TocHelper state, and creates a document whose first section (TOCSection)
 * carries the header, the footer and the optional contents heading. It then adds the intro and the
 * chosen input, load and result parts through their printers. FinalizeToc has to run after them,
 * because the contents entries are collected while those parts are written. Finally every laid-out
 * page is rendered into a PdfDocument, with a watermark under the content for Student and Demo
 * licenses, and the file is saved and optionally opened.
 */
using System;
using System.Linq;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.Rendering;
using PdfSharpCore.Pdf;
using PdfSharpCore.Drawing;
using DataModel;
using CentralDataManager;
using Util;
using MigraDocCore.DocumentObjectModel.Shapes;
using System.Reflection;
using System.IO;
using MigraDocCore.DocumentObjectModel.Fields;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using SixLabors.ImageSharp.PixelFormats;

namespace DocWriter
{
    public class OblatoDocWriter
    {
        /// <summary>
        /// Set by DefineHeaderFooter on each CreateDocument call and filled by FinalizeToc; it is
        /// always the first section of the document.
        /// </summary>
        private Section TOCSection;	// Sections save some space for later

        /// <summary>
        /// Used only to log a failed PDF save.
        /// </summary>
        static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Creates a new document.
        /// </summary>
        public void CreateDocument(string fileName, bool openFileAfterCreation)
        {
            // Get values from Document Settings
            int pageStartNumber = OblatoDocument.Current.StartpageNumber;
            // Printed before the page number in the header, e.g. prefix "A" and page 5 give "Seite
            // A 5".
            string pageNumberPrefix = OblatoDocument.Current.PagenumberPrefix;

            // This flag gates the input printer; printInputImage and printTriangles only take
            // effect when it is set.
            bool printGeometry = OblatoDocument.Current.PrintGeometry;
            bool printInputImage = OblatoDocument.Current.PrintInputImage;
            bool printTriangles = OblatoDocument.Current.PrintAllTriangleElements;

            // Partes
            bool printLoads = OblatoDocument.Current.PrintLoads;
            // Passed to the LoadPrinter constructor, so it only matters when printLoads is set.
            bool printLoadImages = OblatoDocument.Current.PrintLoadImages;

            // Parts
            bool printResults = OblatoDocument.Current.PrintResults;
            // These four flags are only read when printResults is set and results exist.
            bool printReactions = OblatoDocument.Current.PrintReactions;
            bool printEdgeGraphs = OblatoDocument.Current.PrintEdgegraphs;
            bool printBeamGraphs = OblatoDocument.Current.PrintBeamgraphs;
            bool printDetailedResults = OblatoDocument.Current.PrintDetailedResults;

            // Used both when the document is built (for the contents heading and an extra content
            // section) and after printing (to fill the entries).
            bool printTableOfContents = OblatoDocument.Current.PrintToc;

            // MigraDocCore reads images from memory through this source, which has to be set
            // before the first image is added.
            if (ImageSource.ImageSourceImpl == null)
                ImageSource.ImageSourceImpl = new PdfSharpCore.Utils.ImageSharpImageSource<Rgba32>();

            // The counter is static, so it would otherwise go on from the previous report; the
            // printers number figures from it.
            ImageCounter = 1;

            // Toc
            TocHelper.TocElements.Clear();
            // Clearing the entries and the heading counter keeps headings from an earlier run out
            // of this contents list and restarts the heading numbering.
            TocHelper.ResetHeadingCounter();

            // Must run first: it creates TOCSection, the styles and, when a contents list is
            // wanted, the section that the intro and all parts are written into.
            Document document = CreateDocument(pageStartNumber, pageNumberPrefix, printTableOfContents);

            // Writes into document.LastSection, which is TOCSection itself when no contents list
            // is printed.
            WriteIntro(document);

            if (printGeometry)
            {
                InputPrinter inputPrinter = new InputPrinter();
                // The input printer receives the triangle and input-image flags and decides itself
                // what to write.
                inputPrinter.PrintInput(document, printTriangles, printInputImage);
            }

            if (printLoads)
            {
                LoadPrinter loadPrinter = new LoadPrinter(printLoadImages);
                // Whether load images are printed was fixed in the constructor above.
                loadPrinter.PrintLoads(document);
            }

            // Result output is skipped without notice when no results have been calculated, even
            // if printResults is set.
            if (printResults && DataManager.Instance.IsResultAvailable)
            {
                ResultPrinter resultPrinter = new ResultPrinter();
                resultPrinter.PrintResults(document, printReactions, printEdgeGraphs, printBeamGraphs, printDetailedResults);
            }

            // The entries are complete only now, after every printer has added its headings.
            if (printTableOfContents)
            {
                // Finalize Table of contents
                FinalizeToc();
            }

            // The true argument asks for Unicode text encoding in the PDF.
            PdfDocumentRenderer pdfRenderer = new PdfDocumentRenderer(true);
            pdfRenderer.Document = document.Clone(); // ohne das zweite "Document" sind alle Bilder am Ende weg (offenbar Garbage Collection, wenn MemoryStrem am Ende des Scopes zerstört wird)
            pdfRenderer.DocumentRenderer.PrepareDocumentProgress +=
                new MigraDocCore.Rendering.DocumentRenderer.PrepareDocumentProgressEventHandler(DocumentRenderer_PrepareDocumentProgress);
            // Formats all pages and raises the progress events handled below; the page count and
            // page infos are only valid after this call.
            pdfRenderer.PrepareRenderPages();

            int count = pdfRenderer.DocumentRenderer.FormattedDocument.PageCount;

            // Page numbers in GetPageInfo and RenderPage start at 1, so the loop runs from 1 to
            // count inclusive.
            for (int i = 1; i <= count; i++)
            {
                // Create page
                PdfPage pdfPage = pdfRenderer.PdfDocument.AddPage();
                // Reported once per page, e.g. "Erzeuge Seite 3 von 12".
                Parago.Windows.ProgressDialog.Current.Report(string.Format("Erzeuge Seite {0} von {1}", i, count));

                // Set paper size
                MigraDocCore.Rendering.PageInfo info = pdfRenderer.DocumentRenderer.FormattedDocument.GetPageInfo(i);
                // Each PDF page takes the size and orientation of its laid-out page, so a section
                // with a different page setup keeps its format.
                pdfPage.Width = info.Width;
                pdfPage.Height = info.Height;
                pdfPage.Orientation = info.Orientation;

                // Wasserzeichen für Demo/Student auf jeder Seite

                if (PxLicense.LicenseHandler.LicenseType == OblatoLicenseType.Student ||
                    PxLicense.LicenseHandler.LicenseType == OblatoLicenseType.Demo)
                {
                    // Prepend puts these drawings before the page content, so the content rendered
                    // below is drawn on top of the watermark.
                    using (XGraphics gfx = XGraphics.FromPdfPage(pdfPage, XGraphicsPdfPageOptions.Prepend))
                    {
                        string watermark = "Erstellt mit der Oblato Studentenversion";
                        if (PxLicense.LicenseHandler.LicenseType == OblatoLicenseType.Demo)
                            watermark = "Erstellt mit der Oblato Demoversion";
                        // Measured with this font, the text size is used to centre it on the page.
                        XFont font = new XFont("Times New Roman", 48, XFontStyle.Bold);
                        XSize size = gfx.MeasureString(watermark, font);
                        // Rotate diagonally about the page center.
                        gfx.TranslateTransform(pdfPage.Width / 2, pdfPage.Height / 2);
                        // The angle is the page diagonal in degrees, negated, e.g. 595 x 842
                        // points gives atan(842 / 595) ≈ 54.7°, so the text is turned by -54.7°
                        // about the page centre set up by the translations around it.
                        gfx.RotateTransform(-Math.Atan(pdfPage.Height / (double)pdfPage.Width) * 180 / Math.PI);
                        gfx.TranslateTransform(-pdfPage.Width / 2, -pdfPage.Height / 2);
                        XStringFormat format = new XStringFormat();
                        format.Alignment = XStringAlignment.Near;
                        format.LineAlignment = XLineAlignment.Near;
                        // Alpha 128 makes the red text about half transparent.
                        XBrush brush = new XSolidBrush(XColor.FromArgb(128, 255, 0, 0));
                        // With near alignment the point is the text's top-left corner, so half the
                        // spare width and height puts the text's centre on the page centre before
                        // rotation.
                        gfx.DrawString(watermark, font, brush, new XPoint((pdfPage.Width - size.Width) / 2, (pdfPage.Height - size.Height) / 2), format);
                    }
                }

                // Render page
                using (XGraphics gfx = XGraphics.FromPdfPage(pdfPage))
                {
                    gfx.MUH = PdfFontEncoding.Unicode;
                    // Draws layout page i onto the PDF page; the two page numbers must match.
                    pdfRenderer.DocumentRenderer.RenderPage(gfx, i);
                }

            }

            // Save file
            try
            {
                // Only IOException is caught below; other failures while saving, reopening or
                // opening propagate to the caller.
                pdfRenderer.PdfDocument.Save(fileName);

                // Add security settings
                if (PxLicense.LicenseHandler.LicenseType == OblatoLicenseType.Student ||
                    PxLicense.LicenseHandler.LicenseType == OblatoLicenseType.Demo)
                {
                    // The file just written is reopened, given restricted permissions (no form
                    // filling, no modification) and saved again under the same name.
                    using (PdfSharpCore.Pdf.PdfDocument document2 = PdfSharpCore.Pdf.IO.PdfReader.Open(fileName))
                    {
                        PdfSharpCore.Pdf.Security.PdfSecuritySettings securitySettings = document2.SecuritySettings;
                        securitySettings.OwnerPassword = "OWNER_PASSWORD_PLACEHOLDER";
                        securitySettings.PermitFormsFill = false;
                        securitySettings.PermitModifyDocument = false;
                        document2.Save(fileName);
                    }
                }

                // Open file
                if (openFileAfterCreation)
                {
                    // Hands the file name to Process.Start after saving succeeded.
                    System.Diagnostics.Process.Start(fileName);
                }
            }
            catch (IOException ioex)
            {
                // A failure is logged and shown to the user instead of being rethrown, so the
                // caller gets no sign of it.
                logger.Warn(ioex, "Could not write PDF file");
                System.Windows.MessageBox.Show("Leider ist beim Speichern der PDF-Datei ein Fehler aufgetreten. " 
                    + "Eventuell ist die Datei noch in einem anderen Programm geöffnet. "
                    + "Bitte schließen Sie Ihr PDF Anzeigeprogramm und versuchen Sie es erneut.", 
                    "Fehler beim Speichern", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand);
            }
        }

        /// <summary>
        /// Last reported percentage, used to avoid updating the progress dialog too often.
        /// </summary>
        private int lastReportedPercent = -1;

        /// <summary>
        /// Integer percentage, e.g. Value 37 of Maximum 200 gives 3700 / 200 = 18; the dialog is
        /// only updated when that number changes.
        /// </summary>
        void DocumentRenderer_PrepareDocumentProgress(object sender, MigraDocCore.Rendering.DocumentRenderer.PrepareDocumentProgressEventArgs e)
        {
            int percent = e.Value * 100 / e.Maximum;
            if (percent != lastReportedPercent)
            {
                Parago.Windows.ProgressDialog.Current.Report(string.Format("Vorbereiten des Dokuments... {0}%", percent));
                lastReportedPercent = percent;
            }
        }

        /// <summary>
        /// Helper method for Table of contents
        /// </summary>
        private void FinalizeToc()
        {
            // Each entry becomes one paragraph in TOCSection, after the heading added in
            // DefineHeaderFooter.
            foreach (TocElement toc in TocHelper.TocElements)
            {
                Paragraph paragraph = this.TOCSection.AddParagraph();
                // The TOC style's tab stops put the number at 20 mm and the page number at 16 cm
                // with dot leaders.
                paragraph.Style = "TOC";

                // The entry links to the bookmark named by HyperlinkText, and the page reference
                // field shows that bookmark's page once the document is laid out.
                Hyperlink hyperlink = paragraph.AddHyperlink(toc.HyperlinkText);
                hyperlink.AddText(toc.HeadingNumberText + "\t" + toc.HeadingText + "\t");
                hyperlink.AddPageRefField(toc.HyperlinkText);
            }
        }

        /// <summary>
        /// Writes the introductory heading and paragraphs into the last section and registers the
        /// heading for the contents list.
        /// </summary>
        private void WriteIntro(Document document)
        {
            Section section = document.LastSection;

            // Intro
            TocHelper.AddTocElement(section, "Berechnung eines Stahlbeton-Scheibentragwerks nach der Methode der Finiten Elemente", "Einführung", HeadingLevel.Heading1);

            section.AddParagraph("Die Berechnung erfolgt linear. Die Netzgenerierung wird vollautomatisch mittels Dreieckselementen durchgeführt.", "Normal");

            CentralDataManager.DataInput input = CentralDataManager.DataManager.Instance.Input;
            // The edge length is formatted with the current culture.
            section.AddParagraph("Die globale Maximale Kantenlänge der Netzgenerierung wurde zu " + input.TriangleMaxEdgeLength.ToString() + " m festgelegt.", "Normal");
            section.AddParagraph("Es wird generell ein \"Rechte-Hand-Koordinatensystem\" verwendet. Die globale z-Achse zeigt entsprechend der Gewichtskraft immer nach unten.", "Normal");
        }

        /// <summary>
        /// Creates the static parts of the document.
        /// </summary>
        private Document CreateDocument(int startPageNumber, string pageNumberPrefix, bool printTableOfContents)
        {
            // Create a new MigraDoc document
            Document document = new Document();
            // Title and subject go into the PDF document information.
            document.Info.Title = "Oblato Ausgabedatei";
            document.Info.Subject = "Berechnung eines Stahlbeton-Scheibentragwerks nach der Methode der Finiten Elemente";

            DefineStyles(document);
            // Defines TOCSection, which must exist before any content is added because it has to
            // stay the first section.
            DefineHeaderFooter(document, startPageNumber, pageNumberPrefix, printTableOfContents);

            // Should never be null, but VS string analysis doesn't recognize this
            System.Diagnostics.Debug.Assert(TOCSection != null,
                "DefineHeaderFooter failed");

            // Add Toc
            if (printTableOfContents)
            {
                // Adds a separate content section so that the contents list keeps its own section
                // and the intro, input, loads and results follow it.
                Section section = document.AddSection();
                section.PageSetup = document.DefaultPageSetup.Clone();

                // set distance top and bottom for header/footer (the images)
                section.PageSetup.TopMargin = Unit.FromCentimeter(3.7);
                // Set again because the cloned default page setup does not carry the margins set
                // on TOCSection; 3.7 cm and 2.5 cm make room for header and footer.
                section.PageSetup.BottomMargin = Unit.FromCentimeter(2.5);
            }

            // The returned document holds one section, or two when a contents list is printed.
            return document;
        }

        /// <summary>
        /// Derives every style from Normal, so the font, size and spacing set here carry over to
        /// the headings, captions, contents lines and table cells unless they override them.
        /// </summary>
        private void DefineStyles(Document document)
        {
            // Get the predefined style Normal.
            MigraDocCore.DocumentObjectModel.Style style = document.Styles["Normal"];
            // Because all styles are derived from Normal, the next line changes the font of the whole document. Or, more exactly, it changes the font of all styles and paragraphs that do not redefine the font.
            style.Font.Name = "Arial";
            style.Font.Size = 10;			// Normal default is 10pt, except footnote is 8pt
            // LineSpacingRule.Single ist sonst mit den Images/Graphen überlappend
            style.ParagraphFormat.SpaceAfter = 6;
            style.ParagraphFormat.LineSpacingRule = LineSpacingRule.OnePtFive;

            // Heading1 to Heading6 are predefined styles with an outline level. Here we modify Heading1.
            MigraDocCore.DocumentObjectModel.Style style1 = document.Styles["Heading1"];
            style1.Font.Name = "Tahoma";
            style1.Font.Size = 14;
            style1.Font.Bold = true;
            // Headings neither force a new page nor get separated from the following paragraph,
            // because of KeepWithNext.
            style1.ParagraphFormat.PageBreakBefore = false;
            style1.ParagraphFormat.SpaceAfter = 6;
            style1.ParagraphFormat.SpaceBefore = 12;
            style1.ParagraphFormat.KeepWithNext = true;

            MigraDocCore.DocumentObjectModel.Style style2 = document.Styles["Heading2"];
            style2.Font.Name = "Tahoma";
            style2.Font.Size = 12;
            style2.Font.Bold = true;
            style2.ParagraphFormat.PageBreakBefore = false;
            style2.ParagraphFormat.SpaceBefore = 12;
            style2.ParagraphFormat.SpaceAfter = 6;
            style2.ParagraphFormat.KeepWithNext = true;

            MigraDocCore.DocumentObjectModel.Style style3 = document.Styles["Heading3"];
            style3.Font.Name = "Tahoma";
            style3.Font.Size = 10;
            style3.Font.Bold = true;
            style3.ParagraphFormat.SpaceBefore = 12;
            style3.ParagraphFormat.SpaceAfter = 6;
            style3.ParagraphFormat.KeepWithNext = true;

            MigraDocCore.DocumentObjectModel.Style style4 = document.Styles["Heading4"];
            style4.Font.Name = "Tahoma";
            style4.Font.Size = 10;
            style4.Font.Italic = true;
            style4.ParagraphFormat.SpaceBefore = 12;
            style4.ParagraphFormat.SpaceAfter = 6;
            style4.ParagraphFormat.KeepWithNext = true;

            // Right tab stop at 16 cm for header text, centred tab stop at 8 cm for footer text.
            document.Styles["Header"].ParagraphFormat.AddTabStop("16cm", TabAlignment.Right);
            document.Styles["Footer"].ParagraphFormat.AddTabStop("8cm", TabAlignment.Center);

            // Create a new style called TOC based on style Normal
            MigraDocCore.DocumentObjectModel.Style tocStyle = document.Styles.AddStyle("TOC", "Normal");
            // Contents lines: heading number, then a 20 mm stop for the heading text, then a
            // dotted 16 cm right stop for the page number.
            tocStyle.ParagraphFormat.AddTabStop("20mm", TabAlignment.Left, TabLeader.Spaces);
            tocStyle.ParagraphFormat.AddTabStop("16cm", TabAlignment.Right, TabLeader.Dots);

            // Create a new style called Caption based on style Normal
            MigraDocCore.DocumentObjectModel.Style captionStyle = document.Styles.AddStyle("Caption", "Normal");
            captionStyle.ParagraphFormat.SpaceBefore = 2;
            captionStyle.ParagraphFormat.SpaceAfter = 6;
            // KeepTogether keeps a caption paragraph from being split over two pages.
            captionStyle.ParagraphFormat.KeepTogether = true;
            captionStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.OnePtFive;
            captionStyle.Font.Italic = true;

            // Create a new style called TableCenterAlign based on style Normal for the rest of the table content
            MigraDocCore.DocumentObjectModel.Style tableCellCenterStyle = document.Styles.AddStyle("TableCellCenterAlign", "Normal");
            // Table cells use single spacing and small padding instead of the 1.5 spacing and 6 pt
            // after of Normal.
            tableCellCenterStyle.ParagraphFormat.SpaceBefore = "0.5mm";
            tableCellCenterStyle.ParagraphFormat.SpaceAfter = "0.5mm";
            tableCellCenterStyle.ParagraphFormat.Alignment = ParagraphAlignment.Center;
            tableCellCenterStyle.ParagraphFormat.LineSpacingRule = LineSpacingRule.Single;

            // The left and right cell styles derive from the centre style, so they share its
            // spacing and differ only in alignment.
            MigraDocCore.DocumentObjectModel.Style tableCellLeftStyle = document.Styles.AddStyle("TableCellLeftAlign", "TableCellCenterAlign");
            tableCellLeftStyle.ParagraphFormat.Alignment = ParagraphAlignment.Left;

            MigraDocCore.DocumentObjectModel.Style tableCellRightStyle = document.Styles.AddStyle("TableCellRightAlign", "TableCellCenterAlign");
            tableCellRightStyle.ParagraphFormat.Alignment = ParagraphAlignment.Right;
        }

        /// <summary>
        /// Creates the first section, stores it in TOCSection and fills its primary header and
        /// footer; with a contents list it also gets the contents heading.
        /// </summary>
        private void DefineHeaderFooter(Document document, int startPageNumber, string pageNumberPrefix, bool printTableOfContents)
        {
            // The page setup is cloned so that changes to this section's margins and numbering
            // stay off the document default.
            TOCSection = document.AddSection();
            TOCSection.PageSetup = document.DefaultPageSetup.Clone();
            // Only Primary is filled here, so odd and even pages must share it.
            TOCSection.PageSetup.OddAndEvenPagesHeaderFooter = false;
            // The first page of this section shows startPageNumber, e.g. 5 gives "Seite 5" on the
            // first page.
            TOCSection.PageSetup.StartingNumber = startPageNumber;

            // ----- Header -----

            Paragraph paragraph = TOCSection.Headers.Primary.AddParagraph();

            // set distance top and bottom for footers/headers (the images)
            TOCSection.PageSetup.TopMargin = Unit.FromCentimeter(3.7);
            // Both margins leave room for the header text and the footer logo.
            TOCSection.PageSetup.BottomMargin = Unit.FromCentimeter(2.5);

            paragraph.AddFormattedText("Oblato - Finite Element Software im Bauwesen");
            paragraph.AddLineBreak();
            paragraph.Format.Alignment = ParagraphAlignment.Left;
            paragraph.Format.Font.Color = Colors.Gray;
            // Values after "Projekt:" and "Position:" start at 1.5 cm; the page text after the
            // position value goes to the 14 cm stop.
            paragraph.Format.AddTabStop(Unit.FromCentimeter(1.5), TabAlignment.Left);
            paragraph.Format.AddTabStop(Unit.FromCentimeter(14));
            paragraph.AddFormattedText("Projekt:");
            paragraph.AddTab();
            // A missing project name or position prints as an empty value.
            paragraph.AddFormattedText(CentralDataManager.DataManager.Instance.Input.ProjectName ?? "");
            paragraph.AddLineBreak();
            paragraph.AddFormattedText("Position:");
            paragraph.AddTab();
            paragraph.AddFormattedText(CentralDataManager.DataManager.Instance.Input.Positionsbezeichnung ?? "");
            paragraph.AddTab();
            paragraph.AddFormattedText("Seite " + pageNumberPrefix + " ");
            paragraph.AddPageField();
            // Only the bottom border has a width, giving a thin grey line under the header.
            paragraph.Format.Borders.Bottom.Width = 0.1;
            paragraph.Format.Borders.Left.Width = 0;
            paragraph.Format.Borders.Right.Width = 0;
            paragraph.Format.Borders.Top.Width = 0;
            paragraph.Format.Borders.Color = Colors.Gray;
            paragraph.Format.Borders.Distance = 5;
            paragraph.Format.Borders.DistanceFromLeft = 4;
            paragraph.Format.Borders.Visible = true;

            // ----- Footer -----

            // Need predefined bitmaps from Resources\polly.png
            // read from embedded resources:
            Stream stream = System.Reflection.Assembly.GetExecutingAssembly().GetManifestResourceStream("DocWriter.polly.png");

            // The embedded logo is read fully into memory so the image source can be served from
            // the byte array.
            byte[] buffer;
            using (BinaryReader br = new BinaryReader(stream))
            {
                // The cast limits the read to int range, which holds for a logo image.
                buffer = br.ReadBytes((int)stream.Length);
            }
            // The image is read from memory, so no temporary file is needed.
            ImageSource.IImageSource image = ImageSource.FromBinary("DocWriter.polly.png", () => buffer);

            // Two columns: 1 cm for the logo, 10 cm for the footer text.
            Table table = TOCSection.Footers.Primary.AddTable();
            table.AddColumn("1cm");
            table.AddColumn("10cm");

            Row row = table.AddRow();
            // Bottom alignment lines the logo and the text up at the bottom of the row.
            row.VerticalAlignment = VerticalAlignment.Bottom;
            Image img = row.Cells[0].AddImage(image);
            img.Width = "8mm";
            // The logo is 8 mm wide and its height follows from the aspect ratio.
            img.LockAspectRatio = true;
            Paragraph text = row.Cells[1].AddParagraph();
            text.AddText("Erstellt mit Oblato Statiksoftware - www.fem-software.example");
            // The 10 mm space before moves the text down next to the logo.
            text.Format.SpaceBefore = "10mm";
            text.Format.Font.Color = Colors.Gray;
            text.Format.SpaceAfter = "0mm";

            //TOC

            if (printTableOfContents)
            {
                // The size, weight and spacing are set again on the paragraph so the heading looks
                // this way whatever Heading1 defines, and the outline level marks it as a level 1
                // heading.
                Paragraph tocHeading = TOCSection.AddParagraph("Inhaltsverzeichnis", "Heading1");
                tocHeading.Format.Font.Size = 14;
                tocHeading.Format.Font.Bold = true;
                tocHeading.Format.SpaceAfter = 24;
                tocHeading.Format.OutlineLevel = OutlineLevel.Level1;
            }
        }

        /// <summary>
        /// Current image - used to count image number
        /// This property is raised if an image or a diagramm is printed
        /// </summary>
        internal static int ImageCounter = 1;
    }
}
