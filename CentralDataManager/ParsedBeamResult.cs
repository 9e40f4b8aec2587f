/*
 * Collects chart series for one beam: four public lists of doubles and a list of x-axis label
 * strings. All of them are created empty, so callers can append straight away.
 */
using System.Collections.Generic;

namespace CentralDataManager
{
    public class ParsedBeamResult
    {

        public List<double> AsmainBeamChartValues = new List<double>();
        public List<double> AswBeamChartValues = new List<double>();
        public List<double> V1BeamChartValues = new List<double>();
        public List<double> MyBeamChartValues = new List<double>();

        public List<string> XAxisLabels = new List<string>();


        public ParsedBeamResult()
        {

        }
    }
}
