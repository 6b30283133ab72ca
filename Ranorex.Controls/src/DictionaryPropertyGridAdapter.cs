using System;
using System.Collections;
using System.ComponentModel;

namespace Ranorex.Controls
{
  /// <summary>
  /// Adapter class for IDryObjects
  /// </summary>
  internal class DictionaryPropertyGridAdapter : ICustomTypeDescriptor
  {
    private readonly IDictionary dict;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="d">Dictionary (IDryObject)</param>
    public DictionaryPropertyGridAdapter (IDictionary d)
    {
      dict = d;
    }

    /// <summary>
    /// Get component name
    /// </summary>
    /// <returns>Component name</returns>
    public string GetComponentName ()
    {
      return TypeDescriptor.GetComponentName(this, true);
    }

    /// <summary>
    /// Get default event
    /// </summary>
    /// <returns>Event descriptor</returns>
    public EventDescriptor GetDefaultEvent ()
    {
      return TypeDescriptor.GetDefaultEvent(this, true);
    }

    /// <summary>
    /// Get class name
    /// </summary>
    /// <returns>Class name</returns>
    public string GetClassName ()
    {
      return TypeDescriptor.GetClassName(this, true);
    }

    /// <summary>
    /// Get events
    /// </summary>
    /// <param name="attributes">Event attributes</param>
    /// <returns>Event collection</returns>
    public EventDescriptorCollection GetEvents (Attribute[] attributes)
    {
      return TypeDescriptor.GetEvents(this, attributes, true);
    }

    /// <summary>
    /// Get events
    /// </summary>
    /// <returns>Event collection</returns>
    EventDescriptorCollection ICustomTypeDescriptor.GetEvents ()
    {
      return TypeDescriptor.GetEvents(this, true);
    }

    /// <summary>
    /// Get converter
    /// </summary>
    /// <returns>Type converter</returns>
    public TypeConverter GetConverter ()
    {
      return TypeDescriptor.GetConverter(this, true);
    }

    /// <summary>
    /// Get property owner
    /// </summary>
    /// <param name="pd">Property descriptor</param>
    /// <returns>Dictionary</returns>
    public object GetPropertyOwner (PropertyDescriptor pd)
    {
      return dict;
    }

    /// <summary>
    /// Get attributes
    /// </summary>
    /// <returns>Attribute collection</returns>
    public AttributeCollection GetAttributes ()
    {
      return TypeDescriptor.GetAttributes(this, true);
    }

    /// <summary>
    /// Get editor
    /// </summary>
    /// <param name="editorBaseType">Editor base type</param>
    /// <returns>Editor object</returns>
    public object GetEditor (Type editorBaseType)
    {
      return TypeDescriptor.GetEditor(this, editorBaseType, true);
    }

    /// <summary>
    /// Get default property (none used)
    /// </summary>
    /// <returns>Property descriptor</returns>
    public PropertyDescriptor? GetDefaultProperty ()
    {
      return null;
    }

    /// <summary>
    /// Get properties
    /// </summary>
    /// <returns>Property collection</returns>
    PropertyDescriptorCollection ICustomTypeDescriptor.GetProperties ()
    {
      return ((ICustomTypeDescriptor)this).GetProperties(new Attribute[0]);
    }

    /// <summary>
    /// Get properties
    /// </summary>
    /// <param name="attributes">Attribute array</param>
    /// <returns>Property collection</returns>
    public PropertyDescriptorCollection GetProperties (Attribute[] attributes)
    {
      var list = new ArrayList();

      foreach (DictionaryEntry kvp in dict) {
        list.Add(new DictionaryPropertyDescriptor(dict, kvp.Key));
      }

      return new PropertyDescriptorCollection((PropertyDescriptor[])list.ToArray(typeof(PropertyDescriptor)));
    }
  }

  /// <summary>
  /// Property descriptor for dictionary items
  /// </summary>
  internal class DictionaryPropertyDescriptor : PropertyDescriptor
  {
    private readonly IDictionary dict;
    private readonly object key;

    /// <summary>
    /// Constructor
    /// </summary>
    /// <param name="d">Dictionary</param>
    /// <param name="key">Key</param>
    internal DictionaryPropertyDescriptor (IDictionary d, object key)
      : base(key.ToString(), null!)
    {
      dict = d;
      this.key = key;
    }

    /// <summary>
    /// Get the property type
    /// </summary>
    public override Type PropertyType {
      get {
        if (dict[key] == null) {
          return typeof(object);
        }

        return dict[key].GetType();
      }
    }

    /// <summary>
    /// Gets a value indicating whether this property is read-only.
    /// </summary>
    /// <returns>false</returns>
    public override bool IsReadOnly {
      get {
        //Editable
        return false;
      }
    }

    /// <summary>
    /// Gets the type of the component this property is bound to.
    /// </summary>
    /// <returns>The actual type of the component this property is bound to.</returns>
    public override Type? ComponentType {
      get {
        return null;
      }
    }

    public override void SetValue (object? component, object? value)
    {
      dict[key] = value;
    }

    public override object? GetValue (object? component)
    {
      return dict[key];
    }

    /// <summary>
    /// When overridden in a derived class, returns whether resetting an
    /// object changes its value.
    /// </summary>
    /// <param name="component">Component</param>
    /// <returns>boolean</returns>
    public override bool CanResetValue (object component)
    {
      return false;
    }

    /// <summary>
    /// ResetValue
    /// </summary>
    /// <param name="component">Component</param>
    public override void ResetValue (object? component)
    {
    }

    /// <summary>
    /// Indicates whether the value of this property needs to be persisted.
    /// </summary>
    public override bool ShouldSerializeValue (object? component)
    {
      return false;
    }
  }
}
