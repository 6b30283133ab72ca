/*
 * Wraps a method descriptor so it appears under a given name with a supplied converter, always
 * browsable and editable. Getting and setting values still go to the wrapped descriptor through
 * PropertyWrapperBase.
 */
using System;
using System.ComponentModel;

namespace Ranorex.Controls
{
  internal class RecordItemPropertyWithArguments : PropertyWrapperBase
  {
    #region Private attributes...
    private readonly TypeConverter typeConverter;
    private readonly string name;
    private PropertyDescriptor methodDescr;
    #endregion Private attributes


    #region Construction/Initialization...

    internal RecordItemPropertyWithArguments (PropertyDescriptor methodDescr, string propName, TypeConverter typeConverter)
      : base(methodDescr)
    {
      this.name = propName;
      this.typeConverter = typeConverter;
      this.methodDescr = methodDescr;
    }

    #endregion Construction/Initialization


    #region IVisibleProperty overrides...

    public override TypeConverter Converter {
      get { return typeConverter; }
    }

    /// <summary>
    /// Only Name is replaced; DisplayName still comes from what was copied from the wrapped
    /// descriptor.
    /// </summary>
    public override string Name {
      get { return name; }
    }

    public override bool IsBrowsable {
      get { return true; }
    }

    public override bool IsReadOnly {
      get { return false; }
    }

    public override object GetEditor (Type editorBaseType)
    {
      // A user-code method converter gets the method-name editor whatever editorBaseType is. Any
      // other converter falls back to the standard lookup based on attributes and type.
      if (typeConverter is UserCodeRecordItemMethodConverter)
        return new UserCodeMethodNameEditor();

      return base.GetEditor(editorBaseType);
    }

    public override bool CanResetValue (object component)
    {
      return false;
    }

    public override void ResetValue (object component)
    {
      // Reset is unsupported; CanResetValue returning false keeps the grid from offering it.
      throw new NotImplementedException();
    }

    public override bool ShouldSerializeValue (object component)
    {
      return true;
    }

    #endregion IVisibleProperty overrides

  }
}
