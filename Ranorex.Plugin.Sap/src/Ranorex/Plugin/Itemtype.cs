/*
 * Enumerates item kinds, numbered upward from Hierachy as zero.
 */
using System.Drawing.Design;

namespace Ranorex.Plugin
{
    public enum Itemtype
    {
        Hierachy=0,
        Image,
        Text,
        Bool,
        Button,
        Link,
    }
}
