using System;
using System.ComponentModel;

namespace Ranorex.Controls
{
  /// <summary>
  /// Read-only property descriptor. This class is used to display all properties in a PropertyGrid as (really) read-only.
  /// 
  /// Note that setting the PropertyGrid itself to read-only does not display any editors *AT ALL!*. 
  /// Hence we programmatically set all properties as read-only here.
  /// 
  /// The only editor which is displayed by default is the <see cref="System.Drawing.Design.FileNameEditor"/> for file properties.
  /// Since we want to display the file paths as text box which allows script code copy-paste, we have to hide the editor by erasing the attribute from the property descriptor.
  /// 
  /// </summary>
  public class ReadOnlyPropertyDescriptor : PropertyWrapperBase
  {
    private class ReadOnlyEditor : System.Drawing.Design.UITypeEditor
    {
      public override System.Drawing.Design.UITypeEditorEditStyle GetEditStyle (ITypeDescriptorContext context)
      {
        return System.Drawing.Design.UITypeEditorEditStyle.None;
      }
    }

    private readonly PropertyDescriptor innerProperty;

    public ReadOnlyPropertyDescriptor (PropertyDescriptor innerProperty, Attribute[] attrs)
      : base(innerProperty, attrs)
    {
      this.innerProperty = innerProperty;
    }

    public override TypeConverter Converter {
      get {
        var t = innerProperty.Converter;
        return t is ReadOnlyTypeConverter ? t : new ReadOnlyTypeConverter(t);
      }
    }

    public override bool IsReadOnly {
      get {
        return true;
      }
    }

    public override bool CanResetValue (object component)
    {
      return false;
    }

    public override object? GetEditor (Type editorBaseType)
    {
      if (innerProperty.GetEditor(editorBaseType) != null)
        return new ReadOnlyEditor();

      return null;
    }

    public override void ResetValue (object component)
    {
    }

    public override void SetValue (object? component, object? value)
    {
    }

    public static ReadOnlyPropertyDescriptor Create (PropertyDescriptor innerProperty)
    {
      var attrs = new System.Collections.Generic.List<Attribute>();

      foreach (Attribute a in innerProperty.Attributes) {
        if (!(a is EditorAttribute))
          attrs.Add(a);
      }

      attrs.Add(new ReadOnlyAttribute(true));

      return new ReadOnlyPropertyDescriptor(innerProperty, attrs.ToArray());
    }
  }
}
