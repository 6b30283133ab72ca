/*
 * Wraps another property descriptor unchanged except for its display name, which comes from a
 * resource string instead of the wrapped descriptor.
 */
using System;
using System.ComponentModel;
using Ranorex.Controls.Properties;

namespace Ranorex.Controls
{
  internal class RecordItemArgumentRepoItemInfoPropertyDescriptor : PropertyWrapperBase
  {
    #region IVisibleProperty overrides...

    /// <summary>
    /// This overload combines the wrapped descriptor's attributes with attrs; the other keeps the
    /// copied attributes as they are.
    /// </summary>
    public RecordItemArgumentRepoItemInfoPropertyDescriptor (PropertyDescriptor innerProperty, Attribute[] attrs)
      : base(innerProperty, attrs)
    { }

    public RecordItemArgumentRepoItemInfoPropertyDescriptor (PropertyDescriptor innerProperty)
      : base(innerProperty)
    { }

    public override string DisplayName {
      get { return Resources.PropertyDescriptorsDisplayNameRepoItemText; }
    }

    #endregion IVisibleProperty overrides
  }
}
