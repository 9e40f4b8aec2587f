using System.ComponentModel;

namespace Util.PropertyChanged
{
  /// <summary>
  /// Basisklasse aller Modelle mit Änderungsbenachrichtigung.
  /// </summary>
  public class ModelBase : INotifyPropertyChanged
  {
    public event PropertyChangedEventHandler PropertyChanged;

    protected void OnPropertyChanged(string name, object newValue = null)
    {
      PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }
  }
}
