using System.Collections.Generic;

namespace Ranorex.Core.Testing
{
  /// <summary>
  /// Interface to set watchlist properties
  /// </summary>
  internal interface IOverrideModuleVariableHost
  {
    /// <summary>
    /// Sets the variable value using the data provider
    /// </summary>
    void SetValues( TestModuleLeaf module, Data.ReflectionDataProvider refDataProvider );

    /// <summary>
    /// updates datapackage
    /// </summary>
    void SaveValues( TestModuleLeaf module, Data.ReflectionDataProvider refDataProvider );

    /// <summary>
    /// Provides available variables and values
    /// </summary>
    IDictionary<CaseInsensitiveString, string> GetAvailableModuleVarGuids(
        TestModuleLeaf module );
  }
}
