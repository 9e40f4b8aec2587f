using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using CentralDataManager;
using DataModel;
using Util;
using Vector = System.Windows.Vector;

namespace ImageLibrary
{
    /// <summary>
    /// Draws the images of the report from DataManager's input and output: the system with its
    /// supports and loads, the results as a heat map, and the support reactions. Each method
    /// returns PNG bytes of the given region (metres).
    /// </summary>
    public class ImageBuilder
    {
        private static readonly Pen EdgePen = ImageDrawing.CreatePen(Brushes.DodgerBlue, 1.5);
        private static readonly Pen NodePen = ImageDrawing.CreatePen(Brushes.DarkOrange, 1);
        private static readonly Pen SymbolPen = ImageDrawing.CreatePen(Brushes.DimGray, 1);
        private static readonly Pen LoadPen = ImageDrawing.CreatePen(Brushes.Red, 1);
        private static readonly Pen ReactionPen = ImageDrawing.CreatePen(Brushes.DarkGreen, 1);

        // Symbols in their local frame, pointing down from the supported point (x,y pairs).
        private static readonly double[] BearingSymbol = { 0, 0, -6, 10, -9, 10, 9, 10, 6, 10, 0, 0 };
        private static readonly double[] SpringSymbol = { 0, 0, 0, 3, -4, 5, 4, 8, -4, 11, 4, 14, 0, 16, 0, 19, -9, 19, 9, 19 };

        /// <summary>
        /// The system (nodes, edges, holes, supports in the given style) and, if a Lastfall or
        /// Lastfallkombination is given, its loads.
        /// </summary>
        public byte[] CreateInputImage(Rect region, BearingVisualizationType bearingVisualization, object lastfallOrLfk)
        {
            ImageDrawing drawing = new ImageDrawing(region);
            DataInput input = DataManager.Instance.Input;

            foreach (EdgeModel edge in input.UserEdges)
            {
                Point start = drawing.P(edge.StartNode);
                Point end = drawing.P(edge.EndNode);
                bool isBeam = edge.HasBeamOrSpring && edge.BeamOrSpring is BeamModel;
                bool isSpring = edge.HasBeamOrSpring && edge.BeamOrSpring is SpringModel;

                if (bearingVisualization == BearingVisualizationType.Style)
                {
                    // The dash patterns of the screen (EdgeVM), grey under the edge.
                    if (edge.HasBearing)
                        drawing.Line(ImageDrawing.CreatePen(Brushes.Gray, 4, 2, 2), start, end);
                    else if (isBeam)
                        drawing.Line(ImageDrawing.CreatePen(Brushes.Gray, 4, 2, 2, 4, 2), start, end);
                    else if (isSpring)
                        drawing.Line(ImageDrawing.CreatePen(Brushes.Gray, 4, 6, 2), start, end);
                }
                else
                {
                    if (isBeam)
                    {
                        drawing.Line(ImageDrawing.CreatePen(Brushes.DimGray, 5), start, end);
                    }
                    // Symbols at a quarter, the middle and three quarters of the edge.
                    for (double t = 0.25; t < 1; t += 0.25)
                    {
                        Point at = start + (end - start) * t;
                        if (edge.HasBearing)
                            DrawSupportSymbols(drawing, BearingSymbol, at, edge.CurrentLager.Dx, edge.CurrentLager.Dz);
                        else if (isSpring)
                            DrawSupportSymbols(drawing, SpringSymbol, at, (edge.BeamOrSpring as SpringModel).StiffnessFx != 0, (edge.BeamOrSpring as SpringModel).StiffnessFz != 0);
                    }
                }
                drawing.Line(EdgePen, start, end);
            }

            foreach (NodeModel node in input.UserNodes)
            {
                Point at = drawing.P(node);
                if (bearingVisualization == BearingVisualizationType.Style)
                {
                    if (node.HasBearing)
                        drawing.Context.DrawEllipse(null, ImageDrawing.CreatePen(Brushes.Gray, 2, 1.5, 1), at, 7, 7);
                    else if (node.HasSpring)
                        drawing.Context.DrawEllipse(null, ImageDrawing.CreatePen(Brushes.Gray, 2, 1, 1), at, 7, 7);
                }
                else if (node.HasBearing)
                {
                    DrawSupportSymbols(drawing, BearingSymbol, at, node.CurrentLager.Dx, node.CurrentLager.Dz);
                }
                else if (node.HasSpring)
                {
                    DrawSupportSymbols(drawing, SpringSymbol, at, node.Spring.StiffnessFx != 0, node.Spring.StiffnessFz != 0);
                }
                drawing.Context.DrawEllipse(Brushes.White, NodePen, at, 3, 3);
            }

            foreach (HoleModel hole in input.Holes)
            {
                Point at = drawing.P(hole.X, hole.Y);
                drawing.Context.DrawEllipse(null, SymbolPen, at, 5, 5);
                drawing.Line(SymbolPen, at + new Vector(-7, 0), at + new Vector(7, 0));
                drawing.Line(SymbolPen, at + new Vector(0, -7), at + new Vector(0, 7));
            }

            if (lastfallOrLfk != null)
            {
                DrawLoads(drawing, lastfallOrLfk);
            }

            // Numbers last, so that nothing covers them: node numbers beside the nodes, line
            // numbers in the middle of the lines.
            foreach (EdgeModel edge in input.UserEdges)
            {
                Point middle = drawing.P((edge.StartNode.X + edge.EndNode.X) / 2, (edge.StartNode.Y + edge.EndNode.Y) / 2);
                drawing.Label(edge.ID.ToString(), middle, Brushes.DodgerBlue, 8);
            }
            foreach (NodeModel node in input.UserNodes)
            {
                drawing.Label(node.ID.ToString(), drawing.P(node) + new Vector(8, -8), Brushes.DarkOrange, 8, false);
            }

            return drawing.ToPng();
        }

        /// <summary>
        /// The mesh triangles coloured by the chosen result (with its value if ColorsAndNumbers),
        /// under the edges of the system. Without a result only the system is drawn.
        /// </summary>
        public byte[] CreateResultImage(object lastfallOrLfk, Rect region, ResultVisualizationType visualizationType,
            LFKResultDisplayUnit displayUnit, bool isFilterEnabled, double minFilterValue, double maxFilterValue)
        {
            ImageDrawing drawing = new ImageDrawing(region);
            FEResult result = ImageDrawing.GetFEResult(lastfallOrLfk);
            TriangulationResult triangulation = DataManager.Instance.Output.TriangleResult;

            if (result != null && triangulation != null)
            {
                double min, max;
                ImageDrawing.GetRange(result, displayUnit, isFilterEnabled, minFilterValue, maxFilterValue, out min, out max);
                List<Tuple<string, TriangleElement>> numbers = new List<Tuple<string, TriangleElement>>();

                foreach (TriangleElement triangle in triangulation.CurrentTriangles.Values)
                {
                    // Element results are keyed one above the triangle ID (as in the result view).
                    if (!result.FEElementResults.ContainsKey(triangle.ID + 1))
                    {
                        continue;
                    }
                    double value = result.FEElementResults[triangle.ID + 1].GetValue(displayUnit);
                    double shown = isFilterEnabled ? Math.Max(Math.Min(value, max), min) : value;
                    // Equal extremes: all zero gives the middle colour, any other value the top one.
                    double normalized = min == max ? (min == 0 ? 0.5 : 1) : ImageHelper.GetNormalizedValue(shown, min, max);

                    Brush brush = ImageDrawing.HeatmapBrush(normalized);
                    // The outline in the fill colour closes the hairline gaps between triangles.
                    drawing.Polygon(brush, ImageDrawing.CreatePen(brush, 0.5),
                        drawing.P(triangle.P0.X, triangle.P0.Y), drawing.P(triangle.P1.X, triangle.P1.Y), drawing.P(triangle.P2.X, triangle.P2.Y));

                    if (visualizationType == ResultVisualizationType.ColorsAndNumbers)
                    {
                        numbers.Add(Tuple.Create(Math.Round(value, 2).ToString(Globals.CurrentCulture), triangle));
                    }
                }

                // A value is written only where it fits into the bounding box of its triangle.
                foreach (Tuple<string, TriangleElement> number in numbers)
                {
                    TriangleElement triangle = number.Item2;
                    Point p0 = drawing.P(triangle.P0.X, triangle.P0.Y);
                    Point p1 = drawing.P(triangle.P1.X, triangle.P1.Y);
                    Point p2 = drawing.P(triangle.P2.X, triangle.P2.Y);
                    double width = Math.Max(p0.X, Math.Max(p1.X, p2.X)) - Math.Min(p0.X, Math.Min(p1.X, p2.X));
                    double height = Math.Max(p0.Y, Math.Max(p1.Y, p2.Y)) - Math.Min(p0.Y, Math.Min(p1.Y, p2.Y));
                    FormattedText text = drawing.Text(number.Item1, 6, Brushes.Black);
                    if (text.Width < width / 2 && text.Height < height / 2)
                    {
                        drawing.Label(number.Item1, drawing.P(triangle.Centroid.X, triangle.Centroid.Y), Brushes.Black, 6, false);
                    }
                }
            }

            DrawSystemOutline(drawing);
            return drawing.ToPng();
        }

        /// <summary>
        /// The support reactions for the given axis: along the supported edges as a diagram with
        /// the values at its ends and its extreme [kN/m], at the supported nodes as an arrow [kN].
        /// </summary>
        public byte[] CreateSupportImage(object lastfallOrLfk, Rect region, AxisType axis, SupportImageValueDisplayType valueDisplayType)
        {
            ImageDrawing drawing = new ImageDrawing(region);
            DataInput input = DataManager.Instance.Input;
            DrawSystemOutline(drawing);

            if (ImageDrawing.GetFEResult(lastfallOrLfk) == null)
            {
                return drawing.ToPng();
            }

            Dictionary<EdgeModel, List<double>> edgeReactions = new Dictionary<EdgeModel, List<double>>();
            foreach (EdgeModel edge in input.UserEdges)
            {
                SpringModel spring = edge.HasBeamOrSpring ? edge.BeamOrSpring as SpringModel : null;
                if (IsSupported(edge.HasBearing, edge.CurrentLager, spring, axis))
                {
                    edgeReactions.Add(edge, CDUtil.GetReactionsForEdge(edge, lastfallOrLfk, axis).Values.ToList());
                }
            }

            // The largest reaction is drawn 40 DIP away from its edge.
            double maxAbs = edgeReactions.Values.SelectMany(v => v).Select(Math.Abs).DefaultIfEmpty(0).Max();
            double factor = maxAbs > 0 ? 40 / maxAbs : 0;

            foreach (KeyValuePair<EdgeModel, List<double>> pair in edgeReactions)
            {
                EdgeModel edge = pair.Key;
                List<double> values = pair.Value;
                // Same order as CDUtil.GetEdgePointIDs: start node, inner vertices, end node.
                List<Point> points = new List<Point> { drawing.P(edge.StartNode) };
                points.AddRange(edge.SegmentInnerVertices.Select(v => drawing.P(v.X, v.Y)));
                points.Add(drawing.P(edge.EndNode));
                if (values.Count != points.Count)
                {
                    continue;
                }

                Vector direction = points[points.Count - 1] - points[0];
                direction.Normalize();
                Vector normal = new Vector(-direction.Y, direction.X);

                List<Point> outline = new List<Point>(points);
                for (int i = points.Count - 1; i >= 0; i--)
                {
                    outline.Add(points[i] + normal * values[i] * factor);
                }
                drawing.Polygon(new SolidColorBrush(Color.FromArgb(70, 0, 128, 0)), ReactionPen, outline.ToArray());

                int extreme = values.IndexOf(values.OrderByDescending(Math.Abs).First());
                foreach (int i in new[] { 0, values.Count - 1, extreme }.Distinct())
                {
                    Vector side = values[i] >= 0 ? normal : -normal;
                    drawing.Label(values[i].ToString("N2", Globals.CurrentCulture), points[i] + normal * values[i] * factor + side * 8, Brushes.DarkGreen, 8);
                }
            }

            foreach (NodeModel node in input.UserNodes)
            {
                if (!IsSupported(node.HasBearing, node.CurrentLager, node.HasSpring ? node.Spring : null, axis))
                {
                    continue;
                }
                double reaction = CDUtil.GetReactionForNode(node, lastfallOrLfk, axis);
                Point at = drawing.P(node);
                // The arrow points from the support to the node in the direction of the reaction.
                Vector axisDirection = axis == AxisType.X ? new Vector(1, 0) : new Vector(0, 1);
                Vector arrowDirection = reaction >= 0 ? axisDirection : -axisDirection;
                drawing.Arrow(ReactionPen, at - arrowDirection * 30, at);
                drawing.Label(reaction.ToString("N2", Globals.CurrentCulture) + " kN", at - arrowDirection * 38, Brushes.DarkGreen, 8);
            }

            return drawing.ToPng();
        }

        /// <summary>
        /// Whether a support (bearing or spring) holds in the direction of the axis.
        /// </summary>
        private static bool IsSupported(bool hasBearing, Lager lager, SpringModel spring, AxisType axis)
        {
            if (hasBearing)
                return axis == AxisType.X ? lager.Dx : lager.Dz;
            if (spring != null && !spring.IsEmptyEntry)
                return (axis == AxisType.X ? spring.StiffnessFx : spring.StiffnessFz) != 0;
            return false;
        }

        /// <summary>
        /// Draws a support symbol downwards for z and to the left for x.
        /// </summary>
        private static void DrawSupportSymbols(ImageDrawing drawing, double[] symbol, Point at, bool inX, bool inZ)
        {
            if (inZ)
                drawing.Symbol(SymbolPen, at, 0, symbol);
            if (inX)
                drawing.Symbol(SymbolPen, at, 90, symbol);
        }

        /// <summary>
        /// Edges and nodes of the system, drawn over results.
        /// </summary>
        private static void DrawSystemOutline(ImageDrawing drawing)
        {
            foreach (EdgeModel edge in DataManager.Instance.Input.UserEdges)
            {
                drawing.Line(EdgePen, drawing.P(edge.StartNode), drawing.P(edge.EndNode));
            }
            foreach (NodeModel node in DataManager.Instance.Input.UserNodes)
            {
                drawing.Context.DrawEllipse(Brushes.White, NodePen, drawing.P(node), 2.5, 2.5);
            }
        }

        /// <summary>
        /// Draws the loads of a Lastfall, or the loads of a Lastfallkombination's Lastfälle times
        /// their factors: point loads [kN] and line loads [kN/m] as arrows in x and z, surface
        /// loads [kN/m²] as a label in the middle of the surface.
        /// </summary>
        private static void DrawLoads(ImageDrawing drawing, object lastfallOrLfk)
        {
            // Summed load per node, edge or surface: { x, z }.
            Dictionary<object, double[]> loads = new Dictionary<object, double[]>();
            List<Tuple<Lastfall, double>> lastfälle = lastfallOrLfk is LastfallKombination
                ? (lastfallOrLfk as LastfallKombination).LastfälleMitFaktor.Select(l => Tuple.Create(l.CurrentLastfall, l.Sicherheitsfaktor)).ToList()
                : new List<Tuple<Lastfall, double>> { Tuple.Create(lastfallOrLfk as Lastfall, 1.0) };

            foreach (Tuple<Lastfall, double> lf in lastfälle.Where(l => l.Item1 != null))
            {
                double f = lf.Item2;
                foreach (Punktlast load in lf.Item1.PointLoads)
                    AddLoad(loads, load.Node, load.Dx * f, load.Dz * f);
                foreach (Linienlast load in lf.Item1.EdgeLoads)
                    AddLoad(loads, load.Edge, load.Dx * f, load.Dz * f);
                // The surface load is vertical and stored in Dx (as in FEStratifier).
                foreach (Flächenlast load in lf.Item1.BodyLoads)
                    AddLoad(loads, load.Surface, 0, load.Dx * f);
            }

            foreach (KeyValuePair<object, double[]> pair in loads)
            {
                if (pair.Key is NodeModel node)
                {
                    DrawLoadArrows(drawing, new[] { drawing.P(node) }, pair.Value, 30, " kN");
                }
                else if (pair.Key is EdgeModel edge)
                {
                    Point start = drawing.P(edge.StartNode);
                    Point end = drawing.P(edge.EndNode);
                    DrawLoadArrows(drawing, Enumerable.Range(0, 5).Select(i => start + (end - start) * i / 4).ToArray(), pair.Value, 20, " kN/m");
                }
                else if (pair.Key is SurfaceModel surface && surface.SurfaceEdges.Count > 0 && pair.Value[1] != 0)
                {
                    List<NodeModel> nodes = surface.SurfaceEdges.SelectMany(e => new[] { e.StartNode, e.EndNode }).Distinct().ToList();
                    Point middle = drawing.P(nodes.Average(n => n.X), nodes.Average(n => n.Y));
                    drawing.Label("q = " + pair.Value[1].ToString("N2", Globals.CurrentCulture) + " kN/m²", middle, Brushes.Red, 9);
                }
            }
        }

        private static void AddLoad(Dictionary<object, double[]> loads, object target, double x, double z)
        {
            if (target == null)
            {
                return;
            }
            if (!loads.ContainsKey(target))
            {
                loads.Add(target, new double[2]);
            }
            loads[target][0] += x;
            loads[target][1] += z;
        }

        /// <summary>
        /// Arrows of the given length ending at the points, one set per load component, with the
        /// value at the tail of the middle arrow. Tails are joined for line loads.
        /// </summary>
        private static void DrawLoadArrows(ImageDrawing drawing, Point[] tips, double[] load, double length, string unit)
        {
            Vector[] directions = { new Vector(1, 0), new Vector(0, 1) };
            for (int c = 0; c < 2; c++)
            {
                if (load[c] == 0)
                {
                    continue;
                }
                Vector offset = directions[c] * (load[c] > 0 ? -length : length);
                foreach (Point tip in tips)
                {
                    drawing.Arrow(LoadPen, tip + offset, tip);
                }
                if (tips.Length > 1)
                {
                    drawing.Line(LoadPen, tips[0] + offset, tips[tips.Length - 1] + offset);
                }
                Point middle = tips[tips.Length / 2] + offset * 1.4;
                drawing.Label(load[c].ToString("N2", Globals.CurrentCulture) + unit, middle, Brushes.Red, 8);
            }
        }
    }
}
