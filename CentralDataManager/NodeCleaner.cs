using DataModel;
using System;
using System.Collections.Generic;

namespace CentralDataManager
{
    /// <summary>
    /// Merges two nodes into one, keeping the node that carries more model information.
    /// </summary>
    internal class NodeCleaner
    {
        /// <summary>
        /// Vereinigt zwei Knoten miteinander wenn es keine Kante zwischen ihnen gibt.
        /// Der Knoton der mehr Eigenschaften hat bleibt dabei bestehen.
        /// </summary>
        /// <param name="firstNode">Der erste Knoten</param>
        /// <param name="secondNode">Der zweite Knoten</param>
        internal static void UnifyNodes(NodeModel firstNode, NodeModel secondNode)
        {
            // A node merged with itself would remove itself from UserNodes.
            if (firstNode == secondNode) return;

            DataInput input = DataManager.Instance.Input;

            //Sollten die Knoten durch eine Kante verbunden sein, werden sie nicht vereint
            foreach (var edge in input.UserEdges)
            {
                // Direction does not matter; nodes joined by any edge are never merged, since that
                // edge would collapse to zero length.
                if ((edge.StartNode == firstNode && edge.EndNode == secondNode)
                    || (edge.EndNode == firstNode && edge.StartNode == secondNode))
                {
                    return;
                }
            }

            int firstNodeProperties = CountNodeProperties(firstNode);
            int secondNodeProperties = CountNodeProperties(secondNode);

            NodeModel copyFromNode, copyToNode;

            // Ties in property count fall back to the node with more integer coordinates; a
            // further tie keeps secondNode.
            if (firstNodeProperties > secondNodeProperties)
            {
                copyToNode = firstNode;
                copyFromNode = secondNode;
            }
            else if (secondNodeProperties > firstNodeProperties)
            {
                copyToNode = secondNode;
                copyFromNode = firstNode;
            }
            else if (AmountOfIntegerCoordinates(firstNode) > AmountOfIntegerCoordinates(secondNode))
            {
                copyToNode = firstNode;
                copyFromNode = secondNode;
            }
            else
            {
                copyToNode = secondNode;
                copyFromNode = firstNode;
            }

            MergeNodes(copyToNode, copyFromNode);
        }

        /// <summary>
        /// Überträgt alle Eigenschaften eines Knotens zu einem anderen und vereinigt damit beide.
        /// </summary>
        /// <param name="copyToNode">Der Knoten zu dem die Eigenschaften übertragen werden</param>
        /// <param name="copyFromNode">Der Knoten von welchem die Eigenschaften kommen</param>
        private static void MergeNodes(NodeModel copyToNode, NodeModel copyFromNode)
        {
            // Supports are combined by OR: the kept node is restrained in Dx or Dz if either node
            // was.
            copyToNode.CurrentLager.Dx = copyToNode.CurrentLager.Dx || copyFromNode.CurrentLager.Dx;
            copyToNode.CurrentLager.Dz = copyToNode.CurrentLager.Dz || copyFromNode.CurrentLager.Dz;

            //update on Lastfälle
            foreach (var lf in DataManager.Instance.Input.Lastfälle)
            {
                // Point loads are moved to the kept node, so load totals per load case stay the
                // same.
                foreach (var pl in lf.PointLoads)
                {
                    if (pl.Node == copyFromNode)
                    {
                        pl.Node = copyToNode;
                        pl.NodeID = copyToNode.ID;
                    }
                }
            }

            //update on Edges
            for (int i = copyFromNode.ConnectedEdges.Count - 1; i >= 0; i--)
            {
                
                var e = copyFromNode.ConnectedEdges[i];

                // An edge with both ends on copyFromNode only has its start reassigned.
                if (e.StartNode == copyFromNode)
                {
                    e.StartNode = copyToNode;
                }
                else if (e.EndNode == copyFromNode)
                {
                    e.EndNode = copyToNode;
                }
            }

            // Removed last so loads and edges no longer point at it.
            DataManager.Instance.Input.UserNodes.Remove(copyFromNode);
        }

        /// <summary>
        /// Zählt wieviele Koordinaten eines Knotens einen Ganzzahligen Wert haben.
        /// </summary>
        private static int AmountOfIntegerCoordinates(NodeModel node)
        {
            int value = 0;

            // Exact test: 3.0 counts, 3.0000001 does not. X uses 1.0 and Y uses 1; both are the
            // same double modulus.
            if (Math.Abs(node.X % 1.0) <= double.Epsilon) value++;
            if (Math.Abs(node.Y % 1) <= double.Epsilon) value++;

            return value;
        }

        /// <summary>
        /// Zählt anhand der Anzahl der verbundenen Kanten, der Anzahl der Lagerungen sowie der Anzahl der Punktlasten
        /// wieviele herausgehobene Eigenschaften ein Kettenpunkt hat.
        /// </summary>
        private static int CountNodeProperties(NodeModel node)
        {
            int properties = 0;

            // Each connected edge, a support and each point load in any load case count one each;
            // e.g. 2 edges, a support and one load give 4.
            properties += node.ConnectedEdges.Count;

            properties += node.HasBearing ? 1 : 0;

            foreach (var lf in DataManager.Instance.Input.Lastfälle)
            {
                foreach (var pl in lf.PointLoads)
                {
                    if (node == pl.Node) properties++;
                }
            }

            return properties;
        }
        
    }
}
