using System;
using ICSharpCode.SharpDevelop.SourceControl;
using Microsoft.Win32;

namespace Ranorex.Addins
{
  /// <summary>
  /// Contains information about an SCC provider.
  /// </summary>
  public class SCCProviderInfo : ISourceControlInfo
  {
    public SCCProviderInfo(string fullName)
    {
      name = shortName = fullName;
    }

    public SCCProviderInfo(string fullName, string registryPath) : this(fullName)
    {
      var registry = Registry.LocalMachine.OpenSubKey(registryPath);
      fileName = (string)registry.GetValue(@"SCCServerPath");
    }

    string shortName;
    readonly string name;
    readonly string fileName;

    /// <summary>
    /// Gets the source control provider's file name.
    /// </summary>
    public string FileName
    {
      get { return fileName; }
    }

    /// <summary>
    /// Gets the source control provider's name.
    /// </summary>
    public string Name
    {
      get { return name; }
    }

    /// <summary>
    /// Gets or sets the source control provider's short name.
    /// </summary>
    public string ShortName
    {
      get { return shortName; }
      set { shortName = value; }
    }

    /// <summary>
    /// Gets the source control provider's type.
    /// </summary>
    public Type SourceControlType
    {
      get { return typeof(SCCProvider); }
    }
    
    public static bool operator ==(SCCProviderInfo a, SCCProviderInfo b)
    {
      if ((object)a == (object)b) return true;
      if ((object)a == null) return false;
      return (a.Equals(b));
    }

    public static bool operator !=(SCCProviderInfo a, SCCProviderInfo b)
    {
      return !(a == b);
    }

    public override string ToString()
    {
      return shortName;
    }

    public override bool Equals(object obj)
    {
      var info = obj as SCCProviderInfo;
      if (info == null)
        return false;

      var result = (name == info.name);
      if (fileName != null)
        result = result && fileName == info.fileName;

      return result;
    }

    public override int GetHashCode()
    {
      int code = name.GetHashCode();
      if(fileName != null)
        code ^= fileName.GetHashCode();
      return code;
    }
  }
}
