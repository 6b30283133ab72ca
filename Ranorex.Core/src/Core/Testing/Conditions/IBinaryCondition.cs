using System;
using Ranorex.Common.Types;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Conditions
{
  /// <summary>
  /// Comparison of two ValueSources.
  /// 
  /// Example: Compare an inherited variable that is fed with the data of a SQL table with a fixed string 
  /// </summary>
  internal interface IBinaryCondition : ICondition
  {
    ValueComparisonOperator Comparison { get; set; }

    IValueSource LValue { get; set; }

    IValueSource RValue { get; set; }
  }


  /// <summary>
  /// Comparison operator
  /// </summary>
  internal enum ValueComparisonOperator
  {
    [Localization ( "Ranorex.Core.CoreResources", "ValueComparisonOperatorIsEqual" )]
    IsEqual,
    [Localization ( "Ranorex.Core.CoreResources", "ValueComparisonOperatorIsNotEqual" )]
    IsNotEqual
  }

}
