/*
 * Transfers user-defined loads, springs, beams and bearings from the input model onto the mesh
 * vertices and triangles held by the data manager. Point loads go straight to a node's vertex.
 * Line loads become per-segment forces through calculateLoad and are split between an edge's end
 * vertices (half a segment each) and its inner vertices (a full segment each). Surface loads reach
 * triangles through the surface that contains each triangle's centroid. Every load is scaled by a
 * safety factor and added with +=, so the code relies on TriVertex and SegmentInnerVertices
 * already being set by the triangulation, and repeated calls add up.
 */
using CentralDataManager;
using DataModel;
using System;
using System.Linq;
using TriangleNet.Geometry;
using Util;

namespace FELibrary
{
    internal class FEStratifier
    {
        /// <summary>
        /// A single load case enters unscaled, with a factor of 1.0.
        /// </summary>
        public void StratifyLoads(Lastfall lastfall)
        {
            StratifyLoads(lastfall, 1.0);
        }

        public void StratifyLoads(LastfallKombination lfk)
        {
            // Each load case of the combination is stratified in turn with its own factor, and
            // because every step adds with +=, the cases superpose on the same vertices. For
            // example, factors 1.35 and 1.5 make each case contribute its load times its own
            // factor.
            foreach (LastfallMitFaktor lf in lfk.LastfälleMitFaktor)
            {
                StratifyLoads(lf.CurrentLastfall, lf.Sicherheitsfaktor);
            }
        }

        public void ApplySprings()
        {
            // Node springs are copied as given, while edge springs are spread per unit length over
            // the vertices of the edge's segments.
            foreach (NodeModel node in DataManager.Instance.Input.UserNodes)
            {
                Vertex regularNode = node.TriVertex;
                // Nodes that have no mesh vertex are skipped.
                if (regularNode == null)
                    continue;
                if (node.HasSpring)
                {
                    regularNode.HasSpring = true;
                    regularNode.StiffnessFz = node.Spring.StiffnessFz;
                    regularNode.StiffnessFx = node.Spring.StiffnessFx;
                }
                else
                {
                    // Edge springs add their shares below, afresh for every load case.
                    regularNode.StiffnessFz = 0;
                    regularNode.StiffnessFx = 0;
                }
            }
            foreach (EdgeModel edge in DataManager.Instance.Input.UserEdges)
            {
                if (!edge.HasBeamOrSpring)
                    continue;
                if (edge.BeamOrSpring is SpringModel)
                {
                    SpringModel spring = edge.BeamOrSpring as SpringModel;
                    Vertex startNode = edge.StartNode.TriVertex;
                    // Edge spring stiffness is per unit length, so each vertex gets stiffness
                    // times the length it represents. For example, an edge of length 6 with 2
                    // inner vertices has 3 segments of 2, so each inner vertex gets k·2 and each
                    // end vertex k·1.
                    double segmentLength = edge.Length / (edge.SegmentInnerVertices.Count + 1);
                    // A node with its own spring keeps that value, and edge shares are added only
                    // to nodes without one.
                    if (edge.StartNode.HasSpring == false)
                    {
                        startNode.HasSpring = true;
                        // End vertices carry only half a segment's worth of spring, as each end
                        // touches a single segment; a corner of two spring edges gets both.
                        startNode.StiffnessFz += spring.StiffnessFz * segmentLength / 2;
                        startNode.StiffnessFx += spring.StiffnessFx * segmentLength / 2;
                    }
                    if (edge.EndNode.HasSpring == false)
                    {
                        Vertex endNode = edge.EndNode.TriVertex;
                        endNode.HasSpring = true;
                        endNode.StiffnessFz += spring.StiffnessFz * segmentLength / 2;
                        endNode.StiffnessFx += spring.StiffnessFx * segmentLength / 2;
                    }
                    foreach (Vertex springNode in edge.SegmentInnerVertices)
                    {
                        springNode.HasSpring = true;
                        // Inner vertices take a full segment's share.
                        springNode.StiffnessFz = spring.StiffnessFz * segmentLength;
                        springNode.StiffnessFx = spring.StiffnessFx * segmentLength;
                    }
                }
            }
        }

        public void ApplyBeams()
        {
            // Every vertex on a beam edge is flagged, including both ends and all inner vertices.
            foreach (EdgeModel edge in DataManager.Instance.Input.UserEdges)
            {
                if (!edge.HasBeamOrSpring)
                    continue;
                if (edge.BeamOrSpring is BeamModel)
                {
                    edge.StartNode.TriVertex.HasBeam = true;
                    edge.EndNode.TriVertex.HasBeam = true;
                    foreach (Vertex innerVertex in edge.SegmentInnerVertices)
                    {
                        innerVertex.HasBeam = true;
                    }
                }
            }
        }

        public void StratifyBearings()
        {
            // Bearing flags are ORed, so a vertex is fixed in a direction if its node or any edge
            // touching it fixes that direction. Nothing here clears a flag that is already set.
            foreach (NodeModel node in DataManager.Instance.Input.UserNodes)
            {
                Vertex normalNode = node.TriVertex;
                if (normalNode == null)
                    continue;
                normalNode.LagerDx = normalNode.LagerDx || node.CurrentLager.Dx;
                normalNode.LagerDz = normalNode.LagerDz || node.CurrentLager.Dz;
            }
            foreach (EdgeModel edge in DataManager.Instance.Input.UserEdges)
            {
                Vertex startNode = edge.StartNode.TriVertex;
                Vertex endNode = edge.EndNode.TriVertex;
                startNode.LagerDx = startNode.LagerDx || edge.CurrentLager.Dx;
                startNode.LagerDz = startNode.LagerDz || edge.CurrentLager.Dz;
                endNode.LagerDx = endNode.LagerDx || edge.CurrentLager.Dx;
                endNode.LagerDz = endNode.LagerDz || edge.CurrentLager.Dz;
                foreach (Vertex innerNode in edge.SegmentInnerVertices)
                {
                    innerNode.LagerDx = innerNode.LagerDx || edge.CurrentLager.Dx;
                    innerNode.LagerDz = innerNode.LagerDz || edge.CurrentLager.Dz;
                }
            }
        }

        private void StratifyLoads(Lastfall lastfall, double sicherheitsfaktor)
        {
            // Point, edge and body loads are applied in that order, and the body step also sets
            // each triangle's concrete data.
            StratifyPointLoads(lastfall, sicherheitsfaktor);
            StratifyEdgeLoads(lastfall, sicherheitsfaktor);
            StratifyBodyLoads(lastfall, sicherheitsfaktor);
        }

        private void StratifyPointLoads(Lastfall lastfall, double sicherheitsfaktor)
        {
            foreach (Punktlast load in lastfall.PointLoads)
            {
                if (load.Node == null)
                    continue;
                // The factored load is summed both on the node model and on the mesh vertex.
                load.Node.PunktLast.Dx += load.Dx * sicherheitsfaktor;
                load.Node.PunktLast.Dz += load.Dz * sicherheitsfaktor;
                TriangleNet.Geometry.Vertex vertex = load.Node.TriVertex;
                vertex.LastDx += load.Dx * sicherheitsfaktor;
                vertex.LastDz += load.Dz * sicherheitsfaktor;
            }
        }
        /// <summary>
        /// Berechnung der LAst auf dem Element mit Berücksichtigung des Richtungsbezuges
        /// </summary>
        /// <param name="segmentLength">
        /// Ist die Länge eines Segments der Kante.
        /// </param>
        /// <param name="angle">
        /// Winkel in Radiant zum globalen Koordinatensystem
        /// </param>
        private Tuple<double, double> calculateLoad(double segmentLength, double segmentXLength ,double angle, double originalXLoad, double originalZLoad, Richtungsbezug richtungsbezug)
        {
            double newZLoad = 0;
            double newXLoad = 0;
            // For exactly 0, 90, 180 or 270 degrees the load is taken along the full segment
            // length with no projection.
            var angleInDegrees = Math.Abs(angle * 180/Math.PI);
            if(angleInDegrees == 0 || angleInDegrees == 90 || angleInDegrees ==180 || angleInDegrees==270)
            {
                newZLoad = originalZLoad * segmentLength;
                newXLoad = originalXLoad * segmentLength;
            }
            else 
            { 
            // Otherwise the per-segment force depends on the direction reference, and it uses the
            // horizontal segment extent divided by cos(angle). For example, with segmentXLength 1
            // and an angle of 60°, cos is 0.5, which gives a factor of 2.
            switch (richtungsbezug)
                {
                    case Richtungsbezug.INDIVIDUELL:
                        newZLoad = originalZLoad * segmentXLength / Math.Cos(angle);
                        newXLoad = originalXLoad * segmentXLength / Math.Cos(angle);
                        break;
                    case Richtungsbezug.HORIZONTAL:
                        // Z is taken per horizontal extent, and X is additionally scaled by
                        // tan(angle), which at 45° leaves it unchanged.
                        newZLoad = originalZLoad * segmentXLength;
                        newXLoad = originalXLoad * segmentXLength * Math.Tan(angle);
                        break;
                    case Richtungsbezug.VERTIKAL:
                        // Each input component is split by sin and cos of the angle. The alpha
                        // parts sum into Z and the beta parts into X.
                        var calcedZLoadAlpha = originalZLoad * Math.Cos(angle) * segmentXLength / Math.Cos(angle);
                        var calcedZLoadBeta = originalZLoad * Math.Sin(angle) * segmentXLength / Math.Cos(angle);

                        var calcedXLoadAlpha = originalXLoad * Math.Sin(angle) * segmentXLength / Math.Cos(angle);
                        var calcedXLoadBeta = originalXLoad * Math.Cos(angle) * segmentXLength / Math.Cos(angle);

                        newZLoad = calcedZLoadAlpha + calcedXLoadAlpha;
                        newXLoad = calcedZLoadBeta + calcedXLoadBeta;

                        break;
                    default:
                        break;
                }
            }
            // Returned as (X, Z), so Item1 is the X force.
            return Tuple.Create(newXLoad, newZLoad);
            
        }
        private void StratifyEdgeLoads(Lastfall lastfall, double sicherheitsfaktor)
        {
            foreach (Linienlast load in lastfall.EdgeLoads)
            {
                if (load.Edge == null)
                    continue;
                var calcDx          = load.Dx * sicherheitsfaktor;
                var calcDz          = load.Dz * sicherheitsfaktor;
                // Both lengths are divided by the segment count, which is the inner vertices plus
                // 1. For example, an edge from x=0 to x=4 of length 5 with 3 inner vertices gives
                // segmentXLength 1 and segmentLength 1.25.
                var segmentXLength     = Math.Abs((load.Edge.EndNode.X - load.Edge.StartNode.X) / (load.Edge.SegmentInnerVertices.Count + 1));
                var segmentLength   = load.Edge.Length / (load.Edge.SegmentInnerVertices.Count + 1);
                Tuple<double, double> newLoads = calculateLoad(
                    segmentLength   ,
                    segmentXLength,
                    load.Edge.Angle ,
                    calcDx, 
                    calcDz, 
                    load.RichtungsbezugsTyp
                );
                // The edge model keeps the factored load per length, while only the vertices
                // receive per-segment forces.
                load.Edge.LinienLast.Dx += calcDx;
                load.Edge.LinienLast.Dz += calcDz;

                var stratifiedXLoadForNeighbors = newLoads.Item1;
                // The ends take half a segment each and each inner vertex takes a whole one, so n
                // segments give (n−1) + 2·½ = n segment forces in total.
                var edgeNodesXLoad = stratifiedXLoadForNeighbors / 2;
                var stratifiedZLoadForNeighbors = newLoads.Item2;
                var edgeNodesZLoad = stratifiedZLoadForNeighbors / 2;
                load.Edge.StartNode.TriVertex.LastDx += edgeNodesXLoad;
                load.Edge.EndNode.TriVertex.LastDx   += edgeNodesXLoad;
                load.Edge.StartNode.TriVertex.LastDz += edgeNodesZLoad;
                load.Edge.EndNode.TriVertex.LastDz += edgeNodesZLoad;
                foreach (TriangleNet.Geometry.Vertex innerNode in load.Edge.SegmentInnerVertices)
                {
                    innerNode.LastDx += stratifiedXLoadForNeighbors;
                    innerNode.LastDz += stratifiedZLoadForNeighbors;
                }
            }
        }

        private void StratifyBodyLoads(Lastfall lastfall, double sicherheitsfaktor)
        {
            foreach (Flächenlast load in lastfall.BodyLoads)
            {
                if (load.Surface == null)
                    continue;
                // Surface loads are first summed onto their surfaces unscaled, and the factor is
                // applied per triangle below.
                load.Surface.SurfaceLoad.Dx += load.Dx;
            }

            SurfaceHelper surfaceHelper = new SurfaceHelper();
            foreach (TriangleElement triangle in DataManager.Instance.Output.TriangleResult.CurrentTriangles.Values)
            {
                // A triangle belongs to the surface containing its centroid. Otherwise it falls
                // back to the master surface if there is one, or else to default concrete data.
                SurfaceModel surface = surfaceHelper.GetPolygonForPoint(triangle.Centroid);
                if (surface != null)
                {
                    triangle.LastDx += surface.SurfaceLoad.Dx * sicherheitsfaktor;
                    triangle.Betondaten = surface.CustomConcreteSettings;
                }
                else
                {
                    SurfaceModel masterSurface = DataManager.Instance.Input.UserSurfaces.Where(userSurface => userSurface.IsMasterSurface).FirstOrDefault();
                    if (masterSurface != null)
                    {
                        triangle.Betondaten = masterSurface.CustomConcreteSettings;
                        triangle.LastDx += masterSurface.SurfaceLoad.Dx * sicherheitsfaktor;
                    }
                    else {
                        triangle.Betondaten = new BetonDaten();
                    }
                }
                // Self-weight is added only in the master load case that has it enabled. It is 25
                // times the thickness in metres times the factor, so a thickness of 0.2 gives 5
                // before the factor.
                if (lastfall.IstMasterlastfall && lastfall.HatEigenlast)
                {
                    triangle.LastDx += 25 * (triangle.Betondaten.ThicknessInM) * sicherheitsfaktor;
                }
            }
            // Flächenlasten wieder auf 0 setzen
            foreach (Flächenlast load in lastfall.BodyLoads)
            {
                if (load.Surface == null)
                    continue;
                // The reset is needed because the surface sums above use +=, so without it the
                // next load case would carry this case's surface loads too.
                load.Surface.SurfaceLoad.Dx = 0;
            }
        }
    }
}
