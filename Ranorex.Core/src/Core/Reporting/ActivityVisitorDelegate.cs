using System;

namespace Ranorex.Core.Reporting
{
  /// <summary>Delegate that describes the signature of an activity visitor function.</summary>
  public delegate bool ActivityVisitorDelegate ( Activity activity );
}
