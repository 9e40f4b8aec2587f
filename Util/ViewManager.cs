/*
 * Lazily creates one shared instance that holds the drawing scale, zoom levels, cursor, chosen
 * load case, result quantities, filter range, font size and visualization modes. Every settable
 * property compares the incoming value with the stored one. It raises PropertyChanged only on a
 * difference, so bindings that write back unchanged values cause no extra events. The value passed
 * to OnPropertyChanged is ignored by ModelBase; listeners get only the property name.
 */
using System.Windows;
using Util.PropertyChanged;

namespace Util
{
  /// <summary>
  /// Singleton holding the display state (scale, zoom, cursor, visualization types, result filter).
  /// </summary>
  public class ViewManager : ModelBase
  {
    private static ViewManager mInstance;

    public static ViewManager Instance
    {
      get
      {
        if (mInstance == null)
        {
          mInstance = new ViewManager();
        }
        return mInstance;
      }
    }

    private ViewManager()
    {
    }

    /// <summary>
    /// Metres to pixels.
    /// </summary>
    public double ScaleFactor { get; } = 50;

    /// <summary>
    /// The zoom setters below accept any value; these bounds are only exposed for others to read.
    /// </summary>
    public double MinZoomLevel { get; } = 0.1;

    public double MaxZoomLevel { get; } = 10;

    /// <summary>
    /// Shift of the drawing, so that coordinates down to Globals.MinimumSupportedCoordinate are visible.
    /// </summary>
    public double VisualTranslateX => -Globals.MinimumSupportedCoordinate * ScaleFactor;

    /// <summary>
    /// This is a product with ScaleFactor 50. For example, a minimum coordinate of -10 m gives a
    /// shift of 500 pixels on both axes.
    /// </summary>
    public double VisualTranslateY => -Globals.MinimumSupportedCoordinate * ScaleFactor;

    private double mCurrentSystemZoomLevel = 1;
    public double CurrentSystemZoomLevel
    {
      get { return mCurrentSystemZoomLevel; }
      // The comparison is exact, so any tiny change notifies. Because NaN never equals itself,
      // assigning NaN raises the event every time.
      set { if (mCurrentSystemZoomLevel != value) { mCurrentSystemZoomLevel = value; OnPropertyChanged(nameof(CurrentSystemZoomLevel), value); } }
    }

    private double mCurrentResultZoomLevel = 1;
    public double CurrentResultZoomLevel
    {
      get { return mCurrentResultZoomLevel; }
      set { if (mCurrentResultZoomLevel != value) { mCurrentResultZoomLevel = value; OnPropertyChanged(nameof(CurrentResultZoomLevel), value); } }
    }

    private Point mCursorPosition;
    public Point CursorPosition
    {
      get { return mCursorPosition; }
      // Point is a struct, so this compares X and Y by value.
      set { if (mCursorPosition != value) { mCursorPosition = value; OnPropertyChanged(nameof(CursorPosition), value); } }
    }

    private object mCurrentSystemDisplayLastfall;
    public object CurrentSystemDisplayLastfall
    {
      get { return mCurrentSystemDisplayLastfall; }
      // On object, != compares references. Two separately boxed equal numbers therefore count as a
      // change and notify.
      set { if (mCurrentSystemDisplayLastfall != value) { mCurrentSystemDisplayLastfall = value; OnPropertyChanged(nameof(CurrentSystemDisplayLastfall), value); } }
    }

    /// <summary>
    /// Starts at nxx (0), the default enum value.
    /// </summary>
    private LFKResultDisplayUnit mLFKDisplayUnit;
    public LFKResultDisplayUnit LFKDisplayUnit
    {
      get { return mLFKDisplayUnit; }
      set { if (mLFKDisplayUnit != value) { mLFKDisplayUnit = value; OnPropertyChanged(nameof(LFKDisplayUnit), value); } }
    }

    private LFResultDisplayUnit mLFDisplayUnit;
    public LFResultDisplayUnit LFDisplayUnit
    {
      get { return mLFDisplayUnit; }
      set { if (mLFDisplayUnit != value) { mLFDisplayUnit = value; OnPropertyChanged(nameof(LFDisplayUnit), value); } }
    }

    public void SetLFKDisplayUnit()
    {
      // The value is assigned through the LFKDisplayUnit setter, so a different mapped unit raises
      // its notification. Call this after LFDisplayUnit changes to keep the two in step.
      LFKDisplayUnit = HelperMethods.GetLfkUnitForLfUnit(LFDisplayUnit);
    }

    private bool mIsFilterEnabled;
    public bool IsFilterEnabled
    {
      get { return mIsFilterEnabled; }
      set { if (mIsFilterEnabled != value) { mIsFilterEnabled = value; OnPropertyChanged(nameof(IsFilterEnabled), value); } }
    }

    /// <summary>
    /// The filter range starts at 0 to 0; IsFilterEnabled decides whether it applies.
    /// </summary>
    private double mMinimumFilterValue;
    public double MinimumFilterValue
    {
      get { return mMinimumFilterValue; }
      set { if (mMinimumFilterValue != value) { mMinimumFilterValue = value; OnPropertyChanged(nameof(MinimumFilterValue), value); } }
    }

    private double mMaximumFilterValue;
    public double MaximumFilterValue
    {
      get { return mMaximumFilterValue; }
      set { if (mMaximumFilterValue != value) { mMaximumFilterValue = value; OnPropertyChanged(nameof(MaximumFilterValue), value); } }
    }

    private FontsizeLevel mFontSize = FontsizeLevel.Medium;
    public FontsizeLevel FontSize
    {
      get { return mFontSize; }
      set { if (mFontSize != value) { mFontSize = value; OnPropertyChanged(nameof(FontSize), value); } }
    }

    /// <summary>
    /// Defaults to 0, which is both Style and GreyDash.
    /// </summary>
    private BearingVisualizationType mBearingVisualization;
    public BearingVisualizationType BearingVisualization
    {
      get { return mBearingVisualization; }
      set { if (mBearingVisualization != value) { mBearingVisualization = value; OnPropertyChanged(nameof(BearingVisualization), value); } }
    }

    /// <summary>
    /// Defaults to 0, which is both Color and RedEdge.
    /// </summary>
    private LoadVisualizationType mLoadVisualization;
    public LoadVisualizationType LoadVisualization
    {
      get { return mLoadVisualization; }
      set { if (mLoadVisualization != value) { mLoadVisualization = value; OnPropertyChanged(nameof(LoadVisualization), value); } }
    }
  }
}
