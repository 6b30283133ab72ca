using System;
using static Ranorex.Common.Extensions.TreeOperationExtensions;
using Ranorex.Common.Types;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Testing.Conditions
{
  /// <summary>
  /// Validation of a condition.
  /// </summary>
  internal interface IValidateable
  {
    /// <summary>
    /// Validates the condition.
    /// Checks whether all properties are set.
    /// </summary>
    /// <returns>A Unit instance or an Error instance.</returns>
    Res<Unit, Error> Validate();
  }

  /// <summary>
  /// An evaluable condition with bound values.
  /// </summary>
  internal interface ICondition : IValidateable, ISerializableToXmlNode, IEquatable<ICondition>, IGetChildren<ICondition>
  {
    /// <summary>
    /// Evaluate the condition. 
    /// </summary>
    /// <returns>An evaluation result or an <see cref="Error"/> in case an exception occured.</returns>
    Res<EvaluationResult, Error> Evaluate();
  }

}
