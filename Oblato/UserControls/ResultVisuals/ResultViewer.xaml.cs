/*
 * Shows a finite-element result as a grid of heatmap-coloured triangles on a zoomable canvas, with
 * the input nodes and edges drawn on top. Choosing a load case or a load combination selects an
 * FEResult from the data manager's output. CreateMesh then builds one ResultTriangle per mesh
 * triangle and stores it by triangle ID, and UpdateHeatmapColors and UpdateLegend colour those
 * visuals from the same result. That dictionary of visuals is the shared state: colouring and
 * result reassignment expect it to be filled from the current triangle set, so CreateMesh (via
 * UpdateResult) must run before them. Unit and filter changes arrive through the view manager's
 * PropertyChanged event and trigger recolouring, and double-clicking a marked edge opens a single
 * support window.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using CentralDataManager;
using DataModel;
using Oblato.Properties;
using TriangleNet.Geometry;
using Point = System.Windows.Point;
using System.Windows.Shapes;
using System.Windows.Input;
using Oblato.UserControls.Auflager;
using Util;

namespace Oblato.UserControls.ResultVisuals
{
    /// <summary>
    /// Interaction logic for ResultViewer.xaml
    /// </summary>
    public partial class ResultViewer : UserControl
    {
        // the dictionary which holds all the result visuals by triangle ID
        private Dictionary<int, ResultTriangle> IDResultvisualDict = new Dictionary<int, ResultTriangle>();

        #region Private Fields

        /// <summary>
        /// The FE result currently drawn; assigning it through the property is what pushes new
        /// values into the existing triangle visuals.
        /// </summary>
        private FEResult mCurrentFEResult;
        /// <summary>
        /// The one open support window, or null once it has closed; ShowAuflagerWindow reuses it
        /// instead of opening a second one.
        /// </summary>
        private AuflagerWindow auflagerWindow;
        private Lastfall mSelectedLastfall;
        private LastfallKombination mSelectedLFK;

        #endregion Private Fields

        #region Public Properties

        /// <summary>
        /// Setting a different non-null result reassigns element results to the existing visuals,
        /// recolours them and refreshes the legend, but does not rebuild the mesh. Setting null
        /// only stores null, so shapes already on the canvas remain until ClearResultView or
        /// CreateMesh runs.
        /// </summary>
        public FEResult CurrentFEResult
        {
            get { return mCurrentFEResult; }
            set
            {
                if (mCurrentFEResult != value)
                {
                    mCurrentFEResult = value;

                    if (mCurrentFEResult != null)
                    {
                        UpdateResultVizFEObjects();
                        UpdateHeatmapColors();
                        UpdateLegend();
                    }
                }
            }
        }

        public DataManager DManager
        {
            get
            {
                return DataManager.Instance;
            }
        }

        public ViewManager VManager
        {
            get { return Util.ViewManager.Instance; }
        }

        /// <summary>
        /// A new load case re-selects the current result, but UpdateCurrentFEResult reads the radio
        /// buttons, so this value only takes effect while the load-case radio is checked.
        /// </summary>
        public Lastfall SelectedLastfall
        {
            get { return mSelectedLastfall; }
            set
            {
                if (mSelectedLastfall != value)
                {
                    mSelectedLastfall = value;
                    UpdateCurrentFEResult();
                }
            }
        }

        /// <summary>
        /// Works like SelectedLastfall, but for load combinations, and takes effect only while the
        /// combination radio is checked.
        /// </summary>
        public LastfallKombination SelectedLFK
        {
            get { return mSelectedLFK; }
            set
            {
                if (mSelectedLFK != value)
                {
                    mSelectedLFK = value;
                    UpdateCurrentFEResult();
                }
            }
        }

        #endregion Public Properties

        #region Constructor

        /// <summary>
        /// DataContext is set before InitializeComponent so bindings in the XAML resolve against
        /// this control from the start. The handler is attached to the shared view-manager
        /// instance, so unit and filter changes made elsewhere reach this control.
        /// </summary>
        public ResultViewer()
        {
            // Dataconext setzen, um Bindings aus der View hier her zu zeigen
            this.DataContext = this;

            InitializeComponent();
            VManager.PropertyChanged += VManager_PropertyChanged;
        }

        #endregion Constructor

        #region Event Methods

        /// <summary>
        /// Nothing happens before the zoom control exists or while the output holds no load-case or
        /// combination results. A unit change is honoured only for the unit that belongs to the
        /// checked radio button, so changing the hidden unit selection leaves the view untouched.
        /// </summary>
        private void VManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (ResultZoomControl == null || (DManager.Output.LFKErgebnisse.Count == 0 && DManager.Output.LastfallErgebnisse.Count == 0))
            {
                return;
            }

            if ((e.PropertyName == "LFKDisplayUnit" && LFKRadio.IsChecked.Value) || e.PropertyName == "LFDisplayUnit" && LFRadio.IsChecked.Value)
            {
                if (e.PropertyName == "LFDisplayUnit")
                {
                    // Colours and legend read LFKDisplayUnit, so the load-case unit is mapped
                    // onto it first.
                    VManager.SetLFKDisplayUnit();
                }
                UpdateUnit();
                UpdateHeatmapColors();
                UpdateLegend();
            }
            if (e.PropertyName == "IsFilterEnabled")
            {
                // Switching the filter on or off resets both bounds to the current result's
                // extreme values rounded to two decimals; an element range of -3.14159 to 7.2871
                // gives bounds -3.14 and 7.29.
                var FEResultMax = CurrentFEResult.MaxFEElementResult;
                var FEResultMin = CurrentFEResult.MinFEElementResult;

                // items changed: MinFilter,  MaxFilter and LFKDisplayUnit
                // The maximum goes first if the new minimum lies above the old maximum, else the two clamp each other forever.
                if (Math.Round(FEResultMin.GetValue(VManager.LFKDisplayUnit), 2) > VManager.MaximumFilterValue)
                {
                    VManager.MaximumFilterValue = Math.Round(FEResultMax.GetValue(VManager.LFKDisplayUnit), 2);
                }
                VManager.MinimumFilterValue = Math.Round(FEResultMin.GetValue(VManager.LFKDisplayUnit), 2);
                VManager.MaximumFilterValue = Math.Round(FEResultMax.GetValue(VManager.LFKDisplayUnit), 2);

                UpdateHeatmapColors();
                UpdateLegend();
            }
            if (e.PropertyName == "MinimumFilterValue")
            {
                // The lower bound may not drop below the result's rounded minimum: with a minimum
                // of -5.0, an entry of -7 becomes -5.
                if (VManager.MinimumFilterValue < Math.Round(CurrentFEResult.MinFEElementResult.GetValue(VManager.LFKDisplayUnit), 2))
                {
                    VManager.MinimumFilterValue = Math.Round(CurrentFEResult.MinFEElementResult.GetValue(VManager.LFKDisplayUnit), 2);
                }
                // After that clamp, a lower bound above the upper bound is pulled down to the
                // upper bound and the user is told; with an upper bound of 8, an entry of 10 ends
                // at 8.
                if (VManager.MinimumFilterValue > VManager.MaximumFilterValue)
                {
                    MessageBox.Show("Der untere Filterwert darf nicht größer als der obere Wert sein. Der Wert wurde automatisch angepasst", "Ungültige Filterwerte", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    VManager.MinimumFilterValue = VManager.MaximumFilterValue;
                }

                UpdateHeatmapColors();
                UpdateLegend();
            }
            if (e.PropertyName == "MaximumFilterValue")
            {
                // This mirrors the lower-bound handling: the upper bound is capped at the rounded
                // maximum and may not fall below the lower bound.
                if (VManager.MaximumFilterValue > Math.Round(CurrentFEResult.MaxFEElementResult.GetValue(VManager.LFKDisplayUnit), 2))
                {
                    VManager.MaximumFilterValue = Math.Round(CurrentFEResult.MaxFEElementResult.GetValue(VManager.LFKDisplayUnit), 2);
                }
                if (VManager.MaximumFilterValue < VManager.MinimumFilterValue)
                {
                    MessageBox.Show("Der obere Filterwert darf nicht kleiner als der untere Wert sein. Der Wert wurde automatisch angepasst", "Ungültige Filterwerte", MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    VManager.MaximumFilterValue = VManager.MinimumFilterValue;
                }

                UpdateHeatmapColors();
                UpdateLegend();
            }
        }

        #endregion Event Methods

        #region Private Methods

        /// <summary>
        /// Picks the result for the selection that matches the checked radio button. If the
        /// selection is null or has no entry in the output, CurrentFEResult keeps its previous
        /// value rather than being cleared.
        /// </summary>
        private void UpdateCurrentFEResult()
        {
            if (LFKRadio.IsChecked.Value)
            {
                if (SelectedLFK != null && DManager.Output.LFKErgebnisse.ContainsKey(mSelectedLFK))
                {
                    CurrentFEResult = DManager.Output.LFKErgebnisse[mSelectedLFK].FEResult;
                }
                return;
            }
            else
            {
                if (SelectedLastfall != null && DManager.Output.LastfallErgebnisse.ContainsKey(mSelectedLastfall))
                {
                    CurrentFEResult = DManager.Output.LastfallErgebnisse[mSelectedLastfall].FEResult;
                }
            }
        }

        /// <summary>
        /// Gets called when the tabitem is selected. Only the visual gets refreshed and not the processing.
        /// Recreate all triangles and UpdateForces and Moments.
        /// </summary>
        public void UpdateResult()
        {
            // update the current FE result
            UpdateCurrentFEResult();
            // create the GUI Mesh
            CreateMesh();

            // Colouring and the legend both return early while the visual dictionary is empty, so
            // they only take effect after CreateMesh has filled it from a non-null result.
            UpdateResultVizFEObjects();
            UpdateHeatmapColors();
            UpdateLegend();
        }

        /// <summary>
        /// Called when the underlying calculation data is changed.
        /// Reassigns all triangles to the corresponding fe results.
        /// </summary>
        private void UpdateResultVizFEObjects()
        {
            // Triangle IDs and result keys are offset by one: the visual for triangle 0 receives
            // FEElementResults[1], and triangle 5 receives [6]. Every element-result lookup in
            // this control uses the same offset.
            if (CurrentFEResult == null || IDResultvisualDict.Count == 0)
            {
                return;
            }

            foreach (var idPair in IDResultvisualDict)
            {
                idPair.Value.ElementResult = CurrentFEResult.FEElementResults[idPair.Key + 1];
            }
        }

        /// <summary>
        /// Draws the input geometry: nodes as small orange circles and edges as blue lines, all at
        /// the view manager's scale and translation so they line up with the triangles. Some edges
        /// also get an invisible, wider line that catches double-clicks.
        /// </summary>
        private void CreateSystemBackground()
        {
            // Knoten
            foreach (var node in DManager.Input.UserNodes)
            {
                Ellipse el = new Ellipse();
                el.Width = 6;
                el.Height = 6;
                el.StrokeThickness = 0.5;
                el.Stroke = Brushes.Orange;
                el.Opacity = 1;
                ResultZoomControl.ZCanvas.Children.Add(el);

                // Subtracting half the 6-unit diameter centres the circle on the node; a node at
                // (2, 1) with scale factor 50 puts the circle's top-left corner at (97, 47) before
                // translation.
                Canvas.SetLeft(el, node.X * ViewManager.Instance.ScaleFactor - 3);
                Canvas.SetTop(el, node.Y * ViewManager.Instance.ScaleFactor - 3);

                el.RenderTransform = new TranslateTransform(ViewManager.Instance.VisualTranslateX, ViewManager.Instance.VisualTranslateY);
            }

            // Kanten - nur im Output anzeigen
            foreach (var edge in DManager.Input.UserEdges)
            {
                Line l = new Line();
                l.X1 = edge.StartNode.X * ViewManager.Instance.ScaleFactor;
                l.Y1 = edge.StartNode.Y * ViewManager.Instance.ScaleFactor;
                l.X2 = edge.EndNode.X * ViewManager.Instance.ScaleFactor;
                l.Y2 = edge.EndNode.Y * ViewManager.Instance.ScaleFactor;
                l.Stroke = Brushes.DodgerBlue;
                l.StrokeThickness = 1;
                l.Opacity = 1;
                l.RenderTransform = new TranslateTransform(ViewManager.Instance.VisualTranslateX, ViewManager.Instance.VisualTranslateY);
                ResultZoomControl.ZCanvas.Children.Add(l);

                // A click line is added for every edge with a support, and for edges with a beam
                // or spring only when at least one load combination exists.
                if (edge.HasBearing || (edge.HasBeamOrSpring && DataManager.Instance.Input.LastfallKombinationen.Count > 0))
                {
                    Line dblClickLine = new Line();
                    dblClickLine.X1 = edge.StartNode.X * ViewManager.Instance.ScaleFactor;
                    dblClickLine.Y1 = edge.StartNode.Y * ViewManager.Instance.ScaleFactor;
                    dblClickLine.X2 = edge.EndNode.X * ViewManager.Instance.ScaleFactor;
                    dblClickLine.Y2 = edge.EndNode.Y * ViewManager.Instance.ScaleFactor;
                    // A transparent brush still takes part in WPF hit-testing, so the 4-unit
                    // stroke gives a larger click target than the 1-unit visible line while
                    // drawing nothing.
                    dblClickLine.Stroke = Brushes.Transparent;
                    dblClickLine.StrokeThickness = 4;
                    dblClickLine.Cursor = Cursors.Hand;
                    if (edge.HasBearing)
                    {
                        // Only supports and springs get a tooltip; an edge whose beam-or-spring is
                        // not a SpringModel stays clickable but has no tooltip.
                        dblClickLine.ToolTip = string.Format("Doppelklicken um Auflager für Linie {0} anzuzeigen", edge.ID);
                    }
                    else if (edge.HasBeamOrSpring && edge.BeamOrSpring is SpringModel)
                    {
                        dblClickLine.ToolTip = string.Format("Doppelklicken um Feder-Ergebnisse für Linie {0} anzuzeigen", edge.ID);
                    }

                    // The edge travels in Tag so the mouse handler can reach it without a separate
                    // lookup.
                    dblClickLine.Tag = edge;
                    dblClickLine.RenderTransform = new TranslateTransform(ViewManager.Instance.VisualTranslateX, ViewManager.Instance.VisualTranslateY);
                    ResultZoomControl.ZCanvas.Children.Add(dblClickLine);

                    dblClickLine.MouseDown += EdgeClickLine_MouseDown;
                }
            }
        }

        /// <summary>
        /// Acts only on a left double-click. An edge with both a support and a beam or spring calls
        /// ShowAuflagerWindow twice; the second call finds the window already open and only
        /// re-selects the edge and focuses the window.
        /// </summary>
        private void EdgeClickLine_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (e.ChangedButton == MouseButton.Left && e.ClickCount == 2)
            {
                if (sender is Line)
                {
                    var l = sender as Line;
                    if (l.Tag != null && l.Tag is EdgeModel)
                    {
                        EdgeModel edge = (EdgeModel)l.Tag;

                        if (edge.HasBearing)
                        {
                            ShowAuflagerWindow(edge);
                        }
                        if (edge.HasBeamOrSpring)
                        {
                            ShowAuflagerWindow(edge);
                        }

                    }
                }
            }
        }

        /// <summary>
        /// Zeichnet das Dreiecksnetz
        /// </summary>
        public void CreateMesh()
        {
            // Without a result there is nothing to attach the triangles to, so the old drawing is
            // left as it is.
            if (CurrentFEResult == null)
            {
                return;
            }

            // Remove old items
            ClearResultView();

            // Get the desired Unit for display
            var displayUnit = ViewManager.Instance.LFKDisplayUnit;

            // Create Mesh
            AddTrianglesParallel(DataManager.Instance.Output.TriangleResult.CurrentTriangles.Values.ToList());
            // The background is added after the triangles, and later canvas children render above
            // earlier ones, so nodes and edge click lines sit on top of the heatmap and receive
            // the clicks.
            CreateSystemBackground();
        }

        /// <summary>
        /// Creates one ResultTriangle per element, one after another, and decides whether each one
        /// shows its value text. Text placement uses a square grid of size VectortextGridSize in
        /// unscaled model coordinates; a size of zero or less shows text on every triangle.
        /// </summary>
        private void AddTrianglesParallel(List<TriangleElement> elems)
        {
            MyZoomCanvas zoomCanvas = this.ResultZoomControl.ZCanvas;
            double gridsize = GlobalSettings.Instance.VectortextGridSize;
            if (gridsize > 0)
            {
                // A positive grid size is made 0.01 smaller, so 1.0 becomes 0.99; all cell and
                // grid-point calculations below use the reduced size.
                gridsize -= 0.01;
            }

            foreach (var item in elems)
            {
                int id = item.ID;
                // The same ID + 1 offset as in UpdateResultVizFEObjects links the new triangle to
                // its element result.
                FEElementResult feResult = this.CurrentFEResult.FEElementResults[id + 1];

                Point p0 = new Point(item.P0.X * ViewManager.Instance.ScaleFactor, item.P0.Y * ViewManager.Instance.ScaleFactor);
                Point p1 = new Point(item.P1.X * ViewManager.Instance.ScaleFactor, item.P1.Y * ViewManager.Instance.ScaleFactor);
                Point p2 = new Point(item.P2.X * ViewManager.Instance.ScaleFactor, item.P2.Y * ViewManager.Instance.ScaleFactor);

                ResultTriangle triangle = new ResultTriangle(p0, p1, p2);

                if (gridsize > 0)
                {
                    var p0a = new Point(item.P0.X, item.P0.Y);
                    var p1a = new Point(item.P1.X, item.P1.Y);
                    var p2a = new Point(item.P2.X, item.P2.Y);

                    // Setup For Vectortext
                    double xLimitLeft = Math.Min(p0a.X, Math.Min(p1a.X, p2a.X));
                    double yLimitTop = Math.Min(p0a.Y, Math.Min(p1a.Y, p2a.Y));
                    // The integer casts below truncate toward zero, so negative coordinates would
                    // land in the same cell as small positive ones. Shifting the triangle by 20
                    // treats a leftmost x of -5 as 15; the shift is decided per triangle and per
                    // axis.
                    if (xLimitLeft < 0)
                    {
                        p0a.X += 20;
                        p1a.X += 20;
                        p2a.X += 20;

                        xLimitLeft += 20;
                    }
                    if (yLimitTop < 0)
                    {
                        p0a.Y += 20;
                        p1a.Y += 20;
                        p2a.Y += 20;

                        yLimitTop += 20;
                    }

                    var xLimitRight = Math.Max(p0a.X, Math.Max(p1a.X, p2a.X));
                    var yLimitBot = Math.Max(p0a.Y, Math.Max(p1a.Y, p2a.Y));

                    // create Vectortext only  for triangles, which are big enough
                    bool isEnoughSpace = (int)(xLimitLeft / gridsize) < (int)(xLimitRight / gridsize) && (int)(yLimitTop / gridsize) < (int)(yLimitBot / gridsize);
                    // A triangle qualifies only if its bounding box crosses a grid line in both x
                    // and y. With grid 0.99 and corners (0.2, 0.2), (1.8, 0.2), (0.2, 1.8), both
                    // axes run from cell 0 to cell 1, so it qualifies.
                    if (isEnoughSpace)
                    {
                        // Limits für das Layout des Vectortext
                        var gridX = (int)(xLimitRight / gridsize) * gridsize;
                        // The candidate is the last grid intersection at or below the box's
                        // bottom-right corner; in the example this is (0.99, 0.99).
                        var gridY = (int)(yLimitBot / gridsize) * gridsize;

                        // find a spot to put the Vectortext
                        bool containsGridPoint = HelperMethods.IsPointInTriangle(new Point(gridX, gridY), p0a, p1a, p2a);
                        // Text shows only if that single point lies inside the triangle. In the
                        // example 0.99 + 0.99 = 1.98 is below the hypotenuse x + y = 2.0, so it
                        // does; another grid point inside the triangle is never tried.
                        if (containsGridPoint == true)
                        {
                            triangle.IsVectorTextVisible = true;
                        }
                    }
                }
                else
                {
                    triangle.IsVectorTextVisible = true;
                }

                triangle.ElementResult = feResult;

                // Add throws on a duplicate ID, so the dictionary must be cleared first;
                // CreateMesh does this through ClearResultView.
                IDResultvisualDict.Add(id, triangle);
                zoomCanvas.Children.Add(triangle);
            }
        }

        /// <summary>
        /// Sets the displayed items for which type of result is selected
        /// </summary>
        private void DisplayType_Checked(object sender, RoutedEventArgs e)
        {
            // just before form is loaded
            if (SelectedLFKPanel == null || SelectedLastfallPanel == null)
            {
                return;
            }

            // Switching modes swaps which unit selection and selection panel are visible, then
            // loads the result for the now-active selection. If that selection has no result, the
            // other mode's result stays displayed.
            if (LFKRadio.IsChecked.Value)
            {
                LFKDisplayUnitCombo.Visibility = Visibility.Visible;
                LFDisplayUnitCombo.Visibility = Visibility.Collapsed;
                SelectedLFKPanel.Visibility = Visibility.Visible;
                SelectedLastfallPanel.Visibility = Visibility.Collapsed;

                if (SelectedLFK != null && DManager.Output.LFKErgebnisse.ContainsKey(mSelectedLFK))
                {
                    CurrentFEResult = DManager.Output.LFKErgebnisse[mSelectedLFK].FEResult;
                }
                return;
            }
            else
            {
                LFKDisplayUnitCombo.Visibility = Visibility.Collapsed;
                LFDisplayUnitCombo.Visibility = Visibility.Visible;
                SelectedLFKPanel.Visibility = Visibility.Collapsed;
                SelectedLastfallPanel.Visibility = Visibility.Visible;

                // In load-case mode the first load case is chosen when none is selected, so a
                // switch does not leave the list without a selection.
                if (LFCombo.SelectedIndex == -1 && LFCombo.Items.Count > 0)
                {
                    LFCombo.SelectedIndex = 0;
                }

                if (SelectedLastfall != null && DManager.Output.LastfallErgebnisse.ContainsKey(mSelectedLastfall))
                {
                    CurrentFEResult = DManager.Output.LastfallErgebnisse[mSelectedLastfall].FEResult;
                }

                // Load-case mode maps its unit onto the combination unit on every switch, while
                // combination mode uses LFKDisplayUnit directly and needs no mapping.
                VManager.SetLFKDisplayUnit();
            }
        }

        /// <summary>
        /// Updates the color of the specific triangle visualization.
        /// </summary>
        public void UpdateHeatmapColors()
        {
            // Colours every triangle on a scale running from the result's minimum to its maximum
            // in the current unit. Each triangle in the output's current set is looked up by ID in
            // the visual dictionary, so CreateMesh must have built the visuals from that same set.
            if (CurrentFEResult == null || IDResultvisualDict.Count == 0)
            {
                return;
            }

            LFKResultDisplayUnit displayUnit = VManager.LFKDisplayUnit;
            Dictionary<int, TriangleElement> triangles = DataManager.Instance.Output.TriangleResult.CurrentTriangles;

            // Get the Max and Min Element Result from fe results
            // find element results
            double maxElem = 0;
            double minElem = 0;

            var FEResultMax = CurrentFEResult.MaxFEElementResult;
            var FEResultMin = CurrentFEResult.MinFEElementResult;

            maxElem = FEResultMax.GetValue(displayUnit);
            minElem = FEResultMin.GetValue(displayUnit);

            // With the filter on, the colour range narrows to the overlap of the element range and
            // the filter bounds: an element range of -4 to 10 with a filter of -2 to 6 gives -2 to
            // 6.
            if (VManager.IsFilterEnabled == true)
            {
                maxElem = Math.Min(maxElem, VManager.MaximumFilterValue);
                minElem = Math.Max(minElem, VManager.MinimumFilterValue);
            }

            // This info is needed for the color adjusting
            double difference = maxElem - minElem;
            // This is an exact comparison, so only identical extremes take the fixed-colour branch
            // below.
            bool maxMinEqual = maxElem == minElem;

            foreach (var elem in triangles.Values)
            {
                ResultTriangle elemVis = this.IDResultvisualDict[elem.ID];

                elemVis.UpdateLabels();

                FEElementResult res = CurrentFEResult.FEElementResults[elem.ID + 1];

                ITriangle n1 = elem.BaseTriangle.GetNeighbor(0);
                ITriangle n2 = elem.BaseTriangle.GetNeighbor(1);
                ITriangle n3 = elem.BaseTriangle.GetNeighbor(2);

                // get result for each neighbor
                FEElementResult n1Res = null;
                FEElementResult n2Res = null;
                FEElementResult n3Res = null;

                // number of neighbors
                int neighbors = 0;
                if (n1 != null)
                {
                    n1Res = CurrentFEResult.FEElementResults[n1.ID + 1];
                    neighbors++;
                }
                if (n2 != null)
                {
                    n2Res = CurrentFEResult.FEElementResults[n2.ID + 1];
                    neighbors++;
                }
                if (n3 != null)
                {
                    n3Res = CurrentFEResult.FEElementResults[n3.ID + 1];
                    neighbors++;
                }

                double value = res.GetValue(displayUnit);
                // The tooltip text is built before any clamping, so it shows the element's real
                // value, rounded to three decimals, even when its colour is capped by the filter.
                string description = string.Format("ID: {0}\n{1}: {2}", res.ElementID, displayUnit.ToString(), Math.Round(value, 3));

                if (VManager.IsFilterEnabled == true)
                {
                    // Values outside the filter are clamped to its bounds, which maps them onto
                    // the ends of the colour scale.
                    value = Math.Min(value, VManager.MaximumFilterValue);
                    value = Math.Max(value, VManager.MinimumFilterValue);
                }

                double average = 0;

                if (n1Res != null)
                {
                    average += n1Res.GetValue(displayUnit);
                }
                if (n2Res != null)
                {
                    average += n2Res.GetValue(displayUnit);
                }
                if (n3Res != null)
                {
                    average += n3Res.GetValue(displayUnit);
                }

                double colorCoding = double.NaN;

                // This is the value's position within the range: with a range of -2 to 6, a value
                // of 2 gives (2 + 2) / 8 = 0.5, and a value of 9 clamped to 6 gives 1.
                if (!double.IsNaN(value))
                {
                    colorCoding = (value - minElem) / difference;
                }
                SolidColorBrush theColor;
                // When minimum and maximum coincide the fraction would divide by zero, so a fixed
                // colour is used instead: mid-scale when the common value is zero, the top of the
                // scale otherwise.
                if (maxMinEqual)
                {
                    if (minElem == 0)
                    {
                        theColor = ImageHelper.GetHeatmapColorBrush(0.5);
                    }
                    else
                    {
                        theColor = ImageHelper.GetHeatmapColorBrush(1);
                    }
                }
                else
                {
                    theColor = ImageHelper.GetHeatmapColorBrush(colorCoding);
                }

                elemVis.HeatmapColor = theColor;
                elemVis.SetTooltipText(description);
            }
        }

        /// <summary>
        /// Sets the unit label for the selected quantity. In load-case mode the load-case unit is
        /// first translated to its combination counterpart, so one switch covers both modes;
        /// quantities not listed get the same "[-]" label as Auflagerkraefte.
        /// </summary>
        private void UpdateUnit()
        {
            var displayUnit = VManager.LFKDisplayUnit;
            if (!LFKRadio.IsChecked.Value)
            {
                displayUnit = Util.HelperMethods.GetLfkUnitForLfUnit(VManager.LFDisplayUnit);
            }

            switch (displayUnit)
            {
                case Util.LFKResultDisplayUnit.M11:
                case Util.LFKResultDisplayUnit.M22:
                    ResultUnitLabel.Content = "[cm²/m]";
                    break;

                case Util.LFKResultDisplayUnit.N1:
                case Util.LFKResultDisplayUnit.N2:
                case Util.LFKResultDisplayUnit.NIPP:
                case Util.LFKResultDisplayUnit.NOPP:
                case Util.LFKResultDisplayUnit.V1:
                    ResultUnitLabel.Content = "[kN/m]";
                    break;

                case Util.LFKResultDisplayUnit.Gelenkspannung:
                    ResultUnitLabel.Content = "[MN/m²]";
                    break;

                case Util.LFKResultDisplayUnit.Auflagerkraefte:
                    ResultUnitLabel.Content = "[-]";
                    break;

                case Util.LFKResultDisplayUnit.V2:
                case Util.LFKResultDisplayUnit.Wx:
                case Util.LFKResultDisplayUnit.Wy:
                    ResultUnitLabel.Content = "[mm]";
                    break;

                default:
                    ResultUnitLabel.Content = "[-]";
                    break;
            }
        }

        private void UpdateLegend()
        {
            // Like UpdateHeatmapColors, this is skipped until both a result and drawn triangles
            // exist.
            if (CurrentFEResult == null || IDResultvisualDict.Count == 0)
            {
                return;
            }

            Legend.CurrentFEResult = CurrentFEResult;
            Legend.UpdateUI();
        }

        /// <summary>
        /// Removes all result shapes in the canvas
        /// </summary>
        public void ClearResultView()
        {
            // Dispatcher.Invoke runs the clear on the control's UI thread and waits for it, so the
            // canvas is emptied before the dictionary is cleared on the calling thread.
            this.Dispatcher.Invoke(() =>
           {
               ResultZoomControl.ZCanvas.Children.Clear();
           });
            // Clearing the dictionary together with the canvas keeps it from pointing at removed
            // visuals and lets the next AddTrianglesParallel add the same IDs again without a
            // duplicate-key exception.
            IDResultvisualDict.Clear();
        }

        /// <summary>
        /// Clears everything and resets the selected items in the comboboxes, FEResult is cleared, too.
        /// </summary>
        public void ResetResult()
        {
            // The setter does nothing else for null, so this forgets the result without touching
            // the drawing or the legend.
            CurrentFEResult = null;

            // Combinations take priority: the first combination is selected if any exist,
            // otherwise the first load case.
            if (DManager.Input.LastfallKombinationen.Count > 0)
            {
                LFKRadio.IsChecked = true;
                LFKCombo.SelectedIndex = 0;
            }
            else if (DManager.Input.Lastfälle.Count > 0)
            {
                LFRadio.IsChecked = true;
                LFCombo.SelectedIndex = 0;
            }
            else
            {
                // With no inputs at all, the selection fields are cleared directly, bypassing the
                // setters so no result lookup runs.
                mSelectedLastfall = null;
                mSelectedLFK = null;
            }
        }

        private void ShowAuflagerWindow_Click(object sender, RoutedEventArgs e)
        {
            // Opening without an edge leaves the edge selection to the window itself.
            ShowAuflagerWindow(null);
        }

        /// <summary>
        /// Opens the Auflagerwindow. If it is already opened, the window will be focuses only.
        /// </summary>
        private void ShowAuflagerWindow(EdgeModel edgeToLoad)
        {
            // While a window exists and is enabled it is reused: a passed edge becomes its
            // selected edge and the window is focused, and no new window opens.
            if (auflagerWindow != null && auflagerWindow.IsEnabled)
            {
                if (edgeToLoad != null)
                {
                    auflagerWindow.SelectedEdge = edgeToLoad;
                }

                auflagerWindow.Focus();
                return;
            }

            auflagerWindow = new Auflager.AuflagerWindow();

            if (edgeToLoad != null)
            {
                auflagerWindow.EdgeToLoad = edgeToLoad;
            }

            auflagerWindow.Closed += AuflagerWindow_Closed;

            // SelectedLFK is handed over only when a new window is created; the reuse branch above
            // does not set it. Show opens the window without blocking this control.
            auflagerWindow.SelectedLFK = mSelectedLFK;
            auflagerWindow.Show();
        }

        /// <summary>
        /// Detaches the handler and drops the reference, so the next request creates a fresh
        /// window.
        /// </summary>
        private void AuflagerWindow_Closed(object sender, EventArgs e)
        {
            auflagerWindow.Closed -= AuflagerWindow_Closed;
            auflagerWindow = null;
        }

        /// <summary>
        /// Close raises Closed, whose handler resets the field, so a later request opens a new
        /// window.
        /// </summary>
        public void CloseAllWindows()
        {
            if (auflagerWindow != null)
            {
                auflagerWindow.Close();
            }
        }

        #endregion Private Methods
    }
}
