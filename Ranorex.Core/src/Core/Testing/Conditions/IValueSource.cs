using System;
using System.Diagnostics.Contracts;
using Ranorex.Common.Types;
using Ranorex.Core.Data;
using Ranorex.Core.Testing.Interfaces;
using Ranorex.Libs.Xml;
using Ranorex.Core.Utils;
using Ranorex.Libs;

namespace Ranorex.Core.Testing.Conditions
{
  /// <summary>
  /// A value that can be validated and provided.
  /// </summary>
  internal interface IValueSource : IValidateable, ISerializableToXmlNode
  {
    /// <summary>
    /// Gets the current value of the value source.
    /// </summary>
    /// <returns>A concrete value.</returns>
    String GetValue ( );
  }

}
