using CentralDataManager;
using NLog;
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
namespace FELibrary {
    /// <summary>
    /// Writes the solver input file, runs the solver as a separate process and parses its output
    /// file.
    /// </summary>
    class FEConnector {
        private static NLog.Logger logger = LogManager.GetCurrentClassLogger();

        private static string oofemStandardOutput = "";
        private static string oofemErrorOutput = "";

        /// <summary>
        /// Launches the finite-element-analysis program and returns result of the analyses
        /// </summary>
        /// <param name="inputText">
        ///  The contents for the analyses program's input file, including %OUTPUTFILE% place holder
        /// </param>
        /// <param name="lastfallOrLfk">
        /// the load case or load case combination for which the input text was generated. Is used for the file names and receives the raw result data.
        /// </param>
        /// <returns></returns>
        public static OOFEMResultNew LaunchFEProgram(string inputText, object lastfallOrLfk) {
            // A null argument throws here on GetType.
            if (!(lastfallOrLfk is DataModel.Lastfall) && !(lastfallOrLfk is DataModel.LastfallKombination)) {
                logger.Error("Wrong parmeter type in method LaunchFEProgram. lastfallOrLfk is of type " + lastfallOrLfk.GetType().Name);
                return new OOFEMResultNew();
            }
            string name;
            if (lastfallOrLfk is DataModel.Lastfall) {
                name = (lastfallOrLfk as DataModel.Lastfall).Name;
            } else {
                name = (lastfallOrLfk as DataModel.LastfallKombination).Name;
            }

            // Remove characters in file name that leads to errors in OOFem
            foreach (char invalidChar in Path.GetInvalidFileNameChars()) {
                name = name.Replace(invalidChar, '-');
            }
            name = name.Replace(' ', '_');
            string basePath = Util.Helpers.OblatoFileHelper.OblatoBasePath;
            string inputFileName = $"oofeminput_{name}.txt";
            string outputFileName = $"oofemoutput_{name}.txt";
            string inputPathAbsolute = Path.Combine(basePath, inputFileName);
            string outputPathAbsolute = Path.Combine(basePath, outputFileName);

            // The output path must be put into the text before it is written, because the solver
            // reads the target location from the input file.
            inputText = inputText.Replace("%OUTPUTFILE%", outputPathAbsolute);

            logger.Info("Creating OOFEM input file: " + inputPathAbsolute);
            File.WriteAllText(inputPathAbsolute, inputText);
            if (File.Exists(inputPathAbsolute)) {
                logger.Info("Starting OOFEM. Input: " + inputPathAbsolute + " Output: " + outputPathAbsolute);
                string rawResult = ExecuteFEProgram(inputPathAbsolute, outputPathAbsolute);
                if (lastfallOrLfk is DataModel.Lastfall) {
                    (lastfallOrLfk as DataModel.Lastfall).RawResultData = rawResult;
                } else {
                    (lastfallOrLfk as DataModel.LastfallKombination).RawResultData = rawResult;
                }
                // result is set to a result struct
                logger.Info("Parsing OOFEM result");
                OOFEMResultNew result = new FEParser().Parse(rawResult);
                logger.Info("Calculating Verformung");
                result.CalculateVerformung();
                // CalculateVerformung runs before MultiplyWithThickness.
                result.MultiplyWithThickness();
                logger.Info("OOFEM finished, returning result");
                return result;
            } else {
                logger.Error("Input file does not exist. Returning empty result");
                return new CentralDataManager.OOFEMResultNew();
            }
        }

        /// <summary>
        /// Launches the execution of the finite-element-analysis using OOFEM as FE-Program
        /// </summary>
        /// <param name="inputFile">
        /// specifies the file path to the input file
        /// </param>
        /// <param name="outputFileName">
        /// specifies the file where OOFEM stores the output to (including specific keyword)
        /// </param>
        /// <returns></returns>
        private static string ExecuteFEProgram(string inputFile, string outputFileName) {
            // create start info for OOFEM process and set it's working directory to the executables path
            ProcessStartInfo startInfo = new ProcessStartInfo();
            // This path is relative, so it depends on the current working directory.
            startInfo.FileName = @"oofem_2.4\oofem.exe";
            startInfo.Arguments = string.Format(@"-f ""{0}""", inputFile);
            startInfo.CreateNoWindow = true;
            startInfo.UseShellExecute = false;
            startInfo.RedirectStandardError = true;
            startInfo.RedirectStandardOutput = true;

            // create OOFEM process using the starting information
            Process OofemProcess = new Process();
            OofemProcess.EnableRaisingEvents = true;
            OofemProcess.StartInfo = startInfo;
            OofemProcess.OutputDataReceived += OofemProcess_OutputDataReceived;
            OofemProcess.ErrorDataReceived += OofemProcess_ErrorDataReceived;
            // Both buffers are static and are reset for every run, so concurrent runs would mix
            // their output.
            oofemStandardOutput = "";
            oofemErrorOutput = "";

            // Open the external OOFEM process
            String output = "";
            OofemProcess.Start();
            // Both streams are read asynchronously, so a full pipe never blocks the solver.
            OofemProcess.BeginOutputReadLine();
            OofemProcess.BeginErrorReadLine();

            try {
                OofemProcess.WaitForExit();
            } catch(Exception e) {
                logger.Error(e, "Error while executing OOFEM");
            }

            // Read result string from output file if OOFEM did not crash, otherwise not
            if (OofemProcess.ExitCode == 0) {
                logger.Info("OOFEM finished with exit code 0");
                logger.Info("OOFEM Output:\n" + oofemStandardOutput);

                // If outputFileName is already absolute, Path.Combine returns it unchanged, so the
                // executable directory only matters for relative names.
                string outputPath = Path.Combine(System.IO.Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), outputFileName);
                if (File.Exists(outputPath)) {
                    logger.Info("Reading OOFEM result file");
                    output = File.ReadAllText(outputPath);
                } else {
                    MessageBox.Show($"Leider ist bei der Berechnung ein Fehler aufgetreten, da das Rechenergebnis nicht abgerufen werden konnte. Bitte kontaktieren Sie den Softwarehersteller", "Fehler bei der Berechnung", MessageBoxButton.OK, MessageBoxImage.Error);
                    logger.Info("Could not find OOFEM output file");
                }
            } else {
                logger.Error($"OOFEM finished with exit code {OofemProcess.ExitCode}.\nError output: {oofemErrorOutput}");
                MessageBox.Show($"Leider ist bei der Berechnung ein Fehler aufgetreten", "Fehler");
            }
            OofemProcess.Dispose();
            // On any failure an empty string is returned and is passed on to the parser.
            return output;
        }

        // send std out to local var so it can be logged after finish
        private static void OofemProcess_ErrorDataReceived(object sender, DataReceivedEventArgs e) {
            // e.Data is null at the end of the stream, which adds an extra trailing newline.
            oofemErrorOutput += e.Data + "\n";
        }

        private static void OofemProcess_OutputDataReceived(object sender, DataReceivedEventArgs e) {
            oofemStandardOutput += e.Data + "\n";
        }
    }
}
