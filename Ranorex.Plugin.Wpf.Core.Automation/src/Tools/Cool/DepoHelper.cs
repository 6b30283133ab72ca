/*
 * Registers read-only attached index properties for rows, columns and items. It also reads and
 * writes element properties by name, as raw values or as serialized XAML, and switches off
 * virtualization. Property lookup by name goes through the DependencyPropertyCache given to the
 * constructor, so instance methods need that cache, while the static index setters write through
 * private keys. RegisterRanorexDepoProperty is shared with other types and returns an existing key
 * when the name is already registered for that owner.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Markup;
using Ranorex.Plugin.Wpf.Core.Tools.Base;
using Ranorex.Plugin.Wpf.Core.Tools.Cool;
using Contracts = Ranorex.Core.Contracts;

namespace Ranorex.Plugin.Wpf.Core.Tools.Cool
{
  internal sealed class DepoHelper
  {
    #region Class Properties

    internal static readonly DependencyProperty RxRowIndexProperty;
    internal static readonly DependencyProperty RxColumnIndexProperty;
    internal static readonly DependencyProperty RxItemIndexProperty;

    private static readonly DependencyPropertyKey RxRowIndexKey;
    private static readonly DependencyPropertyKey RxColumnIndexKey;
    private static readonly DependencyPropertyKey RxItemIndexKey;

    #endregion

    #region Static constructor

    static DepoHelper()
    {
      // The type is int?, so an element without an index reads as null. The owner is Control.
      RxRowIndexKey = RegisterRanorexDepoProperty(DepoHelperCore.RxRowIndexPropertyName,
                                                  typeof (int?),
                                                  typeof (Control),
                                                  new PropertyMetadata());
      RxRowIndexProperty = RxRowIndexKey.DependencyProperty;

      RxColumnIndexKey = RegisterRanorexDepoProperty(DepoHelperCore.RxColumnIndexPropertyName,
                                                     typeof (int?),
                                                     typeof (Control),
                                                     new PropertyMetadata());
      RxColumnIndexProperty = RxColumnIndexKey.DependencyProperty;

      // item index is like row index, but unique flat scrolling area whereas row index is row of current item group
      RxItemIndexKey = RegisterRanorexDepoProperty(DepoHelperCore.RxItemIndexPropertyName,
                                                   typeof (int?),
                                                   typeof (Control),
                                                   new PropertyMetadata());
      RxItemIndexProperty = RxItemIndexKey.DependencyProperty;
    }

    #endregion

    #region Constructor
    public DepoHelper(DependencyPropertyCache cache)
    {
      this.Cache = cache;
    }

    public DependencyPropertyCache Cache { get; private set; }
    #endregion

    #region Retrieve property type
    public static DependencyPropertyKey RegisterRanorexDepoProperty(string name, Type propertyType, Type ownerType)
    {
      return RegisterRanorexDepoProperty(name, propertyType, ownerType, new PropertyMetadata(null));
    }

    public static DependencyPropertyKey RegisterRanorexDepoProperty(string name, Type propertyType, Type ownerType, PropertyMetadata metaData)
    {
      // The non-public static DependencyProperty.FromName is called through reflection to look up
      // a registration by name and owner, because WPF throws when the same name and owner are
      // registered twice.
      var property = (DependencyProperty)typeof(DependencyProperty).GetMethod("FromName", BindingFlags.NonPublic | BindingFlags.Static)
                                                                    .Invoke(null,new object[] {name, ownerType});
      if (property == null)
      {
        return DependencyProperty.RegisterAttachedReadOnly(name, propertyType, ownerType, metaData);
      }

      // For an existing property, the key comes from the non-public _readOnlyKey field; Single
      // throws if no field has that name.
      return (DependencyPropertyKey)property.GetType()
                                            .GetFields(BindingFlags.Instance | BindingFlags.NonPublic)
                                            .Single(f => f.Name == "_readOnlyKey")
                                            .GetValue(property);
    }
    #endregion

    #region XAML Access

    public Contracts.Res<string, WpfError> GetXaml(DependencyObject depo, string propertyName)
    {
      // A dependency property from the cache is preferred, with a public CLR property found by
      // reflection as the fallback. If neither exists, the result is an UnknownProperty error
      // carrying the name.
      var prop = Cache.GetProperty(depo, propertyName);
      PropertyInfo pi = null;

      if (prop == null)
      {
        pi = depo.GetType().GetProperty(propertyName);
        if (pi == null)
        {
          return WpfResult.ErrorFrom<string>(WpfErrorCase.UnknownProperty, propertyName);
        }
      }

      var value = prop == null
                    ? pi.GetValue(depo, null)
                    : depo.GetValue(prop);
      if (value == null)
      {
        // A null value is a successful result holding null, not an error.
        return WpfResult.From((string)null);
      }

      return WpfResult.From(XamlWriter.Save(value));
    }

    public Contracts.Res<Contracts.Unit, WpfError> SetXaml(DependencyObject depo, string propertyName, string xamlText)
    {
      var prop = Cache.GetProperty(depo, propertyName);
      PropertyInfo pi = null;

      if (prop == null)
      {
        pi = depo.GetType().GetProperty(propertyName);
        if (pi == null)
        {
          return WpfResult.ErrorFrom<Contracts.Unit>(WpfErrorCase.UnknownProperty, propertyName);
        }
      }

      // Exceptions from XamlReader.Parse and from the setters below are not caught here and reach
      // the caller.
      var value = XamlReader.Parse(xamlText);
      if (prop == null)
      {
        pi.SetValue(depo, value, null);
      }
      else
      {
        depo.SetValue(prop, value);
      }

      return WpfResult.Nil();
    }

    /// <summary>
    /// Attention: retrieves property value from all predefined values of well known Controls, too.
    /// </summary>
    public Contracts.Res<Contracts.Unit, WpfError> SetDependencyPropertyValue(DependencyObject depo, string name, object value)
    {
      // Only dependency properties are used here, with no CLR property fallback, unlike SetXaml.
      var property = Cache.GetProperty(depo, name);
      if (property == null)
      {
        return WpfResult.ErrorFrom<Contracts.Unit>(WpfErrorCase.UnknownProperty, name);
      }

      try
      {
        // The value is converted to the property's declared type before it is set. An
        // InvalidOperationException, such as one thrown by SetValue, is reported as
        // UnknownProperty, while conversion failures from ChangeType propagate.
        depo.SetValue(property, ChangeType(value, property.PropertyType));
        return WpfResult.Nil();
      }
      catch (InvalidOperationException)
      {
        return WpfResult.ErrorFrom<Contracts.Unit>(WpfErrorCase.UnknownProperty, name);
      }
    }

    /// <summary>
    /// Attention: retrieves property value from all predefined values of well known Controls, too.
    /// </summary>
    public Contracts.Res<object, WpfError> GetDependencyPropertyValue(DependencyObject depo, string name)
    {
      var property = this.Cache.GetProperty(depo, name);
      if (property == null)
      {
        return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
      }

      try
      {
        // An InvalidOperationException from GetValue is reported as UnknownProperty, as in the
        // setter above.
        return WpfResult.From(depo.GetValue(property));
      }
      catch (InvalidOperationException)
      {
        return WpfResult.ErrorFrom<object>(WpfErrorCase.UnknownProperty, name);
      }
    }

    /// <summary>
    /// Should be called whenever itemscontrol change visibility to false
    /// </summary>
    public void UpdateVirtualizationProperties(DependencyObject depo)
    {
      // Only the properties the cache reports for this instance are touched, and names it lacks
      // are skipped.
      Dictionary<string, DependencyProperty> properties = Cache.GetPropertiesOfInstance(depo);

      DependencyProperty isVirtualizing;
      DependencyProperty enableRowVirtualization;
      DependencyProperty enableColumnVirtualization;

      properties.TryGetValue("IsVirtualizing", out isVirtualizing);
      properties.TryGetValue("EnableRowVirtualization", out enableRowVirtualization);
      properties.TryGetValue("EnableColumnVirtualization", out enableColumnVirtualization);

      if (isVirtualizing != null)
      {
        depo.SetValue(isVirtualizing, false);
      }

      if (enableColumnVirtualization != null)
      {
        depo.SetValue(enableColumnVirtualization, false);
      }

      if (enableRowVirtualization != null)
      {
        depo.SetValue(enableRowVirtualization, false);
      }
    }
    #endregion

    #region Index setters

    internal static void SetRowIndex(DependencyObject depo, int value)
    {
      // The private key is required because the property is read-only; the int is stored in a
      // property of type int?.
      depo.SetValue(RxRowIndexKey, value);
    }

    internal static void SetColumnIndex(DependencyObject depo, int value)
    {
      depo.SetValue(RxColumnIndexKey, value);
    }

    internal static void SetItemIndex(DependencyObject depo, int value)
    {
      depo.SetValue(RxItemIndexKey, value);
    }

    #endregion

    private static object ChangeType(object value, Type conversionType)
    {
      // Enum.ToObject accepts the numeric underlying value, so 2 maps to the enum member whose
      // value is 2.
      if (conversionType.IsEnum)
        return Enum.ToObject(conversionType, value);

      try
      {
        // Convert.ChangeType throws InvalidCastException for nullable targets such as bool?, which
        // the catch below handles.
        return Convert.ChangeType(value, conversionType);
      }
      catch (InvalidCastException)
      {
        if (value is bool && conversionType == typeof (bool?))
          return (bool?) value;

        // Positive ints count as true and everything else as false: 1 gives true, while 0 and -1
        // give false. Any other case rethrows the original exception.
        if (value is int && conversionType == typeof (bool?))
          return (int) value > 0;

        throw;
      }
    }
  }
}
