/*
 * Converts an object value into its string form.
 */
namespace Ranorex.Libs
{
    internal delegate string ValueToStringDelegate(object value);
}
