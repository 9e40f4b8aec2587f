/*
 * Runs a full plate calculation: it deletes stale text files, meshes the input through
 * Triangulator, then calculates each load case and each load-case combination in turn and stores
 * the results in the DataManager output. Every run first resets cached loads, rebuilds bearings,
 * springs, beams and loads with a new FEStratifier, writes an input text through FEInputCreator
 * and hands it to FEConnector. Load-case results are only converted, while combinations also go
 * through FEAnalyzer and may raise warning dialogs. Unit fixing and min/max evaluation run once,
 * after all calculations.
 */
using CentralDataManager;
using DataModel;
using Parago.Windows;
using System;
using System.IO;
using System.Windows;
using TriangleNet.Geometry;
using Util.Helpers;

namespace FELibrary {
    public class FEProcessor {
        private static NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Starte eine Berechnung.
        /// </summary>
        public bool ExecuteFEProcess(double linesplitMaxLength, double maxEdgeLength) {
            // Runs before meshing, so text files from an earlier run are gone even if meshing then
            // fails.
            CleanupAppDataFolder();
            DataManager dataManager = DataManager.Instance;
            ProgressDialog.Current.Report("Triangulation der Platte...");
            if (!Triangulator.Instance.Triangulate(linesplitMaxLength, maxEdgeLength)) {
                MessageBox.Show("Leider gab es einen Fehler bei der Netzgenerierung. Bitte versuchen Sie es mit anderen Parametern erneut oder ändern Sie die Eingabegeometrie.", "Fehler bei Netzgenerierung", MessageBoxButton.OK, MessageBoxImage.Error);
                return false;
            }
            // Results of an earlier run are dropped only once the new mesh exists.
            dataManager.Output.LastfallErgebnisse.Clear();
            dataManager.Output.LFKErgebnisse.Clear();

            // run analysis for lastfälle
            foreach (Lastfall lastfall in dataManager.Input.Lastfälle) {
                CalculateLastfall(lastfall);
            }
            foreach (LastfallKombination lfk in dataManager.Input.LastfallKombinationen) {
                CalculateLFK(lfk);
            }
            // Both steps run once after all results exist, so they see every load case and
            // combination.
            dataManager.Output.FixUnits();
            dataManager.Output.CalculateMinMax();

            return true;
        }

        /// <summary>
        /// Lösche alle .txt-Dateien, die im Basisordner liegen.
        /// </summary>
        private static void CleanupAppDataFolder() {
            // Only top-level .txt files are removed; a file that cannot be deleted is logged, and
            // the loop goes on with the rest.
            string appdataPath = OblatoFileHelper.OblatoBasePath;
            if (Directory.Exists(appdataPath)) {
                string[] files = Directory.GetFiles(appdataPath, "*.txt", SearchOption.TopDirectoryOnly);
                foreach (string file in files) {
                    try {
                        File.Delete(file);
                    }
                    catch (Exception ex) {
                        logger.Error(ex, "Error while trying to delete temporary OOFEM file");
                    }
                }
            }
        }



        /// <summary>
        /// Each load case rebuilds the stratified model with a new FEStratifier, after ResetLoads
        /// has zeroed the cached loads of the previous run.
        /// </summary>
        private void CalculateLastfall(Lastfall lastfall) {
            ProgressDialog.Current.Report("Berechnung von Lastfall " + lastfall.Name);
            // alle loads resetten für neue berechnung
            ResetLoads();

            FEStratifier stratifier = new FEStratifier();
            stratifier.StratifyBearings();
            stratifier.ApplySprings();
            stratifier.ApplyBeams();
            stratifier.StratifyLoads(lastfall);
            // CreateInput is evaluated only after all four stratify calls, so it must stay last.
            RunOofem(lastfall, FEInputCreator.CreateInput());
        }

        private void RunOofem(Lastfall lastfall, String input) {
            // oofem process sorgen, ausführen und ergebnisse erhalten
            OOFEMResultNew oofemResult = FEConnector.LaunchFEProgram(input, lastfall);
            LastfallResult lastfallErgebnis = new LastfallResult(lastfall);
            lastfallErgebnis.OOFEMResult = oofemResult;
            // A load case needs no design: its elements are converted here, once.
            lastfallErgebnis.OOFEMToFEElement();
            DataManager.Instance.Output.LastfallErgebnisse.Add(lastfall, lastfallErgebnis);
        }

        /// <summary>
        /// Prepared like a load case, but the result is registered in LFKErgebnisse and given its
        /// OOFEMResult before Analyze runs, which receives only the combination.
        /// </summary>
        private void CalculateLFK(LastfallKombination lfk) {
            ProgressDialog.Current.Report("Berechnung von Lastfallkombination " + lfk.Name);
            // alle loads resetten für neue berechnung 
            ResetLoads();
            FEStratifier stratifier = new FEStratifier();
            stratifier.StratifyBearings();
            stratifier.ApplySprings();
            stratifier.ApplyBeams();
            stratifier.StratifyLoads(lfk);
            OOFEMResultNew oofemResult = FEConnector.LaunchFEProgram(FEInputCreator.CreateInput(), lfk);
            LFKResult lfkErgebnis = new LFKResult(lfk);
            DataManager.Instance.Output.LFKErgebnisse.Add(lfk, lfkErgebnis);
            lfkErgebnis.OOFEMResult = oofemResult;
            FEAnalyzer analyzer = new FEAnalyzer();
            analyzer.Analyze(lfk);
            // Both flags are read after Analyze; each raises its own warning box, and the
            // calculation continues either way.
            if (lfkErgebnis.BewehrungsgradÜberschritten) {
                MessageBox.Show(@"Lastfallkombination """ + lfk.Name + @""":" + "\n" + @"Maximaler Bewehrungsgrad überschritten, siehe Ergebnisgrafik.", @"Bewehrungsgrad überschritten", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
            if (lfkErgebnis.DruckspannungÜberschritten) {
                MessageBox.Show(@"Lastfallkombination """ + lfk.Name + @""":" + "\n" + @"Zulässige Druckspannung im Beton überschritten.", @"Druckspannung überschritten", MessageBoxButton.OK, MessageBoxImage.Warning);
            }
        }


        /// <summary>
        /// Loads und Reactions sind auf vielen Objekten gecachte Values; hier werden sie für jede Kalkulation wieder auf null gesetzt.
        /// </summary>
        private void ResetLoads() {
            DataInput input = DataManager.Instance.Input;
            foreach (NodeModel node in input.UserNodes) {
                node.PunktLast.Reset();
            }
            foreach (EdgeModel edge in input.UserEdges) {
                edge.LinienLast.Reset();
            }
            foreach (SurfaceModel surface in input.UserSurfaces) {
                surface.SurfaceLoad.Reset();
            }

            // Triangle and vertex values are reset only when a mesh with triangles exists; the
            // vertex loop reads CurrentMesh without a check of its own.
            if (DataManager.Instance.Output.TriangleResult != null && DataManager.Instance.Output.TriangleResult.CurrentTriangles != null) {
                foreach (TriangleElement triangle in DataManager.Instance.Output.TriangleResult.CurrentTriangles.Values) {
                    triangle.LastDx = 0.0;
                }
                foreach (Vertex vertex in DataManager.Instance.Output.TriangleResult.CurrentMesh.Vertices) {
                    vertex.LastDx = 0.0;
                    vertex.LastDz = 0.0;
                }
            }
        }
    }
}
