using System;


namespace Ranorex.Core
{
  /// <summary>
  /// Base class for plugins.
  /// </summary>
  public class Plugin : Descriptor
  {
    bool initialized;

    /// <summary>
    /// Constructor.
    /// </summary>
    /// <param name="displayName">Name to be shown in UI/log.</param>
    /// <param name="description">Plugin description.</param>
    /// <param name="url">Link to further plugin information.</param>
    protected Plugin(string displayName, string description, string url)
      : base(displayName, description)
    {
      if (url == null)
      {
        throw new ArgumentNullException("url");
      }

      Url = url;
    }

    /// <summary>
    /// Gets the link to further plugin information.
    /// </summary>
    public string Url
    {
      get;
    }

    /// <summary>
    /// Initializes the plugin.
    /// </summary>
    public virtual void Initialize()
    {
      initialized = true;
    }

    /// <summary>
    /// Checks if the plugin has been initialized.
    /// </summary>
    internal void CheckInitialized()
    {
      if (!initialized)
      {
        throw new RanorexCoreException("The Plugin.Initialize() base method has not been called. When overriding this method, be sure to call the base class' method.");
      }
    }
  }
}
