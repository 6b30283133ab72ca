namespace Ranorex.Core.Testing
{
  public interface IModule : IIterable
  {
    /// <summary>
    /// Retrieve the name of this module
    /// </summary>
    string Name { get; }

    /// <summary>
    /// Get a value indicating whether [this module has warnings].
    /// </summary>
    /// <value>
    /// <c>true</c> if [this module has warnings]; otherwise, <c>false</c>.
    /// </value>
    bool HasWarnings { get; }
  }
}
