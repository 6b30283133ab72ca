/*
 * Moves values across the remoting proxy to the in-process Delphi automation object. Reads go
 * through proxy.GetValue and are coerced to the attribute's declared type. Writes and action
 * arguments are wrapped as DelphiValues tagged with their runtime type. Reads report failure as an
 * error Result, while SetValue throws.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Core;
using Ranorex.DelphiInjector;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Translates values between the element's attributes and actions and the injector's
    /// <see cref="DelphiValue"/>s.
    /// </summary>
    internal static class ValueTranslator
    {
        internal static Result<object> GetValue(IntPtr hwnd, IntPtr objPtr, IDelphiAutomation proxy, string name,
                                                AttributeDescriptor[] attributes, DelphiFetchOptions? options)
        {
            // The descriptor is matched by name, ignoring case. With no match the attribute is
            // null and the value comes back unconverted.
            var attribute = attributes.FirstOrDefault(a => string.Equals(a.Name, name, StringComparison.OrdinalIgnoreCase));
            return GetValue(hwnd, objPtr, proxy, name, attribute, options);
        }

        internal static Result<object> GetValue(IntPtr hwnd, IntPtr objPtr, IDelphiAutomation proxy, string name,
                                                AttributeDescriptor attribute, DelphiFetchOptions? options)
        {
            var result = proxy.GetValue(hwnd, objPtr, name, options);
            // A proxy-side failure becomes an error Result carrying its message, and nothing is
            // thrown.
            if (result.HasError)
            {
                return Result<object>.Error(result.ErrorMessage);
            }
            var value = result.Value == null ? null : result.Value.Value;
            // Conversion runs only for a non-null value whose declared type is not object and
            // which is not already of that type. For example, the string "3" for an int attribute
            // becomes 3, while "abc" raises a FormatException that turns into an error Result.
            if (value != null && attribute != null && attribute.ValueType != typeof(object) && !attribute.ValueType.IsInstanceOfType(value))
            {
                try
                {
                    value = Convert.ChangeType(value, attribute.ValueType);
                }
                catch (Exception ex)
                {
                    return Result<object>.Error("Cannot convert value of '" + name + "': " + ex.Message);
                }
            }
            return Result<object>.Ok(value);
        }

        internal static Result<object> SetValue(IntPtr hwnd, IntPtr objPtr, IDelphiAutomation proxy, string name,
                                                object value, DelphiFetchOptions? options)
        {
            var result = proxy.SetValue(hwnd, objPtr, name, ToDelphiValue(value), options);
            if (result.HasError)
            {
                // Unlike the reads, a failed write throws, and the message names the attribute.
                throw new RanorexException("Could not set attribute '" + name + "': " + result.ErrorMessage);
            }
            return result;
        }

        internal static List<DelphiValue> GetDelphiParameterValues(string methodName, object[] args)
        {
            // A null argument array gives an empty list.
            return (args ?? new object[0]).Select(ToDelphiValue).ToList();
        }

        static DelphiValue ToDelphiValue(object value)
        {
            // A null value has no runtime type, so it is tagged as object.
            return new DelphiValue { TypeKind = value == null ? typeof(object) : value.GetType(), Value = value };
        }
    }
}
