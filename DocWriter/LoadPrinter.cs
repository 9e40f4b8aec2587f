using System;
using System.Collections.Generic;
using System.Linq;
using CentralDataManager;
using DataModel;
using MigraDocCore.DocumentObjectModel.Tables;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;
using Util;

namespace DocWriter
{
    /// <summary>
    /// Unterklasse der OblatoDocWriter-Klasse.
    /// Zuständig für den Ausdruck der vorhandenen Lasten.
    /// </summary>
    class LoadPrinter
    {
        /// <summary>
        /// Set once by the constructor; controls image output for both load cases and combinations.
        /// </summary>
        bool printLoadImages;

        /// <summary>
        /// Erzeugt eine neue LoadPrinter-Instanz.
        /// </summary>
        /// <param name="printLoadImg">Gibt an, ob Bilder der Lastfälle und -fallkombinationen ausgedruckt werden</param>
        public LoadPrinter(bool printLoadImg)
        {
            this.printLoadImages = printLoadImg;
        }

        #region Lasten Ausdrucken

        /// <summary>
        /// Druckt alle vorhandenen Lastfälle und -fallkombinationen in das MigraDoc.DocumentObjectModel.Document Objekt von Oblato. 
        /// </summary>
        /// <param name="document">Das DocumentObjectModel.Document Element, das etwas ausgedruckt werden soll</param>
        public void PrintLoads(Document document)
        {
            // With no load cases the entire load chapter, combinations included, is left out.
            if (DataManager.Instance.Input.Lastfälle.Count == 0)
            {
                return;
            }

            TocHelper.AddTocElement(document.LastSection, "Angaben zur Belastung der Scheibe", "Lasten", HeadingLevel.Heading1);
            PrintLastfälle(document);
            PrintLfks(document);
        }

        /// <summary>
        /// Druckt alle vorhandenen Lastfälle als Kapitel und den enthaltenen Lasten als Tabellen in ein Dokument. 
        /// </summary>
        /// <param name="document">Das DocumentObjectModel.Document Element, das etwas ausgedruckt werden soll</param>
        private void PrintLastfälle(Document document)
        {
            TocHelper.AddTocElement(document.LastSection, "Angaben zu den Lastfällen", "LF", HeadingLevel.Heading2);
            foreach (Lastfall lastfall in DataManager.Instance.Input.Lastfälle)
            {
                string name = string.Format("Lastfall {0}: {1}", lastfall.ID, lastfall.Name);
                // The bookmark name includes the ID, so each load case gets its own TOC target.
                TocHelper.AddTocElement(document.LastSection, name, string.Format("Lasten{0}", lastfall.ID), HeadingLevel.Heading3);


                if (printLoadImages)
                {
                    PrintLoadImage(document, lastfall);
                }


                if (lastfall.HatEigenlast)
                {
                    // This sentence is added whenever the flag is set; the 25 kN/m³ is fixed text
                    // and is not read from the model.
                    document.LastSection.AddParagraph("Das Eigengewicht der Scheibe wird automatisch mit 25kN/m³ berücksichtigt.");
                }

                PrintPunktLasten(document, lastfall);

                PrintLinienLasten(document, lastfall);

                PrintFlächenLasten(document, lastfall);
            }
        }

        /// <summary>
        /// Druckt die Punktlasten des gegebenen Lastfalls als Tabelle in das gegebene MigraDoc.DocumentObjectModel.Document Objekt. 
        /// </summary>
        /// <param name="document">Das DocumentObjectModel.Document Element, das etwas ausgedruckt werden soll</param>
        /// <param name="lf">zu druckender Lastfall</param>
        private void PrintPunktLasten(Document document, Lastfall lf)
        {
            if (lf.PointLoads.Count == 0)
            {
                return;
            }
            TocHelper.AddTocElement(document.LastSection, "Vorhandene Punktlasten in Lastfall " + lf.Name,
                string.Format("Punktlasten{0}", lf.ID), HeadingLevel.Heading4);

            Table punktlasten = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Last auf Punkt Nr.", 40),
                                new ColumnDefinition("Last in x-Richtung [kN]", 30),
                                new ColumnDefinition("Last in z-Richtung [kN]", 30)});


            foreach (Punktlast pl in lf.PointLoads)
            {
                TableFactory.AddDataRow(punktlasten,
                    new string[] { pl.Node.ID.ToString(), pl.Dx.ToString("N2"), pl.Dz.ToString("N2") });
            }

            document.LastSection.Add(punktlasten);
        }

        /// <summary>
        /// Druckt die Linienlasten des gegebenen Lastfalls als Tabelle in das gegebene MigraDoc.DocumentObjectModel.Document Objekt. 
        /// </summary>
        /// <param name="document">Das DocumentObjectModel.Document Element, das etwas ausgedruckt werden soll</param>
        /// <param name="lf">zu druckender Lastfall</param>
        private void PrintLinienLasten(Document document, Lastfall lf)
        {
            if (lf.EdgeLoads.Count == 0)
            {
                return;
            }

            TocHelper.AddTocElement(document.LastSection, "Vorhandene Linienlasten in Lastfall " + lf.Name,
                string.Format("Linienlasten{0}", lf.ID), HeadingLevel.Heading4);

            Table linienlasten = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Last auf Linie Nr.", 40),
                                new ColumnDefinition("Last in x-Richtung [kN/m]", 30),
                                new ColumnDefinition("Last in z-Richtung [kN/m]", 30)});


            foreach (Linienlast lst in lf.EdgeLoads)
            {
                TableFactory.AddDataRow(linienlasten,
                    new string[] { lst.Edge.ID.ToString(), lst.Dx.ToString("N2"), lst.Dz.ToString("N2") });
            }

            document.LastSection.Add(linienlasten);
        }

        /// <summary>
        /// Druckt die Flächenlasten des gegebenen Lastfalls als Tabelle in das gegebene MigraDoc.DocumentObjectModel.Document Objekt. 
        /// </summary>
        /// <param name="document">Das DocumentObjectModel.Document Element, das etwas ausgedruckt werden soll</param>
        /// <param name="lf">zu druckender Lastfall</param>
        private void PrintFlächenLasten(Document document, Lastfall lf)
        {
            if (lf.BodyLoads.Count == 0)
            {
                return;
            }

            TocHelper.AddTocElement(document.LastSection, "Vorhandene Flächenlasten in Lastfall " + lf.Name,
                string.Format("Flächenlasten{0}", lf.ID), HeadingLevel.Heading4);

            Table flächenlasten = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Last auf Fläche Nr.", 40),
                                new ColumnDefinition("Last vertikal z-Richtung [kN/m²]", 30)});


            foreach (Flächenlast fl in lf.BodyLoads)
            {
                // Surface loads print Dx under the vertical z-direction column.
                TableFactory.AddDataRow(flächenlasten,
                    new string[] { fl.Surface.ID.ToString(), fl.Dx.ToString("N2") });
            }

            document.LastSection.Add(flächenlasten);
        }


        /// <summary>
        /// Druckt alle vorhandenen Lastfallkombinationen als Kapitel in ein Dokument. 
        /// </summary>
        /// <param name="document">Das DocumentObjectModel.Document Element, das etwas ausgedruckt werden soll</param>
        private void PrintLfks(Document document)
        {
            DataInput input = DataManager.Instance.Input;

            if (input.LastfallKombinationen.Count == 0)
            {
                return;
            }

            TocHelper.AddTocElement(document.LastSection, "Angaben zu den Lastfallkombinationen", "LFK", HeadingLevel.Heading2);

            foreach (LastfallKombination lfk in input.LastfallKombinationen)
            {
                string name = string.Format("Lastfallkombination {0}: {1}", lfk.ID, lfk.Name);
                TocHelper.AddTocElement(document.LastSection, name, string.Format("Lfks{0}", lfk.ID), HeadingLevel.Heading3);

                if (printLoadImages)
                {
                    PrintLoadImage(document, lfk);
                }

                Table lfkTable = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Lastfall ID", 40),
                                new ColumnDefinition("Lastfall Name", 40),
                                new ColumnDefinition("γ", 40)});


                // One row per load case in the combination, with its factor γ to two decimals.
                foreach (LastfallMitFaktor lfmf in lfk.LastfälleMitFaktor)
                {
                    TableFactory.AddDataRow(lfkTable,
                        new string[] 
                        { 
                            lfmf.CurrentLastfall.ID.ToString(), 
                            lfmf.CurrentLastfall.Name, 
                            lfmf.Sicherheitsfaktor.ToString("N2")});
                }

                document.LastSection.Add(lfkTable);
            }
        }

        #endregion Lasten Ausdrucken

        private void PrintLoadImage(Document document, object lastfallOrLfk)
        {
            IEnumerable<DocImage> images = ImageHandler.DocumentImages.Where(img => img.ImageType == DocImageType.OverviewOfLoads);
            // Matching is done by reference, so an image is found only for the same Lastfall or
            // LFK instance it was created for; only the first match is printed.
            DocImage image = images.Where(img => img.SelectedLastfallLFK == lastfallOrLfk).FirstOrDefault();
            if (image != null)
            {
                Image img = document.LastSection.AddImage(ImageSource.FromBinary(Guid.NewGuid().ToString(), () => image.ImageByteArray));

                // Same 16/22 width-to-height cutoff as the geometry images: 15cm wide or 20cm
                // high.
                if ((image.UserDefinedImageRegion.Width / image.UserDefinedImageRegion.Height) >= 0.7272727272727273)
                {
                    img.Width = "15cm";
                }
                else
                {
                    img.Height = "20cm";
                }
                img.LockAspectRatio = true;

                document.LastSection.AddParagraph("Bild " + OblatoDocWriter.ImageCounter++
                        + ": " + image.ImageDescriptionString, "Caption");
            }
        }
    }
}
