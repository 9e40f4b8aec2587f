using DataModel;
using System;
using System.Linq;
using System.Collections.Generic;
using Util;
using TriangleNet.Geometry;

namespace CentralDataManager
{
    /// <summary>
    /// Sucht nach doppelten Kanten und vereint diese zu einer einzigen.
    /// </summary>
    public class EdgeCleaner
    {
        /// <summary>
        /// Vereint zwei Kanten miteinander: 
        /// Wenn von einer Kante Eigenschaften vorhanden sind, werden diese übernommen und die anderen Kante gelöscht. 
        /// Es wird angenommen, dass die beiden Kanten eine gleiche Position im Raum beschreiben ( also Start- und Endknoten stimmen genau überein)
        /// </summary>
        /// <param name="firstEdge"></param>
        /// <param name="secondEdge"></param>
        internal static void UnifyDoubleEdge(EdgeModel firstEdge, EdgeModel secondEdge)
        {
            // Same or missing edges need no merge.
            if(firstEdge == secondEdge || firstEdge == null || secondEdge == null)
            {
                //Es wurde dieselbe Kante 2 mal übergeben.. Kein Handlungsbedarf
                return;
            }

            int firstCount = CountEdgeProperties(firstEdge);
            int secondCount = CountEdgeProperties(secondEdge);

            // The edge with more properties survives; on a tie the first edge is kept.
            if(firstCount >= secondCount)
            {
                UnifyEdges(firstEdge, secondEdge);
            }
            else
            {
                UnifyEdges(secondEdge, firstEdge);
            }
        }

        /// <summary>
        /// Repeats a full scan after each split because splitting changes UserEdges, which would
        /// break the running enumerations; ends when no crossing pair remains.
        /// </summary>
        internal static void FindEdgeIntersections()
        {
            DataInput input = DataManager.Instance.Input;
            bool foundIntersections = true;

            EdgeModel firstEdge = null;
            EdgeModel secondEdge = null;


            Vector intersection = null;

            while (foundIntersections)
            {
                foundIntersections = false;
                foreach (EdgeModel edge in input.UserEdges)
                {
                    foreach (EdgeModel otherEdge in input.UserEdges)
                    {
                        // Edges sharing an end node meet there by construction and are not
                        // crossings.
                        if (edge != otherEdge && !edge.SharesStartOrEndpointWithEdge(otherEdge))
                        {

                            Vector p1 = new Vector(edge.StartNode.X, edge.StartNode.Y);
                            Vector p2 = new Vector(edge.EndNode.X, edge.EndNode.Y);

                            Vector q1 = new Vector(otherEdge.StartNode.X, otherEdge.StartNode.Y);
                            Vector q2 = new Vector(otherEdge.EndNode.X, otherEdge.EndNode.Y);

                            if (LineSegmentsIntersect(p1, p2, q1, q2, out intersection))
                            {
                                foundIntersections = true;
                                firstEdge = edge;
                                secondEdge = otherEdge;
                                break;
                            }
                        }
                    }

                    if (foundIntersections)
                    {
                        break;
                    }
                }
                if (foundIntersections)
                {
                    // Splitting both edges at the crossing gives them a shared node, so this pair
                    // is skipped on later passes.
                    InsertNodeAtIntersection(firstEdge, secondEdge, intersection);
                }
            }
        }

        private static void InsertNodeAtIntersection(EdgeModel firstEdge, EdgeModel secondEdge, Vector intersection)
        {
            NodeModel newNode = new NodeModel();
            newNode.X = intersection.X;
            newNode.Y = intersection.Y;
            DataManager.Instance.Input.UserNodes.Add(newNode);
            // The same new node ends both halves of each edge, joining the two edges at the
            // crossing.
            SplitEdgeAtNode(newNode, firstEdge);
            SplitEdgeAtNode(newNode, secondEdge);
        }


        /// <summary>
        /// Gibt true zurück, wenn sich zwei Linien schneiden. Wenn ja, wird der Punkt durch die Referenz zurück gegeben.
        /// </summary>
        /// <param name="p"></param>
        /// <param name="p2"></param>
        /// <param name="q"></param>
        /// <param name="q2"></param>
        /// <param name="intersection"></param>
        /// <param name="considerCollinearOverlapAsIntersect"></param>
        /// <returns></returns>
        internal static bool LineSegmentsIntersect(Vector p, Vector p2, Vector q, Vector q2, out Vector intersection,
            bool considerCollinearOverlapAsIntersect = false)
        {
            intersection = new Vector();

            Vector r = p2 - p;
            Vector s = q2 - q;
            double rxs = r.Cross(s);
            double qpxr = (q - p).Cross(r);

            // If r x s = 0 and (q - p) x r = 0, then the two lines are collinear.
            if ( rxs.IsZero() && qpxr.IsZero())
            {
                // 1. If either  0 <= (q - p) * r <= r * r or 0 <= (p - q) * s <= * s
                // then the two lines are overlapping,
                if (considerCollinearOverlapAsIntersect)
                    if ((0 <= (q - p) * r && (q - p) * r <= r * r) || (0 <= (p - q) * s && (p - q) * s <= s * s))
                        return true;

                // 2. If neither 0 <= (q - p) * r = r * r nor 0 <= (p - q) * s <= s * s
                // then the two lines are collinear but disjoint.
                // No need to implement this expression, as it follows from the expression above.
                return false;
            }

            // 3. If r x s = 0 and (q - p) x r != 0, then the two lines are parallel and non-intersecting.
            if (rxs.IsZero() && !qpxr.IsZero())
                return false;

            // t = (q - p) x s / (r x s)
            double t = (q - p).Cross(s) / rxs;

            // u = (q - p) x r / (r x s)

            double u = (q - p).Cross(r) / rxs;

            // 4. If r x s != 0 and 0 <= t <= 1 and 0 <= u <= 1
            // the two line segments meet at the point p + t r = q + u s.
            if (!rxs.IsZero() && (0 <= t && t <= 1) && (0 <= u && u <= 1))
            {
                // We can calculate the intersection point using either t or u.
                intersection = p + t * r;

                // An intersection was found.
                return true;
            }

            // 5. Otherwise, the two line segments are not parallel but do not intersect.
            return false;
        }

        /// <summary>
        /// Bearings are merged with OR, so a direction fixed on either edge stays fixed; loads and
        /// surfaces move to the surviving edge before the other is removed.
        /// </summary>
        private static void UnifyEdges(EdgeModel edgeToCopyTo, EdgeModel edgeToCopyFrom)
        {
            DataInput input = DataManager.Instance.Input;
            edgeToCopyTo.CurrentLager.Dx = edgeToCopyTo.CurrentLager.Dx || edgeToCopyFrom.CurrentLager.Dx;
            edgeToCopyTo.CurrentLager.Dz = edgeToCopyTo.CurrentLager.Dz || edgeToCopyFrom.CurrentLager.Dz;

            //Edgeloads tauschen
            foreach (Lastfall lf in input.Lastfälle)
            {
                foreach (Linienlast ll in lf.EdgeLoads)
                {
                    if (ll.Edge == edgeToCopyFrom)
                    {
                        ll.Edge = edgeToCopyTo;
                        ll.EdgeID = edgeToCopyTo.ID;
                    }
                }
            }

            foreach (SurfaceModel surf in input.UserSurfaces)
            {
                if (surf.SurfaceEdges.Contains(edgeToCopyFrom))
                {
                    // The kept edge takes the removed edge's place, so the edges stay in order.
                    surf.SurfaceEdges[surf.SurfaceEdges.IndexOf(edgeToCopyFrom)] = edgeToCopyTo;
                }
            }

            input.UserEdges.Remove(edgeToCopyFrom);
        }

        /// <summary>
        /// Zählt, an wie vielen Kantenlagerungen die gegebene kante teilnimmt oder beansprucht wird
        /// </summary>
        /// <param name="edge"></param>
        /// <returns></returns>
        private static int CountEdgeProperties(EdgeModel edge)
        {
            int count = 0;
            count += edge.HasBearing ? 1 : 0;

            //Kante in Fläche vorhanden?
            foreach (SurfaceModel surf in DataManager.Instance.Input.UserSurfaces)
            {
                if (surf.SurfaceEdges.Contains(edge))
                {
                    count++;
                }
            }

            //Kante in Linienlast vorhanden?
            foreach (Lastfall lf in DataManager.Instance.Input.Lastfälle)
            {
                foreach (Linienlast ll in lf.EdgeLoads)
                {
                    if (edge == ll.Edge)
                    {
                        count++;
                    }
                }
            }

            return count;
        }


       
        /// <summary>
        /// The original edge keeps its start node and ends at the inserted node; the new edge runs
        /// from the inserted node to the old end node.
        /// </summary>
        internal static void SplitEdgeAtNode(NodeModel nodeToInsert, EdgeModel originalEdge)
        {
            DataInput input = DataManager.Instance.Input;
            EdgeModel newEdge = new EdgeModel();
            newEdge.StartNode = nodeToInsert;
            newEdge.EndNode = originalEdge.EndNode;
            input.UserEdges.Add(newEdge);
            originalEdge.EndNode = nodeToInsert;

            newEdge.CurrentLager.Dx = originalEdge.CurrentLager.Dx;
            newEdge.CurrentLager.Dz = originalEdge.CurrentLager.Dz;
            // The beam or spring object is shared with the new edge, not copied.
            newEdge.BeamOrSpring = originalEdge.BeamOrSpring;

            //Add each edgeload that belongs to this edge to the new Edge..
            foreach (Lastfall lf in input.Lastfälle)
            {
                // Loads appended inside the loop raise Count, but they point at newEdge, so they
                // are checked and skipped rather than copied again.
                for (int i = 0; i < lf.EdgeLoads.Count; i++)
                {
                    Linienlast ll = lf.EdgeLoads[i];
                    if (ll.Edge == originalEdge)
                    {
                        Linienlast newLoad = new Linienlast();
                        newLoad.Edge = newEdge;
                        // The load is added before Dx and Dz are set, so listeners first see it
                        // without values.
                        lf.EdgeLoads.Add(newLoad);
                        newLoad.Dx = ll.Dx;
                        newLoad.Dz = ll.Dz;
                        newLoad.RichtungsbezugsTyp = ll.RichtungsbezugsTyp;
                    }
                }
            }

            //Add edge to all surfaces containing this edge
            // The new part goes beside the original part, on the side of the neighbour that
            // shares its end node, so the edges stay in order.
            foreach (SurfaceModel surf in input.UserSurfaces.Where(s => s.SurfaceEdges.Contains(originalEdge)))
            {
                int index = surf.SurfaceEdges.IndexOf(originalEdge);
                EdgeModel next = surf.SurfaceEdges[(index + 1) % surf.SurfaceEdges.Count];
                bool nextSharesEndNode = next.StartNode == newEdge.EndNode || next.EndNode == newEdge.EndNode;
                surf.SurfaceEdges.Insert(nextSharesEndNode ? index + 1 : index, newEdge);
            }
        }

    }
}
