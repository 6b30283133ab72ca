/*
 * Marker attribute with no members, allowed at most once on a constructor.
 */
#pragma warning disable 1591

using System;

namespace Newtonsoft.Json
{
  [AttributeUsage(AttributeTargets.Constructor, AllowMultiple = false)]
  internal sealed class JsonConstructorAttribute : Attribute
  {
  }
}
