using System;
using System.Diagnostics.CodeAnalysis;
using Ranorex.Core.Controls.MaintenanceMode;
using Ranorex.Core.Messaging;
using Ranorex.Core.Remoting;
using Ranorex.Core.Repository;
using Ranorex.Core.Resolver;

namespace Ranorex.Core.Testing.Services
{
  /// <summary>
  /// Potentially may allow to reintroduce user-driven maintenance mode in the future (on
  /// top of pausing feature). Restores original maintenance mode message window for runtime,
  /// complete with screenshot of the element etc.  
  /// </summary>
  internal interface IMaintenanceModeService
  {
    MaintenanceModeResult ShowHandledException( RanorexException rxEx );
    
    T HandleElementNotFound<T>(Func<T> action, RepoItemInfo entry);
    
    T HandleValidateAttribute<T>(Func<T> action, IAttributeValidation attributeValidation);
    
    bool IsEnabled { get; }
    bool CanRetry { get; }

    T IgnoreHandlingForException<T>(Func<T> action, params Type[] ignoredExceptionType);
  }
}
