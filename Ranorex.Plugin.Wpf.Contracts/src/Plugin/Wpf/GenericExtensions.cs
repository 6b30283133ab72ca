/*
 * Fluent one-liners: a null guard that returns its argument for chaining, wraps into a nullable or
 * a weak reference, and Apply, which hands the receiver to a function.
 */
namespace Ranorex.Plugin.Wpf
{
  using System;
  using System.Diagnostics;

  static class GenericExtensions
  {
    public static T CheckNotNull<T>(this T value, string variableName) where T : class
    {
      if (value == null) {
        throw new ArgumentNullException(variableName);
      }
      return value;
    }

    [DebuggerStepThrough]
    public static T? ToNullable<T>(this T value) where T : struct => value;

    public static WeakReference<T> ToWeakRef<T>(this T toRef) where T : class => new WeakReference<T>(toRef);

    public static TResult Apply<T, TResult>(this T value, Func<T, TResult> func) => func(value);
  }
}
