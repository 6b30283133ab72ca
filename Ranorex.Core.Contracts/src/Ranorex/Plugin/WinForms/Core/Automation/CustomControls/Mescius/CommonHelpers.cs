/*
 * Reflection helpers that read properties and indexers and invoke methods by name, plus converters
 * that turn loosely typed values and array slots into ints or objects, and a runner that executes
 * a delegate on a control's UI thread. Most helpers catch exceptions and return a fallback: null
 * for objects, 0 from the int converters, -1 from GetIntProperty, and an empty string for type
 * names. Both InvokeMethod overloads resolve a MethodInfo and pass it to InvokeMethodImpl.
 */
using System;
using System.Reflection;
using System.Windows.Forms;

namespace Ranorex.Plugin.WinForms.Core.Automation.CustomControls.Mescius;

/// <summary>
/// Common reflection and conversion helpers.
/// </summary>
public static class CommonHelpers
{
    /// <summary>
    /// Same flags the helpers use by default: instance members of any visibility, with static
    /// members excluded.
    /// </summary>
    public const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

    public static object TryGetProperty(this object target, string name, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
    {
        if (target == null) return null;

        try
        {
            return target.GetType().GetProperty(name, bindingFlags)?.GetValue(target, null);
        }
        catch { return null; }
    }

    public static object TryGetIndexed(this object collection, int index, string name = "Item")
    {
        if (collection == null) return null;

        try
        {
            // Looks up an indexer whose single parameter is an int; C# exposes indexers as a
            // property named Item unless they are renamed, hence the default name.
            return collection.GetType().GetProperty(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, null, [typeof(int)], null)?.GetValue(collection, [index]);
        }
        catch { return null; }
    }

    public static int ToIntFromArray(this object inputData, int arrayIndex)
    {
        var arr = inputData as object[];
        // Anything that is not an object[], or is too short for the index, yields 0 rather than an
        // error.
        if (arr == null || arr.Length <= arrayIndex) return 0;

        return ToInt(arr[arrayIndex]);
    }

    public static object ToObjectFromArray(this object inpData, int arrayIndex)
    {
        var arr = inpData as object[];
        if (arr == null || arr.Length <= arrayIndex)
        {
            return null;
        }
        else
        {
            return arr[arrayIndex];
        }
    }

    public static int ToInt(this object value)
    {
        try
        {
            if (value != null)
            {
                // Boxed int, short and long are unboxed directly; any other type, such as a byte
                // or the string "42", goes through ToString and int.TryParse, so 3.5 or "abc" end
                // up as 0.
                if (value is int intValue) return intValue;
                if (value is short shortValue) return shortValue;
                if (value is long longValue) return (int)longValue;
            }
            else
            {
                return 0;
            }

            if (int.TryParse((value ?? "0").ToString(), out int result)) return result;
        }
        catch { }

        return 0;
    }

    public static int GetIntProperty(object target, string name)
    {
        try
        {
            var value = TryGetProperty(target, name);
            // Returns -1 for a missing or null property, which keeps that case apart from an
            // unconvertible value, where ToInt returns 0.
            if (value == null) return -1;

            return ToInt(value);
        }
        catch { return -1; }
    }

    public static string GetTypeFullName(this object maybeType)
    {
        try
        {
            return maybeType == null
                ? string.Empty
                : maybeType is Type t
                    ? t.FullName
                    : maybeType.ToString();
        }
        catch { return string.Empty; }
    }

    public static object InvokeMethod(object target, string name, object[] args, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
    {
        try
        {
            // GetMethod with only a name throws when the name is overloaded; the exception is
            // caught and null is returned, so the typed overload is needed for overloaded methods.
            var method = target.GetType().GetMethod(name, bindingFlags);
            return InvokeMethodImpl(target, args, method);
        }
        catch { return null; }
    }

    public static object InvokeMethod(object target, string name, object[] args, Type[] types, BindingFlags bindingFlags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
    {
        try
        {
            var method = target.GetType().GetMethod(name, bindingFlags, null, types, null);
            return InvokeMethodImpl(target, args, method);
        }
        catch { return null; }
    }

    public static object ExecuteOnUiThread(this Control remoteControl, Func<object> func)
    {
        try
        {
            if (remoteControl == null || remoteControl.IsDisposed) return null;

            if (!remoteControl.InvokeRequired) return func();

            object result = null;

            // Invoke blocks until the delegate has run on the UI thread, so result is set before
            // it is read; an exception from func surfaces here and yields null.
            remoteControl.Invoke((MethodInvoker)(() => { result = func(); }));

            return result;
        }
        catch { return null; }
    }

    private static object InvokeMethodImpl(object target, object[] args, MethodInfo method)
    {
        try
        {
            // Static methods are called with a null instance.
            return method?.Invoke((method?.IsStatic ?? false) ? null : target, args);
        }
        catch { return null; }
    }
}
