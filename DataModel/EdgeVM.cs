using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;
using Util;
using Util.PropertyChanged;

namespace DataModel
{
    /// <summary>
    /// Represents a visual element of the edge.
    /// </summary>   
    public class EdgeVM : Model
    {
        /// <summary>
        /// Holds the reference to the current ViewManager object.
        /// </summary>
        private ViewManager viewManager = ViewManager.Instance;

        /// <summary>
        /// Holds the reference to the corresponding edge model.
        /// </summary>
        public EdgeModel ParentModel;

        /// <summary>
        /// Gets the current ViewManager object.
        /// </summary>
        public ViewManager VManager
        {
            get { return viewManager; }
        }

        /// <summary>
        /// Determines the order of drawing with highest value on top.
        /// </summary>
        public int ZIndex
        {
            get { return 1; }
        }

        private bool mWasClicked = false;
        /// <summary>
        /// Determines if the edge was clicked.
        /// </summary>
        public bool WasClicked
        {
            get { return mWasClicked; }
            set
            {
                if (mWasClicked != value)
                {
                    mWasClicked = value;
                    // Keeps the edge model's selection state in step with this view model; the
                    // model is only written when the value actually changes.
                    ParentModel.WasClicked = mWasClicked;
                    OnPropertyChanged("WasClicked", value);
                }
            }
        }

        private Brush mEdgeBrush = new SolidColorBrush(Colors.DodgerBlue);
        /// <summary>
        /// Determines the color of the edge.
        /// </summary>
        public Brush EdgeBrush
        {
            get { return mEdgeBrush; }
            set
            {
                if (mEdgeBrush != value)
                {
                    mEdgeBrush = value;
                    OnPropertyChanged("EdgeBrush");
                }
            }
        }

        /// <summary>
        /// Holds the original edge thickness. Used for display manipulation.
        /// </summary>
        private static double originalEdgeThickness = 2;
        /// <summary>
        /// Starts at the base thickness of 2; UpdateLayout divides it by the zoom level, so at zoom
        /// 2 the drawn line is 1 unit thick and stays the same size on screen.
        /// </summary>
        private double mEdgeThickness = originalEdgeThickness;
        /// <summary>
        /// Determines the thickness of the edge.
        /// </summary>
        public double EdgeThickness
        {
            get { return mEdgeThickness; }
            set
            {
                if (mEdgeThickness != value)
                {
                    mEdgeThickness = value;
                    OnPropertyChanged("EdgeThickness");
                }
            }
        }

        /// <summary>
        /// Null until UpdateBearingVisualization runs in the constructor; every later branch
        /// assigns a new collection, so bindings always see a change.
        /// </summary>
        private DoubleCollection mStrokeDash;
        /// <summary>
        /// Determines if the edge is drawn with or without a dashed line reflecting the
        /// presence of bearings.
        /// </summary>
        public DoubleCollection StrokeDash
        {
            get { return mStrokeDash; }
            set
            {
                if (mStrokeDash != value)
                {
                    mStrokeDash = value;
                    OnPropertyChanged("StrokeDash", value);
                }
            }
        }

        /// <summary>
        /// Holds the original edge click thickness. Used for display manipulation.
        /// </summary>
        private static double originalEdgeClickThickness = 5;
        /// <summary>
        /// The hit area is 5 before zoom, wider than the visible line so thin edges stay easy to
        /// click; it shrinks with zoom like the thickness.
        /// </summary>
        private double mEdgeClickThickness = originalEdgeClickThickness;
        /// <summary>
        /// Determines the clickable area of the edge.
        /// </summary>
        public double EdgeClickThickness
        {
            get { return mEdgeClickThickness; }
            set
            {
                if (mEdgeClickThickness != value)
                {
                    mEdgeClickThickness = value;
                    OnPropertyChanged("EdgeClickThickness");
                }
            }
        }

        /// <summary>
        /// Holds the original font size. Used for display manipulation.
        /// </summary>
        private static double initialFontSize = 14;
        /// <summary>
        /// Starts at 14; the effective value is the base size for the chosen font level divided by
        /// the zoom level.
        /// </summary>
        private double mFontSize = initialFontSize;
        /// <summary>
        /// Determines the font size for labels.
        /// </summary>
        public double FontSize
        {
            get { return mFontSize; }
            set
            {
                if (mFontSize != value)
                {
                    mFontSize = value;
                    OnPropertyChanged("FontSize", value);
                }
            }
        }

        private double mX1;
        /// <summary>
        /// Gets the value of the x-coordinate of the first node of the edge.
        /// </summary>
        public double X1
        {
            get { return mX1; }
            set
            {
                if (mX1 != value)
                {
                    mX1 = value;
                    OnPropertyChanged("X1");
                }
            }
        }

        private double mX2;
        /// <summary>
        /// Gets the value of the x-coordinate of the second node of the edge.
        /// </summary>
        public double X2
        {
            get { return mX2; }
            set
            {
                if (mX2 != value)
                {
                    mX2 = value;
                    OnPropertyChanged("X2");
                }
            }
        }

        private double mY1;
        /// <summary>
        /// Gets the value of the y-coordinate of the first node of the edge.
        /// </summary>
        public double Y1
        {
            get { return mY1; }
            set
            {
                if (mY1 != value)
                {
                    mY1 = value;
                    OnPropertyChanged("Y1");
                }
            }
        }

        private double mY2;
        /// <summary>
        /// Gets the value of the y-coordinate of the second node of the edge.
        /// </summary>
        public double Y2
        {
            get { return mY2; }
            set
            {
                if (mY2 != value)
                {
                    mY2 = value;
                    OnPropertyChanged("Y2");
                }
            }
        }

        private double mLabelX;
        /// <summary>
        /// Gets the value of the x-coordinate of the label position.
        /// </summary>
        public double LabelX
        {
            get { return mLabelX; }
            set
            {
                if (mLabelX != value)
                {
                    mLabelX = value;
                    OnPropertyChanged("LabelX");
                }
            }
        }

        private double mLabelY;
        /// <summary>
        /// Gets the value of the y-coordinate of the label position.
        /// </summary>
        public double LabelY
        {
            get { return mLabelY; }
            set
            {
                if (mLabelY != value)
                {
                    mLabelY = value;
                    OnPropertyChanged("LabelY");
                }
            }
        }

        private double mLagersymbolPositionX;
        /// <summary>
        /// Holds the x-coordinate of the lager symbol of the edge.
        /// </summary>
        public double LagersymbolPositionX
        {
            get { return mLagersymbolPositionX; }
            set
            {
                if (mLagersymbolPositionX != value)
                {
                    mLagersymbolPositionX = value;
                    OnPropertyChanged("LagersymbolPositionX", value);
                }
            }
        }

        private double mLagersymbolPositionY;
        /// <summary>
        /// Holds the y-coordinate of the lager symbol of the edge.
        /// </summary>
        public double LagersymbolPositionY
        {
            get { return mLagersymbolPositionY; }
            set
            {
                if (mLagersymbolPositionY != value)
                {
                    mLagersymbolPositionY = value;
                    OnPropertyChanged("LagersymbolPositionY", value);
                }
            }
        }

        private bool mIsBearingIconVisible = false;
        /// <summary>
        /// Holds the visibility state of the bearing symbol.
        /// </summary>
        public bool IsBearingIconVisible
        {
            get { return mIsBearingIconVisible; }
            set
            {
                if (mIsBearingIconVisible != value)
                {
                    mIsBearingIconVisible = value;
                    OnPropertyChanged("IsBearingIconVisible", value);
                }
            }
        }

        private bool mIsSpringIconVisible = false;
        /// <summary>
        /// Determines the visibility state of the spring icon.
        /// </summary>
        public bool IsSpringIconVisible
        {
            get { return mIsSpringIconVisible; }
            set
            {
                if (mIsSpringIconVisible != value)
                {
                    mIsSpringIconVisible = value;
                    OnPropertyChanged("IsSpringIconVisible", value);
                }
            }
        }

        private bool mIsBeamIconVisible = false;
        /// <summary>
        /// Determines the visibility state of the beam icon.
        /// </summary>
        public bool IsBeamIconVisible
        {
            get { return mIsBeamIconVisible; }
            set
            {
                if (mIsBeamIconVisible != value)
                {
                    mIsBeamIconVisible = value;
                    OnPropertyChanged("IsBeamIconVisible", value);
                }
            }
        }

        private bool mIsLoadsymbolVisible = false;
        /// <summary>
        /// Holds the visibility state of the lager symbol.
        /// </summary>
        public bool IsLoadsymbolVisible
        {
            get { return mIsLoadsymbolVisible; }
            set
            {
                if (mIsLoadsymbolVisible != value)
                {
                    mIsLoadsymbolVisible = value;
                    OnPropertyChanged("IsLoadsymbolVisible", value);
                }
            }
        }

        /// <summary>
        /// Static, so the chosen font level is shared by every edge; each instance still recomputes
        /// its own size from it.
        /// </summary>
        private static double currentBaseFontSize = initialFontSize;

        private double mLastsymbolPositionX;
        /// <summary>
        /// Holds the x-coordinate of the lastSymbol of the edge.
        /// </summary>
        public double LastsymbolPositionX
        {
            get { return mLastsymbolPositionX; }
            set
            {
                if (mLastsymbolPositionX != value)
                {
                    mLastsymbolPositionX = value;
                    OnPropertyChanged("LastsymbolPositionX", value);
                }
            }
        }

        private double mLastsymbolPositionY;
        /// <summary>
        /// Holds the y-coordinate of the lastSymbol of the edge.
        /// </summary>
        public double LastsymbolPositionY
        {
            get { return mLastsymbolPositionY; }
            set
            {
                if (mLastsymbolPositionY != value)
                {
                    mLastsymbolPositionY = value;
                    OnPropertyChanged("LastsymbolPositionY", value);
                }
            }
        }

        /// <summary>
        /// Determines the tooltip text.
        /// </summary>
        private string mTooltipText;
        public string TooltipText
        {
            get { return mTooltipText; }
            set
            {
                if (mTooltipText != value)
                {
                    mTooltipText = value;
                    OnPropertyChanged("TooltipText");
                }
            }
        }

        /// <summary>
        /// ID of the corresponding edge model.
        /// </summary>
        public int ID
        {
            get { return ParentModel.ID; }
        }

        /// <summary>
        /// Current type associated with this edge.
        /// </summary>
        public Lager CurrentLager
        {
            get { return ParentModel.CurrentLager; }
        }

        public EdgeVM(EdgeModel edgeModel)
        {
            // The model reference must be set before the handlers and updates below, since all of
            // them read from it.
            ParentModel = edgeModel;
            ParentModel.PropertyChanged += parentModel_PropertyChanged;
            // Subscribes weakly to the singleton ViewManager, so a removed edge can be collected.
            PropertyChangedEventManager.AddHandler(viewManager, ViewManager_PropertyChanged, string.Empty);

            // Initial setup
            UpdateLayout();
            // Both visualizations are applied once here so the edge has its brush, dash pattern
            // and icon state before any change event arrives.
            UpdateLoadVisualization();
            UpdateBearingVisualization();
        }

        /// <summary>
        /// Handles PropertyChanged event of the ViewManager class.
        /// </summary>
        private void ViewManager_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Zoom or scale changes only affect positions and sizes; colors and dash patterns are
            // left untouched.
            if (e.PropertyName == "ScaleFactor" || e.PropertyName == "CurrentSystemZoomLevel")
            {
                UpdateLayout();
            }
            else if (e.PropertyName == "LoadVisualization")
            {
                UpdateLoadVisualization();
            }
            else if (e.PropertyName == "BearingVisualization")
            {
                UpdateBearingVisualization();
            }
            else if (e.PropertyName == "FontSize")
            {
                // Maps the font level to a factor of the 14 point base, e.g. Big gives 14 * 1.25 =
                // 17.5, and at zoom 2 the label size becomes 8.75.
                switch (viewManager.FontSize)
                {
                    case FontsizeLevel.Tiny: currentBaseFontSize = initialFontSize * 0.25; break;
                    case FontsizeLevel.Small: currentBaseFontSize = initialFontSize * 0.5; break;
                    case FontsizeLevel.Normal: currentBaseFontSize = initialFontSize; break;
                    case FontsizeLevel.Big: currentBaseFontSize = initialFontSize * 1.25; break;
                    case FontsizeLevel.Bigger: currentBaseFontSize = initialFontSize * 1.5; break;
                    case FontsizeLevel.Biggest: currentBaseFontSize = initialFontSize * 2; break;

                    // Unknown levels fall back to the normal size instead of keeping the previous
                    // one.
                    default: currentBaseFontSize = initialFontSize; break;
                }
                // Divides by the zoom level so the text keeps a constant size on screen when the
                // drawing is zoomed.
                FontSize = currentBaseFontSize / VManager.CurrentSystemZoomLevel;
                
            }
        }

        /// <summary>
        /// Handles PropertyChanged event of the ParentModel class.
        /// </summary>
        private void parentModel_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Any model change refreshes everything, because the event does not tell which part of
            // the edge changed.
            UpdateLayout();
            UpdateLoadVisualization();
            UpdateBearingVisualization();
        }

        /// <summary>
        /// Updates all layout-related properties based on the values of the ParentModel
        /// and the current ZoomLevel.
        /// </summary>
        private void UpdateLayout()
        {
            // Read once so that all derived sizes in this pass use the same zoom value.
            double currentZoom = VManager.CurrentSystemZoomLevel;
            // Properties depended on the edge
            if (ParentModel.StartNode != null)
            {
                this.X1 = ParentModel.StartNode.X * viewManager.ScaleFactor;
                this.Y1 = ParentModel.StartNode.Y * viewManager.ScaleFactor;
            }
            // A missing node keeps the previous end point instead of clearing it, so one end can
            // update without the other.
            if (ParentModel.EndNode != null)
            {
                this.X2 = ParentModel.EndNode.X * viewManager.ScaleFactor;
                this.Y2 = ParentModel.EndNode.Y * viewManager.ScaleFactor;
            }

            // Depended on position
            this.LabelX = (this.mX1 + this.mX2) / 2 - 3;
            // Label and symbol positions are based on the midpoint of the edge. The label offset
            // of (-3, -5) is fixed, while symbol offsets are divided by the zoom so they keep a
            // constant screen distance, e.g. 12 / 2 = 6 at zoom 2.
            this.LabelY = (this.mY1 + this.mY2) / 2 - 5;
            this.LagersymbolPositionX = (this.mX1 + this.mX2) / 2 - 7 / currentZoom;
            this.LagersymbolPositionY = (this.mY1 + this.mY2) / 2;
            this.LastsymbolPositionX = (this.mX1 + this.mX2) / 2;
            this.LastsymbolPositionY = (this.mY1 + this.mY2) / 2 - 12 / currentZoom;


            // Depended on the ZoomLevel
            EdgeThickness = originalEdgeThickness / currentZoom;
            EdgeClickThickness = originalEdgeClickThickness / currentZoom;
            FontSize = currentBaseFontSize / currentZoom;

            // The tooltip is only rebuilt when both nodes exist, because it uses both node IDs;
            // otherwise the old text stays.
            if (ParentModel.StartNode != null && ParentModel.EndNode != null)
            {
                TooltipText = String.Format("Linie {0} (P{1} - P{2}), l={3}m", ParentModel.ID, ParentModel.StartNode.ID, ParentModel.EndNode.ID, Math.Round(ParentModel.Length, 2));
            }
        }

        /// <summary>
        /// Updates the values of the dashed edge
        /// based on the state of the BearingVisualization property 
        /// of the ViewManager.
        /// </summary>
        private void UpdateBearingVisualization()
        {
            // In dash mode the line pattern stands for the support type and all icons are hidden.
            // The pattern {1, 0} draws a solid line.
            if (viewManager.BearingVisualization == BearingVisualizationType.GreyDash)
            {
                // Bearing is checked first, so an edge that has a bearing and also a beam or
                // spring is shown as a bearing.
                if (ParentModel.HasBearing)
                {
                    StrokeDash = new DoubleCollection() { 2, 2 };
                }
                else if (ParentModel.HasBeamOrSpring && ParentModel.BeamOrSpring is BeamModel)
                {
                    StrokeDash = new DoubleCollection() { 2, 2, 4, 2 };
                    
                }
                else if (ParentModel.HasBeamOrSpring && ParentModel.BeamOrSpring is SpringModel)
                {
                    StrokeDash = new DoubleCollection() { 6, 2 };
                }
                else
                {
                    StrokeDash = new DoubleCollection() { 1, 0 };
                }
                IsBearingIconVisible = false;
                IsSpringIconVisible = false;
                IsBeamIconVisible = false;
            }
            else if (viewManager.BearingVisualization == BearingVisualizationType.Icon)
            {
                // In icon mode the line is always solid and at most one icon is visible, with a
                // bearing taking priority over a spring or beam.
                StrokeDash = new DoubleCollection() { 1, 0 };

                if (ParentModel.HasBearing == true)
                {
                    IsBearingIconVisible = true;
                    IsSpringIconVisible = false;
                    IsBeamIconVisible = false;
                }
                else if (ParentModel.HasBeamOrSpring && ParentModel.BeamOrSpring is SpringModel)
                {
                    IsSpringIconVisible = true;
                    IsBearingIconVisible = false;
                    IsBeamIconVisible = false; 
                }
                else if (ParentModel.HasBeamOrSpring && ParentModel.BeamOrSpring is BeamModel)
                {
                    IsSpringIconVisible = false;
                    IsBearingIconVisible = false;
                    IsBeamIconVisible = true;  
                }
                else
                {
                    IsBearingIconVisible = false;
                    IsSpringIconVisible = false;
                    IsBeamIconVisible = false;
                }
            }
            else
            {
                StrokeDash = new DoubleCollection() { 1, 0 };
                IsBearingIconVisible = false;
                IsSpringIconVisible = false;
                IsBeamIconVisible = false;
            }
        }

        /// <summary>
        /// Updates the values of the colored edge and the lasts
        /// based on the state of the LoadVisualization property.
        /// of the ViewManager.
        /// </summary>
        private void UpdateLoadVisualization()
        {
            // With red edges the load is shown by the color alone, so the load symbol is hidden.
            // In every other mode the edge is always drawn in the default blue.
            if (viewManager.LoadVisualization == LoadVisualizationType.RedEdge)
            {
                if (ParentModel.HasLoad)
                {
                    EdgeBrush = new SolidColorBrush(Colors.Red);
                }
                else
                {
                    EdgeBrush = new SolidColorBrush(Colors.DodgerBlue);
                }
                IsLoadsymbolVisible = false;
            }
            else if (viewManager.LoadVisualization == LoadVisualizationType.Lastsymbol)
            {
                EdgeBrush = new SolidColorBrush(Colors.DodgerBlue);

                if (ParentModel.HasLoad)
                {
                    IsLoadsymbolVisible = true;
                }
                else
                {
                    IsLoadsymbolVisible = false;
                }
            }
            else
            {
                EdgeBrush = new SolidColorBrush(Colors.DodgerBlue);
                IsLoadsymbolVisible = false;

            }
        }
    }
}
