using System;
using System.Diagnostics.Contracts;
using Ranorex.Common.Types;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Conditions
{
  /// <summary>
  /// A group of conditions that are combined by a logical comparison operator.
  /// </summary>
  internal interface IConditionGroup : ICondition, IEquatable<IConditionGroup>
  {
    LogicalComparisonOperator Comparison { get; set; }

    ICondition[] Conditions { get; set; }
  }

  /// <summary>
  /// A logical comparison operator.
  /// </summary>
  internal enum LogicalComparisonOperator
  {
    [Localization ( "Ranorex.Core.CoreResources", "LogicalComparisonOperatorAnd" )]
    AND,
    [Localization ( "Ranorex.Core.CoreResources", "LogicalComparisonOperatorOr" )]
    OR
  }

}
