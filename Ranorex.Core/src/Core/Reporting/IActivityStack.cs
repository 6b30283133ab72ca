/*
 * Exposes the current activity and events tied to activities beginning and ending.
 */
using System;

namespace Ranorex.Core.Reporting
{
  internal interface IActivityStack
  {
    event EventHandler BeginActivity;

    event EventHandler EndActivity;
    event EventHandler AfterEndActivity;

    IActivity Current { get; }
  }
}
