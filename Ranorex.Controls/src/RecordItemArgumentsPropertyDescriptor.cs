/*
 * Describes a record item's argument collection as one grid row, labelled "Arguments", whose value
 * is iArgs.Arguments. Edits go through a collection editor and are written back with
 * iArgs.SetArguments. The descriptor's internal name comes from iArgs.PropertyName.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ranorex.Core.Recorder;


namespace Ranorex.Controls
{
  internal class RecordItemArgumentsPropertyDescriptor : PropertyDescriptor
  {
    internal readonly IArguments iArgs;
    #region Construction/Initialization
    internal RecordItemArgumentsPropertyDescriptor (IArguments iArgs)
      : base(iArgs.PropertyName, new Attribute[] { })
    {
      this.iArgs = iArgs;
    }
    #endregion Construction/Initialization

    public override TypeConverter Converter {
      // A new converter is built on every access, so it reflects iArgs.IsBrowsable at that moment.
      get { return new RecordItemArgumentsConverter(iArgs.IsBrowsable); }
    }

    #region IVisibleProperty overrides...

    public override string DisplayName {
      get { return "Arguments"; }
    }

    public override bool IsBrowsable {
      get { return true; }
    }

    public override Type? ComponentType {
      get { return typeof(RecordItem); }
    }

    public override bool IsReadOnly {
      get { return false; }
    }

    public override Type PropertyType {
      get { return typeof(Arguments); }
    }

    public override object GetEditor (Type editorBaseType)
    {
      // Returns the collection editor for every requested editor base type.
      return new RecordItemArgumentsCollectionEditor(iArgs);
    }

    public override bool CanResetValue (object component)
    {
      return false;
    }

    public override object? GetValue (object? component)
    {
      return iArgs.Arguments;
    }

    public override void ResetValue (object component)
    {
      throw new NotImplementedException();
    }

    public override void SetValue (object? component, object? value)
    {
      // The value is cast to Arguments, so assigning any other type throws InvalidCastException.
      iArgs.SetArguments((Arguments)value!);
    }

    public override bool ShouldSerializeValue (object component)
    {
      return true;
    }

    #endregion IVisibleProperty overrides
  }
}
