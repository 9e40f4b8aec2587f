/*
 * Pairs a BeamModel and an EdgeModel with a list of FEBeamValue entries, each holding As_main, My,
 * V1, Asw and a BeamValueType tag; Results is created on first read, so callers add to it
 * directly.
 */
using System;
using System.Collections.Generic;

using DataModel;

namespace CentralDataManager
{
    public class FEBeamResult : Util.PropertyChanged.ModelBase
    {
        private List<FEBeamValue> mResults;

        public BeamModel Beam { get; set; }

        public EdgeModel Edge { get; set; }

        public List<FEBeamValue> Results { 
            get
            {
                if (mResults == null)
                {
                    mResults = new List<FEBeamValue>();
                }
                return mResults; 
            }
        }
    }

    public class FEBeamValue
    {
        public double As_main { get; set; }
        public double My { get; set; }
        public double V1 { get; set; }
        public double Asw { get; set; }
        public BeamValueType Type { get; set; }
    }

}
