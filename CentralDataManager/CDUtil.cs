/*
 * Static helpers that turn stored solver output into chart and display values, looking up
 * per-element beam results and nodal reactions through DataManager.Instance for a load case
 * (Lastfall) or a load case combination (LastfallKombination). The object-typed overloads dispatch
 * on the runtime type to the typed ones. GetAllEdgeReactions and GetAllNodeReactions call those
 * overloads for each supported edge or node of the input. Edge reactions are read at the solver
 * node IDs from GetEdgePointIDs, which are mesh vertex IDs plus one. All reactions are scaled by
 * 1000, and edge points that are not spring end nodes are also divided by their tributary length.
 */
using DataModel;
using System;
using System.Windows;
using System.Collections.Generic;
using System.Linq;
using Util;
using TriangleNet.Geometry;

namespace CentralDataManager
{
    public class CDUtil
    {

        /// <summary>
        /// Gibt true zurück, wenn für diese edge schon eine Linienlast in einem Lastfall gesetzt ist.
        /// </summary>
        /// <param name="edge"></param>
        /// <returns></returns>
        public static bool EdgeHasLoad(EdgeModel edge)
        {
            // Scans every load case's edge loads and returns at the first one whose Edge compares
            // equal with ==; with no load cases or no match the result is false.
            foreach (Lastfall lastfall in DataManager.Instance.Input.Lastfälle)
            {
                foreach (Linienlast ll in lastfall.EdgeLoads)
                {
                    if (ll.Edge == edge)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        public static ParsedBeamResult GetBeamResultForBeam(EdgeModel edge, LastfallKombination lfk)
        {
            // Fills four parallel chart series plus one x-axis label per charted entry, so all
            // five lists always end up with the same length.
            ParsedBeamResult parsedBeamResult = new ParsedBeamResult();

            FEBeamResult result;

            // Neither lookup is checked first: the combination must have stored results and the
            // edge ID must appear among its beam results.
            result = DataManager.Instance.Output.LFKErgebnisse[lfk].FEResult.FEBeamResults[edge.ID];

            double xPos = 0;
            // Results come in groups of five per element, so Count/5 (integer division) is the
            // element count and intervalSize is one element's length; e.g. length 4 with 10
            // results gives 4 / 2 = 2.
            double intervalSize = (edge.Length / (result.Results.Count/5)); // es kommt pro OOFEM Element an Endknoten, Mitte, Startknoten

            // The index is one-based so that i%5 marks positions inside each group of five. Trace
            // with 10 results and length L: i=1 and i=6 are charted as group starts, i=9 is
            // charted as the next-to-last entry, and every other index continues before the label
            // step, giving labels 0, L/2 and L.
            for (int i = 1; i < result.Results.Count + 1; i++)
            {
                FEBeamValue currentValue = result.Results[i-1];
                double asMain = currentValue.As_main;
                // Entries of type OBEN_ZUG are negated, so on the chart they differ from the other
                // type by sign.
                if (currentValue.Type == BeamValueType.OBEN_ZUG)
                {
                    asMain = -1 * asMain;
                }
                // The next-to-last entry is always charted, closing the curve at the beam end;
                // when Count is a multiple of five, i == Count is then skipped by the test below.
                if(i == result.Results.Count -1)
                {
                    parsedBeamResult.AsmainBeamChartValues.Add(asMain);
                    parsedBeamResult.AswBeamChartValues.Add(currentValue.Asw);
                    // Shear and moment are multiplied by 1000 for the chart, the same factor the
                    // reaction methods below apply.
                    parsedBeamResult.V1BeamChartValues.Add(currentValue.V1 * 1000);
                    parsedBeamResult.MyBeamChartValues.Add(currentValue.My * 1000);
                }
                else
                {
                    // Only the first entry of each group of five feeds the chart; the other
                    // entries are skipped.
                    if (i%5 == 0)
                    {
                        continue;
                    }
                    else if(i-(i/5)*5==1)
                    {
                        parsedBeamResult.AsmainBeamChartValues.Add(asMain);
                        parsedBeamResult.AswBeamChartValues.Add(currentValue.Asw);
                        parsedBeamResult.V1BeamChartValues.Add(currentValue.V1 * 1000);
                        parsedBeamResult.MyBeamChartValues.Add(currentValue.My * 1000);
                    }
                    else
                    {
                        continue;
                    }
                }
                // One label per charted value; xPos advances by one element each time, so the
                // last label is the beam length.
                parsedBeamResult.XAxisLabels.Add(Math.Round(xPos, 2).ToString());


                xPos += intervalSize;
            }

            return parsedBeamResult;
        }



        /// <summary>
        /// Gibt ein Dictionary zurück, bei dem der Key der Wert auf ein verformungsloses System bezogen ist.
        /// So kann man grafisch Werte gut darstellen, verliert aber die Information über den Wert des Tragwerks.
        /// Das muss man separat betrachten
        /// </summary>
        /// <returns></returns>
        public static Dictionary<EdgeModel, List<double>> GetAllEdgeReactions(object lastfallOrLfk, AxisType axis)
        {
            Dictionary<EdgeModel, List<double>> edgeReactionDict = new Dictionary<EdgeModel, List<double>>();
            // An edge counts as supported when it has a bearing or carries a SpringModel in
            // BeamOrSpring; an edge with another kind of BeamOrSpring and no bearing is left out.
            // Dictionary.Add throws if the same edge object appears twice in UserEdges.
            List<EdgeModel> supportedEdges = DataManager.Instance.Input.UserEdges.Where(e => e.HasBearing || (e.HasBeamOrSpring && e.BeamOrSpring is SpringModel)).ToList();

            if (supportedEdges.Count > 0)
            {
                foreach (EdgeModel edge in supportedEdges)
                {
                    // Only the reaction values are kept; the solver point IDs used as keys are
                    // dropped.
                    edgeReactionDict.Add(edge, GetReactionsForEdge(edge, lastfallOrLfk, axis).Values.ToList());
                }
            }

            return edgeReactionDict;
        }

        /// <summary>
        /// Gibt ein Dictionary zurück, bei dem der Key der Wert auf ein verformungsloses System bezogen is.
        /// </summary>
        /// <param name="axis"></param>
        /// <returns></returns>
        public static Dictionary<NodeModel, double> GetAllNodeReactions(object lastfallOrLfk, AxisType axis)
        {
            Dictionary<NodeModel, double> nodeReactionDict = new Dictionary<NodeModel, double>();
            // Nodes with a bearing or a spring are supported; each gets one value from
            // GetReactionForNode, which is 0 for a load case or combination without stored
            // results.
            List<NodeModel> supportedNodes = DataManager.Instance.Input.UserNodes.Where(n => n.HasBearing || n.HasSpring).ToList();

            if (supportedNodes.Count > 0)
            {
                foreach (NodeModel node in supportedNodes)
                {
                    nodeReactionDict.Add(node, GetReactionForNode(node, lastfallOrLfk, axis));
                }
            }

            return nodeReactionDict;
        }

        public static Dictionary<int, double> GetReactionsForEdge(EdgeModel edge, object lastfallOrLfk, AxisType axis)
        {
            // Dispatches on the runtime type so callers may pass either kind of load case; a null
            // argument matches neither branch.
            if(lastfallOrLfk is Lastfall)
            {
                return GetReactionsForEdge(edge, (Lastfall)lastfallOrLfk, axis);
            }
            else if(lastfallOrLfk is LastfallKombination)
            {
                return GetReactionsForEdge(edge, (LastfallKombination)lastfallOrLfk, axis);
            }

            // Callers such as GetAllEdgeReactions call .Values on the result, so an unknown
            // type there throws.
            return null;
        }

        public static Dictionary<int, double> GetReactionsForEdge(EdgeModel edge, Lastfall lastfall, AxisType axis)
        {
            Dictionary<int, double> reactions = new Dictionary<int, double>();
            DataManager man = DataManager.Instance;
            // A load case without stored results yields an empty dictionary instead of a failed
            // lookup.
            if (lastfall != null && !man.Output.LastfallErgebnisse.ContainsKey(lastfall))
            {
                return reactions;
            }
            List<int> pointIDs = GetEdgePointIDs(edge);
            // Inner vertices split the edge into equal parts, so the spacing is the length over
            // their count plus one; e.g. length 2 with 3 inner vertices gives 0.5.
            double intervalSize = edge.Length / (edge.SegmentInnerVertices.Count + 1);


            for (int i = 0; i < pointIDs.Count; i++)
            {
                int pointID = pointIDs[i];
                // NodeResults is indexed with the shifted IDs produced by GetEdgePointIDs.
                OOFEMNodeResult result = man.Output.LastfallErgebnisse[lastfall].OOFEMResult.NodeResults[pointID];
                double value;
                // Dof1 holds the X reaction; any other axis value reads Dof2.
                if (axis == AxisType.X)
                {
                    value = result.Dof1.Reaction;
                }
                else
                {
                    value = result.Dof2.Reaction;
                }
                // Only the first and last points map to the edge's nodes; inner mesh points get
                // null and always take the distributed branch.
                NodeModel node = i == 0 ? edge.StartNode : (i == pointIDs.Count - 1 ? edge.EndNode : null);
                // A spring at an end node gives a point reaction, so its value is only scaled by
                // 1000 and not divided by a length.
                if (node != null && node.HasSpring)
                {
                    reactions.Add(pointID, value * 1000);
                }
                else
                {
                    // End points have only half an interval of tributary length, so their nodal
                    // reaction is divided by half the interval. Example: 5 kN raw at an end with
                    // 0.5 m spacing gives 5*1000/(0.5/2) = 20000.
                    if (i == 0 || i == pointIDs.Count - 1)
                    {
                        reactions.Add(pointID, value * 1000 / (intervalSize / 2));
                    }
                    else
                    {
                        reactions.Add(pointID, value * 1000 / intervalSize);
                    }
                }
            }

            return reactions;
        }

        /// <summary>
        /// Same computation as the Lastfall overload, but the results come from LFKErgebnisse; a
        /// change to the scaling has to be made in both.
        /// </summary>
        public static Dictionary<int, double> GetReactionsForEdge(EdgeModel edge, LastfallKombination lfk, AxisType axis)
        {
            Dictionary<int, double> reactions = new Dictionary<int, double>();
            DataManager man = DataManager.Instance;
            if (lfk != null && !man.Output.LFKErgebnisse.ContainsKey(lfk))
            {
                return reactions;
            }
            List<int> pointIDs = GetEdgePointIDs(edge);
            double intervalSize = edge.Length / (edge.SegmentInnerVertices.Count + 1);


            for (int i = 0; i < pointIDs.Count; i++)
            {
                int pointID = pointIDs[i];
                OOFEMNodeResult result = man.Output.LFKErgebnisse[lfk].OOFEMResult.NodeResults[pointID];
                double value;
                if (axis == AxisType.X)
                {
                    value = result.Dof1.Reaction;
                }
                else
                {
                    value = result.Dof2.Reaction;
                }

                NodeModel node = i == 0 ? edge.StartNode : (i == pointIDs.Count - 1 ? edge.EndNode : null);
                if (node != null && node.HasSpring)
                { /* Das ist eine Feder. */
                    reactions.Add(pointID, value * 1000);
                }
                else
                {
                    if (i == 0 || i == pointIDs.Count - 1)
                    {
                        reactions.Add(pointID, value * 1000 / (intervalSize / 2));
                    }
                    else
                    {
                        reactions.Add(pointID, value * 1000 / intervalSize);
                    }
                }
            }

            return reactions;
        }

        /// <summary>
        /// Builds solver node IDs in edge order: start node, inner vertices in stored order, end
        /// node. A null edge gives an empty list and an edge without inner vertices gives two IDs.
        /// </summary>
        public static List<int> GetEdgePointIDs(EdgeModel edge)
        {
            List<int> ids = new List<int>();

            if(edge != null)
            {
                // Vertex IDs are shifted by one to match the node numbering used in the solver
                // results.
                ids.Add(edge.StartNode.TriVertex.ID + 1);
                foreach (Vertex item in edge.SegmentInnerVertices)
                {
                    ids.Add(item.ID + 1);
                }
                ids.Add(edge.EndNode.TriVertex.ID + 1);
            }

            return ids;
        }

        /// <summary>
        /// Null or any other type returns 0, so such an argument shows up as a zero reaction rather
        /// than an error.
        /// </summary>
        public static double GetReactionForNode(NodeModel node, object lastfallOrLfk, AxisType axis)
        {
            if (lastfallOrLfk is Lastfall)
            {
                return GetReactionForNode(node, (Lastfall)lastfallOrLfk, axis);
            }
            else if (lastfallOrLfk is LastfallKombination)
            {
                return GetReactionForNode(node, (LastfallKombination)lastfallOrLfk, axis);
            }

            return 0;
        }

        public static double GetReactionForNode(NodeModel node, Lastfall lastfall, AxisType axis)
        {
            DataManager man = DataManager.Instance;
            // A load case without stored results yields 0.
            if (lastfall != null && !man.Output.LastfallErgebnisse.ContainsKey(lastfall))
            {
                return 0;
            }
            // Throws if the node's vertex has no solver result; only nodes with bearing or spring
            // are expected here.
            OOFEMNodeResult result = man.Output.LastfallErgebnisse[lastfall].OOFEMResult.NodeResults[node.TriVertex.ID + 1];

            double retval = 0;
            if (axis == AxisType.X)
            {
                // Node reactions are point values and are only scaled by 1000, unlike the
                // distributed edge reactions, which are also divided by a length.
                retval = result.Dof1.Reaction * 1000;
            }
            else
            {
                retval = result.Dof2.Reaction * 1000;
            }

            return retval;
        }

        /// <summary>
        /// Mirrors the Lastfall overload, reading the combination's results from LFKErgebnisse.
        /// </summary>
        public static double GetReactionForNode(NodeModel node, LastfallKombination lfk, AxisType axis)
        {
            DataManager man = DataManager.Instance;
            if (lfk != null && !man.Output.LFKErgebnisse.ContainsKey(lfk))
            {
                return 0;
            }
            OOFEMNodeResult result = man.Output.LFKErgebnisse[lfk].OOFEMResult.NodeResults[node.TriVertex.ID + 1];

            double retval = 0;
            if (axis == AxisType.X)
            {
                retval = result.Dof1.Reaction * 1000;
            }
            else
            {
                retval = result.Dof2.Reaction * 1000;
            }

            return retval;
        }

    }
}
