/*
 * Builds a TriangleNet polygon from the user's nodes, edges and holes, meshes it with conforming
 * Delaunay, then refines and smooths it and stores the result as the data manager's
 * TriangulationResult. Building the geometry sets each node's TriVertex and each edge's
 * SegmentInnerVertices, which FEStratifier reads afterwards. Edges carrying bearings, loads, beams
 * or springs are split into short segments so that loads and supports spread over several
 * vertices. The mesh, geometry and statistics sit in static fields shared by the single instance.
 * If the longest edge still exceeds the limit, further area-capped refinement runs until it fits
 * or the triangle limit is reached.
 */
using TriangleNet.Geometry;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using System.Windows;
using TriangleNet.Meshing;
using CentralDataManager;
using NLog;
using TriangleNet.Tools;
using TriangleNet;
using TriangleNet.Smoothing;
using DataModel;
using Point = System.Windows.Point;

namespace FELibrary
{
    internal class Triangulator
    {
        private static Logger logger = NLog.LogManager.GetCurrentClassLogger();

        private static Triangulator _instance;

        private static IMesh currentMesh = null;
        private static Polygon currentGeo = null;
        private static Statistic currentMeshStatistics = new Statistic();

        /// <summary>
        /// This boundary marker is given to every segment built from user edges.
        /// </summary>
        private const int OVERALL_BOUNDARY = 1;

        private Triangulator()
        {
        }

        /// <summary>
        /// Führt die Triangulation und die Netzverfeinerung auf Basis des aktuellen Inputs durch 
        /// und generiert das Ergebnisobjekt.
        /// </summary>
        /// <returns>Gibt einen boolean zurück, der 'true' ist wenn die Triangulation erfolgreich verlaufen ist. 
        /// Andernfalls liefert die Funktion 'false'.</returns>

        public bool Triangulate(double linesplitMaxLength, double maxEdgeLength)
        {
            //Die Geometrie für die Triangulation vorbereiten
            CreateGeometry(linesplitMaxLength);

            //Die Triangulation bzw. Netzverfeinerung durchführen
            GenericMesher currentMesher = new GenericMesher();

            ConstraintOptions constraintOptions = new ConstraintOptions(); //constraintOptions := Zwangsbedingungen zur Linienführung
            // Conforming Delaunay with SegmentSplitting 0 lets the mesher insert extra points on
            // segments.
            constraintOptions.ConformingDelaunay = true;
            QualityOptions qualityOptions = new QualityOptions();//requierementsForMesh
            qualityOptions.MinimumAngle = 2;                       // <-- das sorgt dafür dass "Hufeisen" gelöst werden
            qualityOptions.MaximumAngle = 180;

            constraintOptions.SegmentSplitting = 0;
            try
            {
                // Any exception from meshing, refinement or smoothing clears the stored result and
                // returns false, so callers must check the return value.
                currentMesh = currentMesher.Triangulate(currentGeo, constraintOptions, qualityOptions);
                
                //Netzverfeinerung
                currentMesh.Refine(qualityOptions, false);
                currentMeshStatistics.Update((Mesh)currentMesh, 5);

                System.Console.WriteLine(string.Format("Netzstatistik:\nMin. Winkel: {0}\nMin. Fläche: {1}\nMin. Kantenlänge: {2}",
                                                        currentMeshStatistics.SmallestAngle, currentMeshStatistics.SmallestArea, currentMeshStatistics.ShortestEdge));

                //Netzglättung
                SimpleSmoother smoother = new SimpleSmoother();
                smoother.Smooth(currentMesh);
                // Statistics are recomputed after smoothing so that the LongestEdge check sees the
                // final mesh.
                currentMeshStatistics.Update((Mesh)currentMesh, 5);
                System.Console.WriteLine(string.Format("Netzstatistik:\nMin. Winkel: {0}\nMin. Fläche: {1}\nMin. Kantenlänge: {2}",
                                                        currentMeshStatistics.SmallestAngle, currentMeshStatistics.SmallestArea, currentMeshStatistics.ShortestEdge));


                //Zusätzliche Netzverfeinerung in einer Schleife durchführen, falls die Maximum Edge Length nicht eingehalten werden konnte !
                if (currentMeshStatistics.LongestEdge > maxEdgeLength)
                {
                    RefineMesh(maxEdgeLength, qualityOptions);
                }
            }
            catch (Exception ex)
            {
                logger.Error(ex, "Fehler bei der Triangulation");
                DataManager.Instance.Output.TriangleResult = null;
                return false;
            }
            // The result wraps whatever currentMesh holds after refinement.
            DataManager.Instance.Output.TriangleResult = new TriangulationResult(currentMesh);
            DataManager.Instance.Output.TriangleResult.CurrentLongestEdge = currentMeshStatistics.LongestEdge;
            return true;
        }

        /// <summary>
        /// Minimale Verfeinerung des Netzes, um die maxEdgeLength einzuhalten
        /// </summary>
        /// <param name="maxEdgeLength">Maximal erlaubte Kantenlänge im Netz</param>
        private void RefineMesh(double maxEdgeLength, QualityOptions qualityOptions)
        {
            if (currentMesh == null || currentMeshStatistics == null)
                return;
            var smoother = new SimpleSmoother();
            // Refinement runs only if the mesh starts under the triangle limit.
            if (IsMeshsizeWithinLimits())
            {
                var lastGoodMesh = currentMesh;
                var lastGoodStatistics = currentMeshStatistics;
                //Bis das größte Dreieck die gewählt Kantenlänge nicht mehr größer als die erlaubte ist wird die Triangulation erneut aufgerufen
                while (currentMeshStatistics.LongestEdge > maxEdgeLength)
                {
                    // Each pass caps triangle area at 85% of the current largest, so the biggest
                    // triangles must split; for example, a largest area of 2.0 gives a cap of 1.7.
                    qualityOptions.MaximumArea = currentMeshStatistics.LargestArea * 0.85;
                    currentMesh.Refine(qualityOptions, false);
                    smoother.Smooth(currentMesh);
                    currentMeshStatistics.Update((Mesh)currentMesh, 5);
                    if (!IsMeshsizeWithinLimits())
                    {
                        // When a pass exceeds the triangle limit, the fields are set back to the
                        // references saved before the loop and the loop stops.
                        currentMesh = lastGoodMesh;
                        currentMeshStatistics = lastGoodStatistics;
                        break;
                    }
                }
            }
        }

        private bool IsMeshsizeWithinLimits()
        {
            // This is true when there is no mesh or when its triangle count is at most
            // meshsizeLimit.
            if (currentMesh == null)
                return true;
            if (currentMesh.Triangles.Count > meshsizeLimit)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Fügt die geometrischen Informationen aus dem Userinput (Nodes, Edges, Holes)
        /// zur aktuellen Geometrie hinzu.
        /// </summary>
        /// <returns>Gibt die neu erstellte Geometrie zurück.</returns>
        private Polygon CreateGeometry(double linesplitMaxLength)
        {
            // A fresh polygon is built on each run, and nodes go in first because edges use the
            // vertices that the nodes created.
            currentGeo = new Polygon();
            AddNodesToGeometry(currentGeo);
            AddEdgesToGeometry(currentGeo, linesplitMaxLength);
            AddHolesToGeometry(currentGeo);

            return currentGeo;
        }

        private void AddNodesToGeometry(Polygon currentGeo)
        {
            foreach (var node in DataManager.Instance.Input.UserNodes.ToList())
            {
                var triNode = new Vertex(node.X, node.Y, 1);

                triNode.LagerDx = triNode.LagerDx || node.CurrentLager.Dx;

                triNode.LagerDz = triNode.LagerDz || node.CurrentLager.Dz;

                // The link back to the node lets edges and FEStratifier find this vertex.
                node.TriVertex = triNode;

                currentGeo.Add(triNode);
            }
        }

        private void AddEdgesToGeometry(Polygon currentGeo, double linesplitMaxLength)
        {
            foreach (EdgeModel edge in DataManager.Instance.Input.UserEdges.ToList())
            {
                // Cleared so that inner vertices from an earlier run are not kept.
                edge.SegmentInnerVertices.Clear(); //refresh inner vertices

                if (edge.HasBearing || CDUtil.EdgeHasLoad(edge) || edge.HasBeamOrSpring)
                {
                    List<Point> splitPoints =
                        LineSplitter.SplitLine(new System.Windows.Point(edge.StartNode.X, edge.StartNode.Y), new Point(edge.EndNode.X, edge.EndNode.Y), linesplitMaxLength);
                    Vertex previousVertex = edge.StartNode.TriVertex;
                    // The first and last split points are the existing end vertices and are
                    // skipped. Segments chain from the start vertex through each new inner vertex,
                    // so 3 segments give inner vertices at points 1 and 2 and the segments
                    // start–1, 1–2 and 2–end.
                    for (int pointIndex = 1; pointIndex < (splitPoints.Count - 1); pointIndex++)
                    {
                        Point currentPoint = splitPoints.ElementAt(pointIndex);
                        TriangleNet.Geometry.Vertex innerVertex = new TriangleNet.Geometry.Vertex(currentPoint.X, currentPoint.Y);
                        if (pointIndex == 1)
                        {
                            // Only the inner vertex nearest the start node is flagged.
                            innerVertex.IsFirstInnerNodeOfBeam = true;
                        }
                        currentGeo.Add(innerVertex);
                        currentGeo.Add(new Segment(previousVertex, innerVertex, OVERALL_BOUNDARY), false);
                        edge.SegmentInnerVertices.Add(innerVertex);
                        
                        previousVertex = innerVertex;
                    }
                    currentGeo.Add(new Segment(previousVertex, edge.EndNode.TriVertex, OVERALL_BOUNDARY), false);
                }
                else
                {
                    // Edges with nothing attached stay as one segment with no inner vertices.
                    currentGeo.Add(new Segment(edge.StartNode.TriVertex, edge.EndNode.TriVertex, OVERALL_BOUNDARY), false);
                }
            }
        }

        private void AddHolesToGeometry(Polygon currentGeo)
        {
            foreach (HoleModel hole in DataManager.Instance.Input.Holes.ToList())
            {
                // Hole points mark the regions the mesher leaves untriangulated.
                currentGeo.Holes.Add(new TriangleNet.Geometry.Point(hole.X, hole.Y));
            }
        }

        public IMesh CurrentMesh
        {
            get { return currentMesh; }
        }

        /// <summary>
        /// Gibt die einzige Instanz des Singleton-Objektes zurück.
        /// </summary>
        public static Triangulator Instance
        {
            get
            {
                if (_instance == null)
                {
                    // Created on first access.
                    _instance = new Triangulator();
                }
                return _instance;
            }
        }


        /// <summary>
        /// This triangle count is the upper bound that RefineMesh stays under.
        /// </summary>
        private int meshsizeLimit = 120000;
    }
}
