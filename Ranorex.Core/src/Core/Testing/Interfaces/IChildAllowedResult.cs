/*
 * Carries whether a child is allowed, with an optional exception alongside.
 */
using System;
using Ranorex.Common.Types;
using Ranorex.Libs;

namespace Ranorex.Core.Testing.Interfaces
{
  public interface IChildAllowedResult
  {
    Boolean IsAllowed { get; }

    Opt<Exception> Exception { get; }
  }
}
