/*
 * Builds the beam part of the FE input from the user's edges. Each edge that carries a beam model
 * becomes a BeamInput holding OOFEM material and cross-section text, with %id% left in both
 * strings for a number to be filled in later.
 */
using System.Collections.Generic;

namespace FELibrary {
    class BeamBuilder {

        public static List<BeamInput> GetBeams() {
            List<BeamInput> beamInputs= new List<BeamInput>();
            foreach (DataModel.EdgeModel edgeModel in CentralDataManager.DataManager.Instance.Input.UserEdges) {
                // Edges with no beam or spring, or with a spring model instead of a beam, are
                // skipped, so the result list can be empty.
                if (edgeModel.HasBeamOrSpring &&
                    edgeModel.BeamOrSpring is DataModel.BeamModel) {
                    // Process attributes. Ignore unit information which is not supported by OOFEM
                    BeamInput input = new BeamInput();
                    input.Edge = edgeModel;
                    input.Beam = edgeModel.BeamOrSpring as DataModel.BeamModel;

                    double betonE = input.Beam.BeamConcreteClass.Ecm;
                    // Dividing by 10000 turns an area of 300 cm² into 0.03 m².
                    double beamArea = input.Beam.A / 10000; // convert from cm^2 to m^2
                    // Dividing by 10^8 turns 50000 cm⁴ into 0.0005 m⁴.
                    double trägheitsmoment = input.Beam.Iy / 100000000; // convert from cm^4 to m^4

                    string materialString = string.Format("IsoLE %id% d 2.5 E {0} n 0.2 talpha 1.0", betonE);
                    // The e5 format writes 0.03 as 3.00000e-002.
                    string crossSectString = string.Format("SimpleCS %id% area {0:e5} Iy {1:e5} Iz 1 Ik 1 beamShearCoeff 1.e18 thick 0.54", beamArea, trägheitsmoment);

                    input.MaterialString = materialString;
                    input.CrossSectString = crossSectString;
                    input.RefNode = edgeModel.GetRefNode();

                    beamInputs.Add(input);
                }
            }
            return beamInputs;
        }
    }
}
