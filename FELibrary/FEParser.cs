/*
 * Turns the plain-text output of an OOFEM run into an OOFEMResultNew that holds node, element and
 * beam results keyed by id. Parse splits the text into lines and each line into
 * whitespace-separated tokens, then walks the lines once from a fixed start index, using the first
 * token to choose a handler. A small state machine carries the current section (an OOFEMFilePart)
 * and the most recently opened node, element or beam, so value lines such as dof, GP and stresses
 * are written into whichever header came before them. Reaction lines come after the element
 * section and write back into node records built earlier, first mapping spring node ids through
 * the central DataManager.
 */
using CentralDataManager;
using DataModel;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace FELibrary {

    internal class FEParser {
        /// <summary>
        /// Section the walker is currently in; it decides which handler gets shared first tokens
        /// such as GP, stresses and Node.
        /// </summary>
        enum OOFEMFilePart {
            NODES,
            ELEMENTS,
            BEAMS,
            REACTIONS
        }

        /// <summary>
        /// Number of leading lines skipped: the loop starts at this index of the split lines, so
        /// nothing above it is ever tokenized.
        /// </summary>
        private int oofemOutputStartLineIndex = 25;

        public OOFEMResultNew Parse(string oofemOutput) {
            OOFEMResultNew oofemResult = new OOFEMResultNew();
            // Lines are split only where the platform's newline sequence occurs, since
            // Environment.NewLine is used as the pattern.
            string[] splitted = Regex.Split(oofemOutput, Environment.NewLine);
            OOFEMFilePart part = OOFEMFilePart.NODES;
            // Turns true at the first element header and never goes back, so later Node lines are
            // no longer node headers and an R line can open the reaction section.
            bool elementSectionReached = false;
            OOFEMNodeResult node = null;
            OOFEMElementResult element = null;
            OOFEMBeamResult beam = null;
            // Holds 1, 2 or 3 for the last beam GP line labelled 1.1, 1.2 or 1.3; the next
            // stresses line is filed under that point. It is not reset per beam, so a stresses
            // line always takes the point from the latest GP line.
            int gpNumber = 1;
            int elementNumber = 0;
            // Maps the number read from each element header to its id; Add throws if the same
            // number appears twice.
            Dictionary<int, int> elementIdByNumber = new Dictionary<int, int>();
            for (int i = oofemOutputStartLineIndex; i < splitted.Length; i++) {
                // Trimming first keeps leading indentation from producing an empty first token,
                // and \s+ merges runs of spaces, so "  dof 1 d  0.5" becomes dof, 1, d, 0.5. A
                // blank line yields a single empty token and matches no branch.
                string[] splittedLine = Regex.Split(splitted[i].Trim(), @"\s+");
                // Node lines open a new node record only before any element header; after that,
                // Node lines are reaction lines, handled further down. The second token is the id,
                // and Add throws on a repeated id.
                if (splittedLine[0].Equals("Node") && !elementSectionReached) {
                    int id = int.Parse(splittedLine[1]);
                    part = OOFEMFilePart.NODES;
                    element = null;
                    node = new OOFEMNodeResult(id);
                    oofemResult.NodeResults.Add(id, node);
                }
                else if (splittedLine[0].Equals("element")) {
                    int id = int.Parse(splittedLine[1]);
                    // With a fourth token of "12)" the number read is 12; a one-character token
                    // becomes empty and int.Parse throws.
                    elementNumber = int.Parse(splittedLine[3].Remove(splittedLine[3].Length - 1)); // entferne abschließendes ")".
                    elementIdByNumber.Add(elementNumber, id);
                    part = OOFEMFilePart.ELEMENTS;
                    node = null;
                    elementSectionReached = true;
                    element = new OOFEMElementResult(id);
                    oofemResult.ElementResults.Add(id, element);
                }
                else if (splittedLine[0].Equals("beam")) {
                    // Beam headers carry their id in the third token, not the second as node and
                    // element headers do.
                    int id = int.Parse(splittedLine[2]);
                    part = OOFEMFilePart.BEAMS;
                    beam = new OOFEMBeamResult(id);
                    oofemResult.BeamResults.Add(id, beam);
                }
                else if (splittedLine[0].Equals("local") && splittedLine[1].Equals("displacements") && part == OOFEMFilePart.BEAMS) {
                    if (beam != null) {
                        beam.LocalDisplacements[0] = double.Parse(splittedLine[2], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[1] = double.Parse(splittedLine[3], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[2] = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[3] = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[4] = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[5] = double.Parse(splittedLine[7], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[6] = double.Parse(splittedLine[8], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[7] = double.Parse(splittedLine[9], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[8] = double.Parse(splittedLine[10], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[9] = double.Parse(splittedLine[11], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[10] = double.Parse(splittedLine[12], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalDisplacements[11] = double.Parse(splittedLine[13], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
                else if (splittedLine[0].Equals("local") && splittedLine[1].Equals("end") && splittedLine[2].Equals("forces") && part == OOFEMFilePart.BEAMS) {
                    if (beam != null) {
                        beam.LocalEndForces[0] = double.Parse(splittedLine[3], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[1] = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[2] = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[3] = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[4] = double.Parse(splittedLine[7], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[5] = double.Parse(splittedLine[8], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[6] = double.Parse(splittedLine[9], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[7] = double.Parse(splittedLine[10], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[8] = double.Parse(splittedLine[11], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[9] = double.Parse(splittedLine[12], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[10] = double.Parse(splittedLine[13], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.LocalEndForces[11] = double.Parse(splittedLine[14], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
                else if (splittedLine[0].Equals("GP") && part == OOFEMFilePart.BEAMS) {
                    if (splittedLine[1].Equals("1.1")) {
                        gpNumber = 1;
                        beam.Gp1Strains[0] = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Strains[1] = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Strains[2] = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Strains[3] = double.Parse(splittedLine[7], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Strains[4] = double.Parse(splittedLine[8], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Strains[5] = double.Parse(splittedLine[9], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (splittedLine[1].Equals("1.2")) {
                        gpNumber = 2;
                        beam.Gp2Strains[0] = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Strains[1] = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Strains[2] = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Strains[3] = double.Parse(splittedLine[7], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Strains[4] = double.Parse(splittedLine[8], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Strains[5] = double.Parse(splittedLine[9], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (splittedLine[1].Equals("1.3")) {
                        gpNumber = 3;
                        beam.Gp3Strains[0] = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Strains[1] = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Strains[2] = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Strains[3] = double.Parse(splittedLine[7], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Strains[4] = double.Parse(splittedLine[8], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Strains[5] = double.Parse(splittedLine[9], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
                else if (splittedLine[0].Equals("stresses") && part == OOFEMFilePart.BEAMS) {
                    if (gpNumber == 1) {
                        beam.Gp1Stresses[0] = double.Parse(splittedLine[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Stresses[1] = double.Parse(splittedLine[2], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Stresses[2] = double.Parse(splittedLine[3], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Stresses[3] = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Stresses[4] = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp1Stresses[5] = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (gpNumber == 2) {
                        beam.Gp2Stresses[0] = double.Parse(splittedLine[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Stresses[1] = double.Parse(splittedLine[2], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Stresses[2] = double.Parse(splittedLine[3], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Stresses[3] = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Stresses[4] = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp2Stresses[5] = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    else if (gpNumber == 3) {
                        beam.Gp3Stresses[0] = double.Parse(splittedLine[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Stresses[1] = double.Parse(splittedLine[2], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Stresses[2] = double.Parse(splittedLine[3], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Stresses[3] = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Stresses[4] = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                        beam.Gp3Stresses[5] = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                }
                else if (splittedLine[0].Equals("R") & elementSectionReached) {
                    part = OOFEMFilePart.REACTIONS;
                }
                else if (splittedLine[0].Equals("dof") && part == OOFEMFilePart.NODES) {
                    int dofNumber = int.Parse(splittedLine[1]);
                    double dofValue = 0;
                    // An unparsable value, or a line too short to have a fourth token, is stored
                    // as NaN instead of stopping the parse.
                    try {
                        dofValue = double.Parse(splittedLine[3], NumberStyles.Float, CultureInfo.InvariantCulture);
                    }
                    catch (Exception) {
                        dofValue = double.NaN;
                    }
                    // Dof lines before any node header are dropped, and dof numbers outside 1 to 6
                    // are ignored.
                    if (node != null) {
                        if (dofNumber == 1) {
                            node.Dof1.Value = dofValue;
                        }
                        else if (dofNumber == 2) {
                            node.Dof2.Value = dofValue;
                        }
                        else if (dofNumber == 3) {
                            node.Dof3.Value = dofValue;
                        }
                        else if (dofNumber == 4) {
                            node.Dof4.Value = dofValue;
                        }
                        else if (dofNumber == 5) {
                            node.Dof5.Value = dofValue;
                        }
                        else if (dofNumber == 6) {
                            node.Dof6.Value = dofValue;
                        }
                    }
                }
                else if (splittedLine[0].Equals("GP") && part == OOFEMFilePart.ELEMENTS) {
                    double st1 = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st2 = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st3 = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st4 = double.Parse(splittedLine[7], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st5 = double.Parse(splittedLine[8], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st6 = double.Parse(splittedLine[9], NumberStyles.Float, CultureInfo.InvariantCulture);
                    if (element != null) {
                        element.Strains[0] = st1;
                        element.Strains[1] = st2;
                        element.Strains[2] = st3;
                        element.Strains[3] = st4;
                        element.Strains[4] = st5;
                        element.Strains[5] = st6;
                        // The two extra slots are zeroed, so each GP line overwrites the whole
                        // array and only the last GP line of an element remains.
                        element.Strains[6] = 0.0;
                        element.Strains[7] = 0.0;
                    }
                }
                else if (splittedLine[0].Equals("stresses") && part == OOFEMFilePart.ELEMENTS) {
                    double st1 = double.Parse(splittedLine[1], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st2 = double.Parse(splittedLine[2], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st3 = double.Parse(splittedLine[3], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st4 = double.Parse(splittedLine[4], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st5 = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                    double st6 = double.Parse(splittedLine[6], NumberStyles.Float, CultureInfo.InvariantCulture);
                    if (element != null) {
                        element.Stresses[0] = st1;
                        element.Stresses[1] = st2;
                        element.Stresses[2] = st3;
                        element.Stresses[3] = st4;
                        element.Stresses[4] = st5;
                        element.Stresses[5] = st6;
                        element.Stresses[6] = 0.0;
                        element.Stresses[7] = 0.0;
                    }
                }
                else if (splittedLine[0].Equals("Node") && part == OOFEMFilePart.REACTIONS) {
                    int id = int.Parse(splittedLine[1]);
                    //Spring node id muss in im hier gebrauchten oofem node id umgerechnet werden
                    if (DataManager.Instance.Output.ConnectedNodeSpringIDs.ContainsKey(id)) {
                        //spring
                        id = DataManager.Instance.Output.ConnectedNodeSpringIDs[id];
                    }
                    int dofNumber = int.Parse(splittedLine[3]);

                    double reactionValue = double.Parse(splittedLine[5], NumberStyles.Float, CultureInfo.InvariantCulture);
                    // The node record must already exist from the node section; the reaction goes
                    // into the same dof entry that holds the displacement.
                    OOFEMNodeResult oofemNode = oofemResult.NodeResults[id];
                    if (oofemNode != null) {
                        if (dofNumber == 1) {
                            oofemNode.Dof1.Reaction = reactionValue;
                        }
                        else if (dofNumber == 2) {
                            oofemNode.Dof2.Reaction = reactionValue;
                        }
                        else if (dofNumber == 3) {
                            oofemNode.Dof3.Reaction = reactionValue;
                        }
                        else if (dofNumber == 4) {
                            oofemNode.Dof4.Reaction = reactionValue;
                        }
                        else if (dofNumber == 5) {
                            oofemNode.Dof5.Reaction = reactionValue;
                        }
                        else if (dofNumber == 6) {
                            oofemNode.Dof6.Reaction = reactionValue;
                        }
                    }
                    else {
                        throw new Exception("REACTIONS: Node mit ID nicht gefunden: " + id);
                    }
                }
            }
            // With 25 lines or fewer the loop never runs and the result is returned exactly as
            // constructed.
            return oofemResult;
        }

    }
}
