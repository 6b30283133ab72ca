using System;
using System.Collections.Generic;
using System.Reflection;

namespace Ranorex.Core.CmdLine
{
    /// <summary>An options attribute.</summary>
    /// <remarks><example><code>  struct options
    /// {
    ///   [Option("owr", "owr", HelpText = "Open the specified repository file of model data.", Required =
    ///  false)]
    ///   public string Repository;
    /// }</code></example></remarks>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = true)]
    public class OptionAttribute : Attribute
    {
        /// <summary>
        /// Whether this option is automatically mapped to a property.
        /// </summary>
        public bool MapValue { get; set; } = true;

        public OptionAttribute(string shortName, string longName)
        {
            ShortName = shortName;
            LongName = longName;
        }

        public OptionAttribute(string shortName, string longName, bool required)
            : this(shortName, longName)
        {
            Required = required;
        }

        /// <summary>Gets or sets the short name of the option.</summary>
        /// <value>The short name.</value>
        public string ShortName { get; private set; }

        /// <summary>Gets or sets the long name of the option.</summary>
        /// <value>The long name.</value>
        public string LongName { get; private set; }

        /// <summary>Gets or sets the type of the option.</summary>
        /// <value>The type of the option.</value>
        public Type EnumType { get; set; }

        /// <summary>Gets or sets the help text.</summary>
        /// <value>The help text.</value>
        public string HelpText { get; set; }

        /// <summary>Gets or sets a value indicating whether this object required.</summary>
        /// <value>true if required, false if not.</value>
        public bool Required { get; set; }

        /// <summary>Gets or sets a value indicating whether this object is secret.</summary>
        /// <value>true if this object is secret, false if not.</value>
        public bool IsSecret { get; set; }

        /// <summary>Gets or sets the default value.</summary>
        /// <value>The default value.</value>
        public object DefaultValue { get; set; }
    }

    /// <summary>An option error.</summary>
    public class OptionError
    {
        /// <summary>Gets or sets the message.</summary>
        /// <value>The message.</value>
        public string Message { get; set; }

        /// <summary>Gets or sets the type of the error.</summary>
        /// <value>The type of the error.</value>
        public ErrorTypes ErrorType { get; set; }

        /// <summary>Values that represent ErrorTypes.</summary>
        public enum ErrorTypes
        {
            /// <summary>An enum constant representing the unknown option.</summary>
            Unknown,
            /// <summary>An enum constant representing the required argument missing option.</summary>
            RequiredArgMissing,
            /// <summary>An enum constant representing the argument has invalid type option.</summary>
            ArgHasInvalidType
        }
    }

    /// <summary>An options base.</summary>
    public abstract class OptionsBase
    {
        private readonly IList<string> propertiesThatWereSet = new List<string>();
        private readonly Dictionary<string, string> additionalOptions = new Dictionary<string, string>(StringComparer.InvariantCultureIgnoreCase);

        [System.ComponentModel.Browsable(false)]
        public IList<string> PropertiesThatWereSet
        {
            get { return propertiesThatWereSet; }
        }

        [System.ComponentModel.Browsable(false)]
        public Dictionary<string, string> AdditionalOptions
        {
            get { return additionalOptions; }
        }

        public void SetArgumentValue(string argumentName, object argumentValue, ref IList<OptionError> errors)
        {
            foreach (Pair<PropertyInfo, OptionAttribute> pair in ReflectionUtil.RetrievePropertyList<OptionAttribute>(this))
            {
                if (IsCorrectProperty(argumentName, pair.Right) && pair.Right.MapValue)
                {
                    try
                    {
                        SetScalarValue(pair.Left, argumentValue);
                        return;
                    }
                    catch (Exception)
                    {
                        OptionError error = new OptionError
                            {
                                Message = string.Format("Failed to set argument '{0}' to value '{1}' because of type incompatibility. The type of the argument is '{2}'", argumentName, argumentValue, pair.Left.PropertyType.Name),
                                ErrorType = OptionError.ErrorTypes.ArgHasInvalidType
                            };
                        errors.Add(error);
                        return;
                    }
                }
            }
            additionalOptions.Add(argumentName, argumentValue?.ToString());
        }

        internal void RaiseOptionsCreated()
        {
            OptionsCreated();
        }

        protected virtual void OptionsCreated()
        {
        }

        private static bool IsCorrectProperty(string argName, OptionAttribute a)
        {
            return (a.ShortName != null && a.ShortName.Equals(argName, StringComparison.InvariantCultureIgnoreCase)) ||
                   (a.LongName != null && a.LongName.Equals(argName, StringComparison.InvariantCultureIgnoreCase));
        }

        private void SetScalarValue(PropertyInfo pi, object value)
        {
            if (pi.PropertyType.IsEnum)
            {
                pi.SetValue(this, Enum.Parse(pi.PropertyType, value.ToString(), true), null);
                propertiesThatWereSet.Add(pi.Name);
                return;
            }
            try
            {
                pi.SetValue(this, Convert.ChangeType(value, pi.PropertyType, System.Globalization.CultureInfo.InvariantCulture), null);
                propertiesThatWereSet.Add(pi.Name);
            }
            catch (FormatException)
            {
                if (pi.PropertyType == typeof(bool)) // is only ok, if there as no value given; otherwise, it must be e.g. "/b:2"
                {
                    if (string.IsNullOrEmpty(value as string))
                    {
                        pi.SetValue(this, true, null);
                        propertiesThatWereSet.Add(pi.Name);
                    }
                    else
                    {
                        bool boolValue = Convert.ToBoolean(Convert.ChangeType(value, typeof(int), System.Globalization.CultureInfo.InvariantCulture));
                        pi.SetValue(this, boolValue, null);
                        propertiesThatWereSet.Add(pi.Name);
                    }
                }
                else
                {
                    throw;
                }
            }
            catch (InvalidCastException)
            {
                if (pi.PropertyType == typeof(bool) && value == null)
                {
                    pi.SetValue(this, true, null);
                    propertiesThatWereSet.Add(pi.Name);
                }
                else if (pi.PropertyType == typeof(Guid))
                {
                    string stringValue = (string)value;
                    Guid guidValue = new Guid(stringValue);
                    pi.SetValue(this, guidValue, null);
                    propertiesThatWereSet.Add(pi.Name);
                }
                else
                {
                    throw;
                }
            }
        }
    }

}
