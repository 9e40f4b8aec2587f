using System.ComponentModel;

namespace Util.PropertyChanged
{
  /// <summary>
  /// Base class of all models that report property changes.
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
