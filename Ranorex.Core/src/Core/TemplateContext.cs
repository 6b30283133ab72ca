/*
 * Event arguments carrying a template's label, start index and data item, plus a Result field that
 * can be set.
 */
using System;
using System.Collections;

namespace Ranorex.Core
{
  internal class TemplateContext : EventArgs
  {
    public object Result;
    internal IEnumerator Repeaterator;
    internal readonly int StartIndex;
    internal readonly object ParentUserItem;
    public string Label;
    internal string ContextLabel;

    internal TemplateContext(object data, string label, int startIndex)
    {
      Label = label;
      StartIndex = startIndex;
      ParentUserItem = data;
    }

    public object UserItem
    {
      // While Repeaterator is set, this yields the enumerator's current element; otherwise it
      // falls back to the data passed to the constructor.
      get { return Repeaterator == null ? ParentUserItem : Repeaterator.Current; }
    }
  }
}
