using DataModel;
using System;
using System.Collections.Generic;

namespace CentralDataManager
{
    /// <summary>
    /// Cleans the shared input model held by DataManager.Instance.Input in place; every step
    /// mutates UserNodes, UserEdges and point loads directly.
    /// </summary>
    public class ModelCleaner
    {
        /// <summary>
        /// Der Abstand, den Knoten maximal überschreiten dürfen um noch vereinigt zu werden
        /// </summary>
        private double pointDistanceThreshold = 0.03;

        /// <summary>
        /// Der Abstand eines Knotens zu einer Kante, damit die Kante bei diesem Knoten noch geteilt wird
        /// </summary>
        private double pointOnEdgeThreshold = 0.03;

        /// <summary>
        /// Führt eine Reihe von Bereinigungsschritten durch, um Modellierungsfehler zu beseitigen
        /// (Vereinigen von doppelten Knoten, Vereinigen von doppelten Kanten, aufteilen von Kantenüberschneidenden Knoten)
        /// </summary>
        /// <param name="removeDoubleNodes">Knoten vereinigen</param>
        /// <param name="removeDoubleEdges">Doppelte Kanten vereinigen</param>
        /// <param name="findNodesOnEdges">Prüfen nach Knoten die auf Kanten liegen</param>
        public void CleanInputModel(bool removeDoubleNodes, bool removeDoubleEdges, bool findNodesOnEdges, bool findEdgeIntersections)
        {
            // Order matters: nodes are merged first so that edges that become identical afterwards
            // are caught by the duplicate-edge step, and splitting runs last on the reduced set.
            if (removeDoubleNodes) RemoveDoubleNodes();
            if (removeDoubleEdges) RemoveDoubleEdges();
            if (findNodesOnEdges) FindNodesOnEdges();
            if (findEdgeIntersections) EdgeCleaner.FindEdgeIntersections();
        }

        /// <summary>
        /// Alle Knoten die einen kleineren Abstand als der Schwellwert haben werden vereint.
        /// </summary>
        private void RemoveDoubleNodes()
        {
            DataInput input = DataManager.Instance.Input;
            NodeModel node1 = null;
            NodeModel node2 = null;
            var declinedPairs = new HashSet<Tuple<NodeModel, NodeModel>>();

            // Each merge changes UserNodes, which would break a running foreach, so after every
            // merge the scan starts again from the beginning; the cost is roughly quadratic per
            // merge.
            bool restart = true;
            while (restart)
            {
                restart = false;
                foreach (var n1 in input.UserNodes)
                {
                    foreach (var n2 in input.UserNodes)
                    {
                        // The threshold is inclusive; with 0.03 two nodes at (0,0) and (0.03,0)
                        // are merged, at (0.031,0) they are not.
                        if (n1 != n2 && !declinedPairs.Contains(Tuple.Create(n1, n2)) && DistanceBetweenPoints(n1.X, n1.Y, n2.X, n2.Y) <= pointDistanceThreshold)
                        {
                            node1 = n1;
                            node2 = n2;
                            restart = true;
                            break;
                        }
                    }

                    if (restart) break;
                }

                // UnifyNodes declines to merge nodes joined by an edge; such a pair stays in
                // UserNodes and is skipped by the following scans.
                if (restart && node1 != null && node2 != null)
                {
                    NodeCleaner.UnifyNodes(node1, node2);
                    if (input.UserNodes.Contains(node1) && input.UserNodes.Contains(node2)) declinedPairs.Add(Tuple.Create(node1, node2));
                }
            }
        }

        private void FindZeroLengthEdges()
        {
            foreach (var e in DataManager.Instance.Input.UserEdges)
            {
                if (e.StartNode != e.EndNode)
                {
                    if (e.StartNode == null || e.EndNode == null) continue;

                    var p1 = e.StartNode;
                    var p2 = e.EndNode;
                }
            }
        }

        /// <summary>
        /// Alle Kanten die andere Kanten und die selben Start- und Endknoten besitzen werden vereint.
        /// </summary>
        private void RemoveDoubleEdges()
        {
            DataInput input = DataManager.Instance.Input;
            EdgeModel edge1 = null;
            EdgeModel edge2 = null;

            // Same restart pattern as RemoveDoubleNodes: unifying edits UserEdges, so the scan
            // restarts after each unification.
            bool restart = true;
            while (restart)
            {
                restart = false;
                foreach (var e1 in input.UserEdges)
                {
                    foreach (var e2 in input.UserEdges)
                    {
                        if (e1 != e2)
                        {
                            // Direction is ignored: A→B and B→A count as the same edge.
                            if ((e1.StartNode == e2.StartNode && e1.EndNode == e2.EndNode)
                            ||  (e1.StartNode == e2.EndNode && e1.EndNode == e2.StartNode))
                            {
                                edge1 = e1;
                                edge2 = e2;
                                restart = true;
                                break;
                            }
                        }
                    }

                    if (restart) break;
                }

                // If UnifyDoubleEdge leaves both edges in UserEdges, the same pair is found again
                // and the loop repeats.
                if (restart && edge1 != null && edge2 != null)
                {
                    EdgeCleaner.UnifyDoubleEdge(edge1, edge2);
                }
            }
        }

        /// <summary>
        /// Alle Knoten, die auf der Linie einer Kante liegen, an dieser Stelle einfügen.
        /// </summary>
        private void FindNodesOnEdges()
        {
            DataInput input = DataManager.Instance.Input;
            bool restart = true;

            // Splitting adds and removes edges, so the scan restarts after each split until no
            // node lies on any edge.
            while (restart)
            {
                restart = false;
                foreach (var edge in input.UserEdges)
                {
                    foreach (var node in input.UserNodes)
                    {
                        // Assumes every edge has both StartNode and EndNode set; a null end would
                        // throw here.
                        if (node != edge.StartNode && node != edge.EndNode )
                        {
                            double l1 = DistanceBetweenPoints(edge.StartNode.X, edge.StartNode.Y, edge.EndNode.X, edge.EndNode.Y);
                            double l2 = DistanceBetweenPoints(node.X, node.Y, edge.StartNode.X, edge.StartNode.Y);
                            double l3 = DistanceBetweenPoints(node.X, node.Y, edge.EndNode.X, edge.EndNode.Y);

                            // The node's distance from the line of the edge, and the node lies
                            // between the ends when it is nearer to each end than the edge is
                            // long. Example: edge (0,0)-(4,0), node (2,0.02): distance 0.02,
                            // within 0.03, so the edge is split; node (2,0.1) is not on it.
                            var distance = Math.Abs((edge.EndNode.X - edge.StartNode.X) * (node.Y - edge.StartNode.Y) - (edge.EndNode.Y - edge.StartNode.Y) * (node.X - edge.StartNode.X)) / l1;

                            if (distance <= pointOnEdgeThreshold && l2 < l1 && l3 < l1)
                            {
                                EdgeCleaner.SplitEdgeAtNode(node, edge);
                                restart = true;
                                Console.WriteLine();
                                break;
                            }
                        }
                    }

                    if (restart) break;
                }
            }
        }

        /// <summary>
        /// Plain Euclidean distance in the X-Y plane.
        /// </summary>
        private double DistanceBetweenPoints(double x1, double y1, double x2, double y2)
        {
            var a = Math.Pow(x2 - x1, 2);
            var b = Math.Pow(y2 - y1, 2);
            return Math.Sqrt(a + b);
        }

    }
}
