/*
 * Holds the data for one beam edge: the edge and its beam model, the OOFEM material and
 * cross-section lines, a reference point and a list of beam element IDs.
 */
using CentralDataManager;
using System.Collections.Generic;
using System.Windows;

namespace FELibrary {
    class BeamInput {
        public DataModel.EdgeModel Edge { get; internal set; }
        public DataModel.BeamModel Beam { get; internal set; }
        public string MaterialString { get; internal set; }
        public string CrossSectString { get; internal set; }
        public Point RefNode { get; internal set; }
        /// <summary>
        /// The list is created with the object and has no setter, so callers fill this same list
        /// rather than replacing it.
        /// </summary>
        public List<int> BeamElementIds { get { return mBeamElementIds; } }

        #region Privates

        List<int> mBeamElementIds = new List<int>();
        #endregion
    }
}
