using System;
using System.Collections.Generic;
using System.Diagnostics.Contracts;
using Ranorex.Common.Types;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Conditions
{
  /// <summary>
  /// App-wide root of a condition tree.
  /// Library users should not need to use this interface.
  /// </summary>
  internal interface IConditionRoot : IConditionGroup, IEquatable<IConditionRoot>
  {
    /// <summary>
    /// Gets or sets the flag indiating whether the condition should be evaluated or not.
    /// If Enabled is false, Evaluate will return True
    /// </summary>
    bool Enabled { get; set; }

    IEnumerable<ICondition> Traverse();
  }

}
