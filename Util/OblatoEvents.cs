/*
 * Relays the end of a drag selection, given as two corner coordinates, from whoever raises it to
 * every subscriber through one lazily created shared instance. The private constructor keeps other
 * code from creating a second one.
 */
namespace Util
{
  public delegate void OblatoEventHandler(object sender, OblatoEventArgs e);

  public class OblatoEventArgs
  {
    private double mX1;
    private double mY1;
    private double mX2;
    private double mY2;

    public double X1
    {
      get { return mX1; }
      set { mX1 = value; }
    }

    public double Y1
    {
      get { return mY1; }
      set { mY1 = value; }
    }

    public double X2
    {
      get { return mX2; }
      set { mX2 = value; }
    }

    public double Y2
    {
      get { return mY2; }
      set { mY2 = value; }
    }

    public OblatoEventArgs(double x1, double y1, double x2, double y2)
    {
      X1 = x1;
      Y1 = y1;
      X2 = x2;
      Y2 = y2;
    }
  }

  public class OblatoEvents
  {
    private static OblatoEvents mInstance;

    public event OblatoEventHandler OnDragSelectionFinished;

    public static OblatoEvents Instance
    {
      get
      {
        if (mInstance == null)
        {
          mInstance = new OblatoEvents();
        }
        return mInstance;
      }
    }

    private OblatoEvents()
    {

    }

    public void RaiseOnDragSelectionFinishedEvent(
            object sender, double x1, double y1, double x2, double y2)
    {
      // With no subscribers the event field is null, so this check turns the call into a no-op
      // instead of a NullReferenceException.
      if (OnDragSelectionFinished != null)
      {
        OnDragSelectionFinished(sender, new OblatoEventArgs(x1, y1, x2, y2));
      }
    }

  }
}
