using System.Windows.Controls;
using Util.PropertyChanged;
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using Util;


namespace DataModel
{
    /// <summary>
    /// ViewModel to display a Node.
    /// </summary>
    public class NodeVM : Model
    {
        /// <summary>
        /// Dependent ModelClass
        /// </summary>
        public NodeModel ParentModel;

        /// <summary>
        /// CurrentLager of ParentModel
        /// </summary>
        public Lager CurrentLager { get { return ParentModel.CurrentLager; } }

        /// <summary>
        /// Zindex
        /// </summary>
        public int ZIndex { get { return 99; } }

        #region properties
        /// <summary>
        /// Node Diameter
        /// </summary>
        private static double initialNodeDiameter = 10;
        private double mNodeDiameter = initialNodeDiameter;
        /// <summary>
        /// Node Diameter
        /// </summary>
        public double NodeDiameter
        {
            get => mNodeDiameter;
            set
            {
                // Raising the change event only when the value differs avoids extra layout passes
                // on redraws that change nothing.
                if (mNodeDiameter != value)
                {
                    mNodeDiameter = value;
                    OnPropertyChanged(nameof(NodeDiameter));
                }
            }
        }

        /// <summary>
        /// This is the click area size in screen units before dividing by the zoom level.
        /// </summary>
        private static double initialClickareaDiameter = 20;
        /// <summary>
        /// ClickareaDiameter
        /// </summary>
        private double mClickareaDiameter;
        /// <summary>
        /// ClickareaDiameter
        /// </summary>
        public double ClickareaDiameter
        {
            get => mClickareaDiameter;
            set
            {
                if (mClickareaDiameter != value)
                {
                    mClickareaDiameter = value;
                    OnPropertyChanged(nameof(ClickareaDiameter), value);
                }
            }
        }

        /// <summary>
        /// FillBrush
        /// </summary>
        private SolidColorBrush mFillBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);
        /// <summary>
        /// FillBrush
        /// </summary>
        public SolidColorBrush FillBrush
        {
            get => mFillBrush;
            set
            {
                // Brushes are compared by reference, so a new brush with the same colour still
                // raises a change.
                if (mFillBrush != value)
                {
                    mFillBrush = value;
                    OnPropertyChanged(nameof(FillBrush));
                }
            }
        }

        /// <summary>
        /// LineBrush
        /// </summary>
        private Brush mLineBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkOrange);
        /// <summary>
        /// LineBrush
        /// </summary>
        public Brush LineBrush
        {
            get => mLineBrush;
            set
            {
                if (mLineBrush != value)
                {
                    mLineBrush = value;
                    OnPropertyChanged(nameof(LineBrush));
                }
            }
        }

        /// <summary>
        /// NodeThickness
        /// </summary>
        private static double initialNodeThickness = 2;
        private double mNodeThickness = initialNodeThickness;
        /// <summary>
        /// NodeThickness
        /// </summary>
        public double NodeThickness
        {
            get => mNodeThickness;
            set
            {
                if (mNodeThickness != value)
                {
                    mNodeThickness = value;
                    OnPropertyChanged(nameof(NodeThickness));
                }
            }
        }

        /// <summary>
        /// FontSize: edits the Textsize of Nodes
        /// </summary>
        private static double initialFontSize = 14;
        /// <summary>
        /// This value is static, so a font-size level chosen in one node's handler applies to every
        /// node. Each node's own FontSize still changes only when its handler runs.
        /// </summary>
        private static double currentBaseFontSize = initialFontSize;
        private double mFontSize = initialFontSize;
        /// <summary>
        /// FontSize: edits the Textsize of its textblocks
        /// </summary>
        public double FontSize
        {
            get => mFontSize;
            set
            {
                if (mFontSize != value)
                {
                    mFontSize = value;
                    OnPropertyChanged(nameof(FontSize), value);
                }
            }
        }

        /// <summary>
        /// IsSelected Tracker of parent model
        /// </summary>
        private bool mIsSelected;

        /// <summary>
        /// IsSelected Tracker of parent model
        /// </summary>
        public bool IsSelected
        {
            get => mIsSelected;
            set
            {
                if (mIsSelected != value)
                {
                    mIsSelected = value;

                    if (mIsSelected == true)
                        FillBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
                    else if (mIsSelected == false)
                        FillBrush = new SolidColorBrush(System.Windows.Media.Colors.Transparent);

                    // The parent model's selection is kept in step. That model's PropertyChanged
                    // then calls back into UpdateLayout, which returns here with an equal value
                    // and stops.
                    ParentModel.IsSelected = value;
                    OnPropertyChanged(nameof(IsSelected));
                }
            }
        }

        /// <summary>
        /// bool to display a Loadsymbol
        /// </summary>
        private bool mIsLoadsymbolVisible;
        /// <summary>
        /// bool to display a Loadsymbol
        /// </summary>
        public bool IsLoadsymbolVisible
        {
            get => mIsLoadsymbolVisible;
            set
            {
                if (mIsLoadsymbolVisible != value)
                {
                    mIsLoadsymbolVisible = value;
                    OnPropertyChanged(nameof(IsLoadsymbolVisible), value);
                }
            }
        }

        /// <summary>
        /// bool to display a Bearingsymbol
        /// </summary>
        private bool mIsBearingIconVisible;
        /// <summary>
        /// bool to display a Bearingsymbol
        /// </summary>
        public bool IsBearingIconVisible
        {
            get => mIsBearingIconVisible;
            set
            {
                if (mIsBearingIconVisible != value)
                {
                    mIsBearingIconVisible = value;
                    OnPropertyChanged(nameof(IsBearingIconVisible), value);
                }
            }
        }

        /// <summary>
        /// HasSpring of the ParentModel
        /// </summary>
        private bool mHasSpring;
        /// <summary>
        /// HasSpring of the ParentModel
        /// </summary>
        public bool HasSpring
        {
            get => mHasSpring;
            set
            {
                // There is no equality check here, so every assignment raises PropertyChanged.
                mHasSpring = value;
                OnPropertyChanged(nameof(HasSpring), null);
            }
        }

        /// <summary>
        /// ID of the Model
        /// </summary>
        public int ID => ParentModel.ID;

        /// <summary>
        /// X Coordinates of this node point
        /// </summary>
        private double mX;
        /// <summary>
        /// X Coordinates of this node point
        /// </summary>
        public double X
        {
            get => mX;
            set
            {
                if (mX != value)
                {
                    mX = value;
                    OnPropertyChanged(nameof(X), value);
                }
            }
        }
        
        /// <summary>
        /// Y Coordinates of this node point
        /// </summary>
        private double mY;
        /// <summary>
        /// Y Coordinates of this node point
        /// </summary>
        public double Y
        {
            get => mY;
            set
            {
                if (mY != value)
                {
                    mY = value;
                    OnPropertyChanged(nameof(Y), value);
                }
            }
        }

        /// <summary>
        /// Node Margin
        /// </summary>
        private static double initialNodeMargin = 2;
        private Thickness mNodeMargin = new Thickness(initialNodeMargin, initialNodeMargin, 0, 0);
        /// <summary>
        /// Node Margin
        /// </summary>
        public Thickness NodeMargin
        {
            get => mNodeMargin;
            set
            {
                // Thickness is a struct, so this comparison checks the four values rather than the
                // instance.
                if (mNodeMargin != value)
                {
                    mNodeMargin = value;
                    OnPropertyChanged(nameof(NodeMargin), value);
                }
            }
        }

        /// <summary>
        /// Clickarea X-Position
        /// </summary>
        private double mClickareaX;
        /// <summary>
        /// Clickarea X-Position
        /// </summary>
        public double ClickareaX
        {
            get => mClickareaX;
            set
            {
                if (mClickareaX != value)
                {
                    mClickareaX = value;
                    OnPropertyChanged(nameof(ClickareaX), value);
                }
            }
        }

        /// <summary>
        /// Clickarea Y-Position
        /// </summary>
        private double mClickareaY;
        /// <summary>
        /// Clickarea Y-Position
        /// </summary>
        public double ClickareaY
        {
            get => mClickareaY;
            set
            {
                if (mClickareaY != value)
                {
                    mClickareaY = value;
                    OnPropertyChanged(nameof(ClickareaY), value);
                }
            }
        }

        /// <summary>
        /// Loadsymbol X-Position
        /// </summary>
        private double mLagersymbolPositionX;
        /// <summary>
        /// Loadsymbol X-Position
        /// </summary>
        public double LagersymbolPositionX
        {
            get => mLagersymbolPositionX;
            set
            {
                if (mLagersymbolPositionX != value)
                {
                    mLagersymbolPositionX = value;
                    OnPropertyChanged(nameof(LagersymbolPositionX), value);
                }
            }
        }

        /// <summary>
        /// Loadsymbol Y-Position
        /// </summary>
        private double mLagersymbolPositionY;
        /// <summary>
        /// Loadsymbol Y-Position
        /// </summary>
        public double LagersymbolPositionY
        {
            get => mLagersymbolPositionY;
            set
            {
                if (mLagersymbolPositionY != value)
                {
                    mLagersymbolPositionY = value;
                    OnPropertyChanged(nameof(LagersymbolPositionY), value);
                }
            }
        }

        /// <summary>
        /// LastsymbolX Position
        /// </summary>
        private double mLastsymbolPositionX;
        /// <summary>
        /// LastsymbolX Position
        /// </summary>
        public double LastsymbolPositionX
        {
            get => mLastsymbolPositionX;
            set
            {
                if (mLastsymbolPositionX != value)
                {
                    mLastsymbolPositionX = value;
                    OnPropertyChanged(nameof(LastsymbolPositionX), value);
                }
            }
        }

        /// <summary>
        /// LastsymbolY Position
        /// </summary>
        private double mLastsymbolPositionY;
        /// <summary>
        /// LastsymbolY Position
        /// </summary>
        public double LastsymbolPositionY
        {
            get => mLastsymbolPositionY;
            set
            {
                if (mLastsymbolPositionY != value)
                {
                    mLastsymbolPositionY = value;
                    OnPropertyChanged(nameof(LastsymbolPositionY), value);
                }
            }
        }

        /// <summary>
        /// Deatermines the Stroke-Style of the Node
        /// </summary>
        private DoubleCollection mStrokeDash;
        /// <summary>
        /// Deatermines the Stroke-Style of the Node
        /// </summary>
        public DoubleCollection StrokeDash
        {
            get => mStrokeDash;
            set
            {
                // Every update creates a new DoubleCollection, so this comparison by reference
                // always raises a change.
                if (mStrokeDash != value)
                {
                    mStrokeDash = value;
                    OnPropertyChanged(nameof(StrokeDash), value);
                }
            }
        }

        /// <summary>
        /// bool to display a Springsymbol
        /// </summary>
        private bool mIsSpringIconVisible;
        /// <summary>
        /// bool to display a Springsymbol
        /// </summary>
        public bool IsSpringIconVisible
        {
            get => mIsSpringIconVisible;
            set
            {
                if (mIsSpringIconVisible != value)
                {
                    mIsSpringIconVisible = value;
                    OnPropertyChanged(nameof(IsSpringIconVisible), value);
                }
            }
        }

        #endregion

        #region ViewManager
        /// <summary>
        /// The instance is shared. The constructor subscribes to it and nothing shown unsubscribes,
        /// so the manager holds a reference to this view-model.
        /// </summary>
        private ViewManager viewManager = ViewManager.Instance;
        public ViewManager VManager { get => viewManager; }

        #endregion

        #region Constructor

        /// <summary>
        /// Constructs Node 
        /// </summary>
        /// <param name="parent">is the NodeModel to depict</param>
        public NodeVM(NodeModel parent)
        {
            //setting the parent-model
            ParentModel = parent;
            //subscribing to property changed to update the model
            this.ParentModel.PropertyChanged += new
                System.ComponentModel.PropertyChangedEventHandler(this.parentModel_PropertyChanged);
            //subscribing to property changed to update the model if changes have been made element
            //the weak subscription lets a removed node be collected
            System.ComponentModel.PropertyChangedEventManager.AddHandler(this.viewManager, this.ViewManager_PropertyChanged, string.Empty);
            //updating the layout of the Node
            UpdateLayout();
            //updating the visual appereance of bearings of the Node
            UpdateBearingVisualization();
            //updating the visual appereance of the Load vectors of the Node
            UpdateLoadVisualization();
        }
        #endregion

        #region PropertyModified
        /// <summary>
        /// Updates the Model according to property changes of its dependent model classes
        /// </summary>
        /// <param name="sender">the dependent model class</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void ViewManager_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        { 
            //update the layout if the scaling factor has changed
            if (e.PropertyName == nameof(viewManager.CurrentSystemZoomLevel))
                UpdateLayout();
            //update the appearance of the load vectors
            else if (e.PropertyName == nameof(viewManager.LoadVisualization))
                UpdateLoadVisualization();
            //update the appearance of the bearings
            else if (e.PropertyName == nameof(viewManager.BearingVisualization))
                UpdateBearingVisualization();
            //update textsize of the Nodes
            else if (e.PropertyName == nameof(viewManager.FontSize))
            {
                // The base size is stored before dividing by zoom, so a later zoom change can
                // rescale it in UpdateLayout.
                switch (viewManager.FontSize)
                {
                    // Each level scales the base size of 14. For example, Smallest gives 3.5 and
                    // Biggest gives 28.
                    case FontsizeLevel.Smallest:
                        currentBaseFontSize = initialFontSize * 0.25;
                        break;
                    case FontsizeLevel.Small:
                        currentBaseFontSize = initialFontSize * 0.5;
                        break;
                    case FontsizeLevel.Medium:
                        currentBaseFontSize = initialFontSize;
                        break;
                    case FontsizeLevel.Big:
                        currentBaseFontSize = initialFontSize * 1.25;
                        break;
                    case FontsizeLevel.Bigger:
                        currentBaseFontSize = initialFontSize * 1.5;
                        break;
                    case FontsizeLevel.Biggest:
                        currentBaseFontSize = initialFontSize * 2;
                        break;
                    // Levels not listed here fall back to the medium size.
                    default:
                        currentBaseFontSize = initialFontSize;
                        break;
                }
                // Dividing by the zoom level keeps the on-screen text size constant. At Big and
                // zoom 2 it is 14 * 1.25 / 2 = 8.75 canvas units.
                FontSize = currentBaseFontSize / VManager.CurrentSystemZoomLevel;
            }
        }
        /// <summary>
        /// Updates the model according to property changes of the dependent model class
        /// </summary>
        /// <param name="sender">the dependent model class</param>
        /// <param name="e">PropertyChangedEventArgs</param>
        private void parentModel_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            // Any change on the parent, whatever the property name, triggers a full refresh of
            // layout, bearings and loads.
            UpdateLayout();
            UpdateBearingVisualization();
            UpdateLoadVisualization();
        }
        #endregion

        /// <summary>
        /// Updates the layout of the model just below the Model
        /// </summary>
        private void UpdateLayout()
        {
            double scale = VManager.CurrentSystemZoomLevel;
            // Sizes are divided by the zoom level, so the node keeps the same on-screen size while
            // the canvas scale changes. At zoom 2 the diameter is 10 / 2 = 5.
            NodeDiameter = initialNodeDiameter / scale;
            NodeThickness = initialNodeThickness / scale;
            // Subtracting half the diameter turns the node centre into the top-left corner of the
            // ellipse. With ScaleFactor 1, X 100 and diameter 5, X becomes 97.5.
            X = ParentModel.X * VManager.ScaleFactor - mNodeDiameter / 2;
            Y = ParentModel.Y * VManager.ScaleFactor - mNodeDiameter / 2;
            // The bearing symbol is centred on the node using a fixed width of 14 screen units. At
            // zoom 2 it starts 14 / 2 / 2 = 3.5 units left of the node.
            LagersymbolPositionX = ParentModel.X * VManager.ScaleFactor - 14 / scale / 2;
            // The bearing symbol hangs just below the node, starting at its lower edge.
            LagersymbolPositionY = ParentModel.Y * VManager.ScaleFactor + mNodeDiameter / 2;
            // The load symbol is centred using a fixed width of 10 screen units.
            LastsymbolPositionX = ParentModel.X * VManager.ScaleFactor - 10 / scale / 2;
            // The load symbol sits 22 screen units above the node, so it stays clear of the circle
            // at any zoom.
            LastsymbolPositionY = ParentModel.Y * VManager.ScaleFactor - 22 / scale;
            ClickareaDiameter = initialClickareaDiameter / scale;
            // The click area is larger than the drawn node and centred on the same point, so small
            // nodes stay easy to hit.
            ClickareaX = (ParentModel.X * VManager.ScaleFactor) - (mClickareaDiameter / 2);
            ClickareaY = (ParentModel.Y * VManager.ScaleFactor) -(mClickareaDiameter / 2);
            FontSize = currentBaseFontSize / scale;
            // The symbol shows a load only in Symbol mode, as in UpdateLoadVisualization, which
            // does not run on a zoom change.
            IsLoadsymbolVisible = ParentModel.HasLoad && viewManager.LoadVisualization == Util.LoadVisualizationType.Symbol;
            // The selection setter writes back to ParentModel only when the value differs, so
            // copying it back here does not loop.
            IsSelected = ParentModel.IsSelected;
            // The margin shrinks with zoom in the same way as the other sizes, so the on-screen
            // offset stays at 2 units.
            NodeMargin = new Thickness(initialNodeMargin / scale, initialNodeMargin / scale, 0, 0);
           
        }

        /// <summary>
        /// Updates the visual appereance of the Bearing of the Model
        /// </summary>
        private void UpdateBearingVisualization()
        {
            if (viewManager.BearingVisualization == Util.BearingVisualizationType.Style)
            {
                // A bearing takes priority over a spring when a node has both.
                if (ParentModel.HasBearing == true)
                    StrokeDash = new DoubleCollection() { 1.5, 1 };
                else if (ParentModel.HasSpring == true)
                    StrokeDash = new DoubleCollection() { 1, 1 };
                else
                    StrokeDash = new DoubleCollection() { 1, 0 };

                // Style mode and Symbol mode never show together, so both icons are hidden here.
                IsBearingIconVisible = false;
                IsSpringIconVisible = false;
            }
            else if(viewManager.BearingVisualization == BearingVisualizationType.Symbol)
            {
                // In Symbol mode the outline stays solid and only the icons show the bearing type.
                StrokeDash = new DoubleCollection() { 1, 0 };
                
                if (ParentModel.HasBearing == true)
                {
                    IsBearingIconVisible = true;
                    IsSpringIconVisible = false;
                }
                else if(ParentModel.HasSpring == true)
                {
                    IsSpringIconVisible = true;
                    IsBearingIconVisible = false;
                }
                else
                {
                    IsBearingIconVisible = false;
                    IsSpringIconVisible = false;
                }
                
            }
            else
            {
                // Any other visualization mode draws a plain node with no bearing marks.
                StrokeDash = new DoubleCollection() { 1, 0 };
                IsBearingIconVisible = false;
                IsSpringIconVisible = false;
            }
        }

        /// <summary>
        /// Updates the visual appereance of the load vectors of the Model
        /// </summary>
        private void UpdateLoadVisualization()
        {
            if(viewManager.LoadVisualization == Util.LoadVisualizationType.Color)
            {
                if (ParentModel.HasLoad)
                    LineBrush = new SolidColorBrush(System.Windows.Media.Colors.Red);
                else
                    LineBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkOrange);

                // In Color mode the load is shown by a red outline, so the symbol stays hidden.
                IsLoadsymbolVisible = false;
            }
            else if (viewManager.LoadVisualization == Util.LoadVisualizationType.Symbol)
            {
                // The outline is reset to the default colour so that red from Color mode does not
                // carry over.
                LineBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkOrange);

                if (ParentModel.HasLoad)
                    IsLoadsymbolVisible = true;
                else
                    IsLoadsymbolVisible = false;
            }
            else
            {
                // Any other load mode shows no load at all.
                LineBrush = new SolidColorBrush(System.Windows.Media.Colors.DarkOrange);
                IsLoadsymbolVisible = false;
            }
        }
    }
}
