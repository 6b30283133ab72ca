namespace Ranorex.Core.CmdLine
{
  using System;

  [AttributeUsage(AttributeTargets.Property, AllowMultiple=true)]
  public class RuntimeOptionSwitchAttribute : System.Attribute
  {
    /// <summary>
    /// Constructor requiring a const string as constructor parameter
    /// </summary>
    /// <param name="value">string value of the switch</param>
    /// <param name="targetType">target object type</param>
    public RuntimeOptionSwitchAttribute(string value, Type targetType)
    {
      if (string.IsNullOrEmpty(value))
      {
        throw new ArgumentException("String is null or empty", nameof(value));
      }
      if (targetType == null)
      {
        throw new ArgumentNullException(nameof(targetType));
      }

      this.Value = value;
      this.TargetType = targetType;
    }


    /// <summary>The target type that represents the parameter specified by the attribute value</summary>
    public Type TargetType { get; private set; }

    /// <summary>The string value.</summary>
    public string Value { get; private set; }
  }
}
