/*
 * Converts a string into an object value.
 */
namespace Ranorex.Libs
{
    internal delegate object ValueFromStringDelegate(string value);
}
