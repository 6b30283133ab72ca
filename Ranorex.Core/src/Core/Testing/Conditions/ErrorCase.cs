using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.Core.Testing.Conditions
{
  /// <summary>
  /// Cases in which a condition could not be evaluated.
  /// </summary>
  internal enum ErrorCase
  {
    UnknownError = 0,
    UnexpectedException = 1,
    ArgumentNull = 2,
    LeftArgumentNull = 3,
    RightArgumentNull = 4,
    LeftArgumentInvalid = 5,
    Disabled = 6
  }


}
