using System;

namespace Ranorex.Core.Testing
{
  internal interface IModuleVariableId
  {
    /// <summary>
    /// Id of the variable.
    /// </summary>
    CaseInsensitiveString Id { get; }
    /// <summary>
    /// Name of the variable.
    /// </summary>
    CaseInsensitiveString Name { get; }
    /// <summary>
    /// Id of the module the variable is used in.
    /// </summary>
    CaseInsensitiveString ModuleId { get; }
    /// <summary>
    /// Name of the module the variable is used in.
    /// </summary>
    String ModuleName { get; }

    String ModulePath { get; }

    /// <summary>
    /// If the module has a path attached, it:
    /// loop over all path components and reverse them
    /// replace '/' and '\' with "::" and concat all of them.
    /// 
    /// To make things easy, I just added the name of the target module regardless it it has a path or not
    /// </summary>
    String FullyQualifiedModuleName { get; }
  }
}
