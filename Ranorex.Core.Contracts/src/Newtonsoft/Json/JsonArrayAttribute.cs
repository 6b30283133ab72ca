/*
 * Attribute for a class or interface, allowed at most once per type, that extends the container
 * attribute with a flag allowing null items, set by constructor or property.
 */
#pragma warning disable 1591

using System;

namespace Newtonsoft.Json
{
  [AttributeUsage(AttributeTargets.Class | AttributeTargets.Interface, AllowMultiple = false)]
  internal sealed class JsonArrayAttribute : JsonContainerAttribute
  {
    private bool _allowNullItems;

    public bool AllowNullItems
    {
      get { return this._allowNullItems; }
      set { this._allowNullItems = value; }
    }

    public JsonArrayAttribute()
    {
    }

    public JsonArrayAttribute(bool allowNullItems)
    {
      this._allowNullItems = allowNullItems;
    }

    public JsonArrayAttribute(string id)
      : base(id)
    {
    }
  }
}
