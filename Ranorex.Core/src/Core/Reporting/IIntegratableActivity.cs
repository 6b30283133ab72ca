/*
 * An activity that can turn itself into a sequence of integration results.
 */
using System.Collections.Generic;
using Ranorex.Contracts.Integrations.Studio.Types;

namespace Ranorex.Core.Reporting
{
  internal interface IIntegratableActivity : IActivity
  {
    IEnumerable<IResult> CreateResults ( );
  }
}
