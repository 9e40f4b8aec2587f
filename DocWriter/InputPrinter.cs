/*
 * Writes the geometry chapter of the report into a MigraDoc document: a level-1 heading, then
 * tables for points, lines, openings, surfaces, springs and beams read from
 * DataManager.Instance.Input, and optionally the input images and the triangle mesh. Each step
 * appends to document.LastSection, so the call order in PrintInput is the order in the printed
 * document, and the document must already hold a section. Headings go through TocHelper with a
 * fixed bookmark name per chapter. Images come from the shared ImageHandler.DocumentImages list
 * and take their caption number from the shared OblatoDocWriter.ImageCounter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using CentralDataManager;
using DataModel;
using MigraDocCore.DocumentObjectModel.Tables;
using Util;
using MigraDocCore.DocumentObjectModel.Shapes;
using MigraDocCore.DocumentObjectModel;
using MigraDocCore.DocumentObjectModel.MigraDoc.DocumentObjectModel.Shapes;

namespace DocWriter
{
    /// <summary>
    /// Unterklasse der OblatoDocWriter-Klasse.
    /// Zuständig für den Ausdruck der einzelgenen Bestandteile der Geometrie-Eingabe.
    /// </summary>
    class InputPrinter
    {
                #region Geometrie Ausdrucken

        /// <summary>
        /// Führt den Ausdruck aller Teilbestandteile der Eingabegeometrie in das MigraDoc.DocumentObjectModel.Document Element. 
        /// </summary>
        /// <param name="document"></param>
        /// <param name="printElements"></param>
        /// <param name="printImages">Gibt an, ob die Bilder der Geometrie gedruckt werden</param>
        public void PrintInput(Document document, bool printElements, bool printImages)
        {
            // Level-1 heading; every later heading and table of this chapter follows it because
            // all appends go to the same last section.
            TocHelper.AddTocElement(document.LastSection, "Angaben zur Geometrie der Scheibe", "Geometrie", HeadingLevel.Heading1);

            DataInput dataInput = CentralDataManager.DataManager.Instance.Input;

            // Points, lines and surfaces are printed even when their lists are empty, as a heading
            // with a header-only table, while openings, springs and beams return early when empty.
            PrintKnotenkoordinaten(document, dataInput);

            PrintLinien(document, dataInput);

            PrintÖffnungen(document, dataInput);

            PrintFlächen(document, dataInput);

            PrintFedern(document, dataInput);

            PrintBalken(document, dataInput);

            // Images come after all geometry tables and before the optional element list.
            if (printImages)
            {
                PrintImages(document);
            }

            if (printElements)
            {
                PrintElements(document);
            }
        }

        /// <summary>
        /// Druckt die Federdaten für Linien und Punktfedern in ein Element des Dokuments. Führt diese beiden Tabellen dabei in einem KAPITEL aus.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="dataInput"></param>
        private void PrintFedern(Document document, DataInput dataInput)
        {
            // With neither point nor line springs the whole spring chapter, its level-2 heading
            // included, is left out.
            if (dataInput.NodeSprings.Count == 0 && dataInput.EdgeSprings.Count == 0)
            {
                return;
            }

            TocHelper.AddTocElement(document.LastSection, "Federn", "GeometrieFedern", HeadingLevel.Heading2);

            // Each spring kind gets its own level-3 heading and table only when it has entries, so
            // one of the two may be missing under the shared heading.
            if (dataInput.NodeSprings.Count > 0)
            {
                TocHelper.AddTocElement(document.LastSection, "Punktfedern", "GeometriePunktFedern", HeadingLevel.Heading3);
                Table punktfedern = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Name", 40),
                                new ColumnDefinition("Feder in z-Richtung [MN/m]", 40),
                                new ColumnDefinition("Feder in x-Richtung [MN/m]", 40)});


                foreach (SpringModel sm in dataInput.NodeSprings)
                {
                    // "N3" gives three decimals with the group and decimal separators of the
                    // current culture, e.g. 1234.5 prints as 1,234.500 under en-US.
                    TableFactory.AddDataRow(punktfedern,
                        new string[] { sm.Name, sm.StiffnessFz.ToString("N3"), sm.StiffnessFx.ToString("N3") });
                }

                // The table is added only after all rows are filled, directly below its heading.
                document.LastSection.Add(punktfedern);
            }

            if (dataInput.EdgeSprings.Count > 0)
            {
                TocHelper.AddTocElement(document.LastSection, "Linienfedern", "GeometrieLinienFedern", HeadingLevel.Heading3);
                Table linienfedern = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Name", 40),
                                new ColumnDefinition("Feder in z-Richtung [MN/m^2]", 40),
                                new ColumnDefinition("Feder in x-Richtung [MN/m^2]", 40)});


                // Line springs use the same SpringModel fields as point springs; only the units in
                // the headers differ.
                foreach (SpringModel sm in dataInput.EdgeSprings)
                {
                    TableFactory.AddDataRow(linienfedern,
                        new string[] { sm.Name, sm.StiffnessFz.ToString("N3"), sm.StiffnessFx.ToString("N3") });
                }

                document.LastSection.Add(linienfedern);
            }
        }

        /// <summary>
        /// Druckt die Balkendaten in ein Element des Dokuments. Als Kapitel.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="dataInput"></param>
        private void PrintBalken(Document document, DataInput dataInput)
        {
            if (dataInput.Beams.Count == 0)
            {
                return;
            }

            TocHelper.AddTocElement(document.LastSection, "Balken", "GeometrieBalken", HeadingLevel.Heading2);

            Table balkenTable = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Name", 32),
                                new ColumnDefinition("Typ", 32),
                                new ColumnDefinition("A [cm2]", 32),
                                new ColumnDefinition("Iy [cm4]", 32)});


            foreach (BeamModel bm in dataInput.Beams)
            {
                // Entries flagged IsEmptyEntry are skipped, yet heading and table are still added,
                // so a list holding only empty entries prints a header-only table.
                if (!bm.IsEmptyEntry)
                {
                    TableFactory.AddDataRow(balkenTable,
                        new string[] { bm.Name, bm.BeamType.ToString() , bm.A.ToString("N3"), bm.Iy.ToString("N3")});
                }
            }

            document.LastSection.Add(balkenTable);
        }

        /// <summary>
        /// Druckt die Punktkoordinaten in ein Element des Dokuments. Als Kapitel.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="dataInput"></param>
        private void PrintKnotenkoordinaten(Document document, DataInput dataInput)
        {
            TocHelper.AddTocElement(document.LastSection, "Punktkoordinaten", "GeometrieKnoten", HeadingLevel.Heading2);

            Table table = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Punkt Nr.", 20),
                                new ColumnDefinition("x", 26),
                                new ColumnDefinition("z", 26),
                                new ColumnDefinition("Lager in x", 22),
                                new ColumnDefinition("Lager in z", 22),
                                new ColumnDefinition("Feder", 22)});


            foreach (NodeModel node in dataInput.UserNodes)
            {
                // Nodes without a spring get an empty cell instead of a name.
                string springname = "";
                if (node.HasSpring)
                {
                    springname = node.Spring.Name;
                }
                // The z column is filled from node.Y; each support column shows "X" where the
                // node's current support is set in that direction and stays blank otherwise.
                TableFactory.AddDataRow(table,
                    new string[] 
                    { 
                        node.ID.ToString(), 
                        node.X.ToString("N3"), 
                        node.Y.ToString("N3"), 
                        node.CurrentLager.Dx ? "X" : "",
                        node.CurrentLager.Dz ? "X" : "",
                        springname
                    });
            }

            document.LastSection.Add(table);
        }

        /// <summary>
        /// Druckt die Linien in ein Element des Dokuments. Als Kapitel.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="dataInput"></param>
        private void PrintLinien(Document document, DataInput dataInput)
        {
            TocHelper.AddTocElement(document.LastSection, "Linien", "GeometrieLinien", HeadingLevel.Heading2);

            Table table = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Linie Nr.", 20),
                                new ColumnDefinition("Anfangspunkt", 26),
                                new ColumnDefinition("Endpunkt", 26),
                                new ColumnDefinition("Lager in x", 22),
                                new ColumnDefinition("Lager in z", 22),
                                new ColumnDefinition("Feder", 22)});


                foreach (EdgeModel edge in dataInput.UserEdges)
                {
                    string springname = "";
                    // Only springs are named in the last column: an edge carrying a beam passes
                    // HasBeamOrSpring but fails the SpringModel check, so its cell stays empty.
                    if (edge.HasBeamOrSpring)
                    {
                        if (edge.BeamOrSpring is SpringModel)
                        {
                            springname = edge.BeamOrSpring.Name;
                        }
                    }
                    // Start and end are given as node IDs, the same numbers as in the "Punkt Nr."
                    // column of the point table.
                    TableFactory.AddDataRow(table,
                        new string[] 
                        { 
                            edge.ID.ToString()
                            , edge.StartNode.ID.ToString()
                            , edge.EndNode.ID.ToString()
                            , edge.CurrentLager.Dx ? "X" : ""
                            , edge.CurrentLager.Dz ? "X" : ""
                            , springname
                        });
                }

            document.LastSection.Add(table);
        }

        /// <summary>
        /// Druckt die Öffnungen in ein Element des Dokuments. Als Kapitel.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="dataInput"></param>
        private void PrintÖffnungen(Document document, DataInput dataInput)
        {
            if (dataInput.Holes.Count == 0)
            {
                return;
            }

            TocHelper.AddTocElement(document.LastSection, "Öffnungen", "GeometrieÖffnungen", HeadingLevel.Heading2);

            Table table = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Öffnung Nummer", 40),
                                new ColumnDefinition("X", 30),
                                new ColumnDefinition("Y", 30)});


            // One row per opening with its X and Y position to three decimals.
            foreach (HoleModel hole in dataInput.Holes)
            {
                TableFactory.AddDataRow(table,
                    new string[] { hole.ID.ToString(), hole.X.ToString("N3"), hole.Y.ToString("N3") });

            }

            document.LastSection.Add(table);
        }

        /// <summary>
        /// Druckt die Flächen in ein Element des Dokuments. Als Kapitel.
        /// </summary>
        /// <param name="document"></param>
        /// <param name="dataInput"></param>
        private void PrintFlächen(Document document, DataInput dataInput)
        {
            TocHelper.AddTocElement(document.LastSection, "Flächen", "GeometrieFlächen", HeadingLevel.Heading2);

            Table table = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Fläche Nummer", 30),
                                new ColumnDefinition("Flächenname", 30),
                                new ColumnDefinition("Flächenumrandung (Linien)", 35),
                                new ColumnDefinition("Dicke [cm]", 20),
                                new ColumnDefinition("Material", 20),
                                new ColumnDefinition("E-Modul [MN/m²]", 25)});


            foreach (SurfaceModel surface in dataInput.UserSurfaces)
            {
                // Thickness and concrete class come from each surface's own concrete settings; the
                // modulus is not stored on the surface but looked up from the class name through
                // Betonfestigkeiten, and its Ecm is printed.
                BetonDaten data = surface.CustomConcreteSettings;
                double dicke = data.Thickness;
                Betonklasse klasse = Betonfestigkeiten.GetConcreteclassByName(data.ConcreteClass);
                
                double eModul = klasse.Ecm;
                // The surface label fills the boundary column; thickness and modulus are shown
                // with two decimals.
                TableFactory.AddDataRow(table,
                    new string[] { surface.ID.ToString(), surface.SurfaceName, surface.SurfaceLabel, dicke.ToString("N2"), data.ConcreteClass, eModul.ToString("N2") });
            }

            document.LastSection.Add(table);
        }

        /// <summary>
        /// Bindet die Bilder aus der ImageHandler.DocumentImages Liste ein.
        /// </summary>
        /// <param name="document"></param>
        private void PrintImages(Document document)
        {
            // Only InputImage entries belong here, while LoadPrinter picks up the OverviewOfLoads
            // images. The query is deferred: Count() runs the filter once and the foreach runs it
            // again.
            IEnumerable<DocImage> geometryImages = ImageHandler.DocumentImages.Where(img => img.ImageType == DocImageType.InputImage);

            // Without input images neither the heading nor any caption is written.
            if (geometryImages.Count() == 0)
            {
                return;
            }

            TocHelper.AddTocElement(document.LastSection, "Bilder", "GeometrieBilder", HeadingLevel.Heading2);
            foreach (DocImage image in geometryImages)
            {
                // Each image needs a name of its own, because the PDF caches images by name.
                Image img = document.LastSection.AddImage(ImageSource.FromBinary(Guid.NewGuid().ToString(), () => image.ImageByteArray));

                // Wide regions are sized by width and tall ones by height, and the locked aspect
                // ratio makes the other side follow. A 800×600 region gives 1.33, at or above the
                // threshold, so it is set 15cm wide; a 300×600 region gives 0.5 and is set 20cm
                // tall. A zero height yields Infinity and takes the width branch, or NaN when
                // width is zero too, which fails the comparison and takes the height branch.
                if ((image.UserDefinedImageRegion.Width / image.UserDefinedImageRegion.Height) >= 0.7272727272727273)
                {
                    img.Width = "15cm";
                }
                else
                {
                    img.Height = "20cm";
                }
                img.LockAspectRatio = true;

                // The post-increment prints the shared counter's current value and then advances
                // it, so image numbers run on across the geometry and load chapters of one
                // document.
                document.LastSection.AddParagraph("Bild " + OblatoDocWriter.ImageCounter++
                        + ": Geometrie der Scheibe", "Caption");
            }
        }

        /// <summary>
        /// Lists every triangle of the current mesh with its three corner points; PrintInput calls
        /// it only when printElements is true.
        /// </summary>
        private void PrintElements(Document document)
        {
            TocHelper.AddTocElement(document.LastSection, "Dreiecks-Elemente", "GeometrieElemente", HeadingLevel.Heading2);

            Table table = TableFactory.CreateTable(new ColumnDefinition[] {
                                new ColumnDefinition("Element Nummer", 40),
                                new ColumnDefinition("ID Punkt 1", 30),
                                new ColumnDefinition("ID Punkt 2", 30),
                                new ColumnDefinition("ID Punkt 3", 30)});


            // The mesh is read from DataManager.Instance.Output, not from Input, and rows follow
            // the enumeration order of the dictionary's Values.
            foreach (TriangleElement triangle in DataManager.Instance.Output.TriangleResult.CurrentTriangles.Values)
            {
                // Corner indices are stored zero-based and printed one-based: P0 = 0 prints as
                // "1".
                TableFactory.AddDataRow(table,
                    new string[] 
                    {
                        triangle.ID.ToString(), 
                        (triangle.BaseTriangle.P0 + 1).ToString(), 
                        (triangle.BaseTriangle.P1 + 1).ToString(), 
                        (triangle.BaseTriangle.P2 + 1).ToString()
                    });
            }

            document.LastSection.Add(table);
        }

        #endregion Geometrie Ausdrucken
    }
}
