namespace Util
{
  /// <summary>
  /// A simple data class for registering a file-type in the windows 
  /// registry against a particular program.
  /// </summary>
  public class FileAssociation
  {
    /// <summary>
    /// Plain data holder with no validation.
    /// </summary>
    public string Extension { get; set; }
    public string ProgId { get; set; }
    public string FileTypeDescription { get; set; }
    public string ExecutableFilePath { get; set; }
  }
}
