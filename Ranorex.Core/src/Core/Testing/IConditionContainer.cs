using System;
using System.Collections.Generic;
using Ranorex.Core.Data;
using Ranorex.Core.Testing.Conditions;

namespace Ranorex.Core.Testing
{
  internal interface IConditionContainer
  {
    String Name { get; }
    IEnumerable<Data.IDataBindingInfo> DataBindingInfos { get; }
    IConditionRoot RunCondition { get; set; }

    /// <summary>
    /// Get if the current test container has a run condition.
    /// </summary>
    bool HasCondition { get; }

    /// <summary>
    /// Get the run condition (evaluable == true) state.
    /// </summary>
    bool IsConditionEnabled { get; }

    /// <summary>
    /// Returns the first binding that matches a certain binding signature or null.
    /// </summary>
    IDataBindingInfo GetBinding ( DataBindingType bindingType, Guid sourceId, String valueSourceName );
  }
}
