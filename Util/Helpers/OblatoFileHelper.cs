using System;
using System.IO;

namespace Util.Helpers
{
  public static class OblatoFileHelper
  {
    /// <summary>
    /// Own working folder (the user's application data + "Oblato"); created on first access.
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
