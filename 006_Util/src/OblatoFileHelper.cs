using System;
using System.IO;

namespace Util.Helpers
{
  public static class OblatoFileHelper
  {
    /// <summary>
    /// Eigener Arbeitsordner (Anwendungsdaten des Benutzers + "Oblato"); wird beim ersten Zugriff angelegt.
    /// </summary>
    public static string OblatoBasePath
    {
      get
      {
        string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData), "Oblato");
        Directory.CreateDirectory(path);
        return path;
      }
    }
  }
}
