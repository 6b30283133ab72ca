/*
 * Pairs a BeforeGracefulExit event with a RaiseGracefulExit method for exit notification.
 */
using System;

namespace Ranorex.Core.Utils
{
  internal interface ILifecycleService
  {
    event EventHandler BeforeGracefulExit;
    void RaiseGracefulExit();
  }
}
