/*
 * Plain data holder for one beam table row: five double values and a text PositionLabel, with no
 * logic of its own.
 */
using DataModel;
using Util;

namespace DocWriter
{
    class BeamTableResult
    {
        public double AsMain { get; set; }
        public double Asw { get; set; }
        public double Myd { get; set; }
        public double Ved { get; set; }
        public double Position { get; set; }
        public string PositionLabel { get; set; }
    }
}
