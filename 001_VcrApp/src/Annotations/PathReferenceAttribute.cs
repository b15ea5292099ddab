using System;

namespace VcrApp.Annotations
{
  /// <summary>
  /// Indicates that a parameter is a path to a file or a folder
  /// </summary>
  [AttributeUsage(AttributeTargets.Parameter)]
  public class PathReferenceAttribute : Attribute
  {
    public PathReferenceAttribute() { }

    public PathReferenceAttribute(string basePath)
    {
      BasePath = basePath;
    }

    public string BasePath { get; private set; }
  }
}
