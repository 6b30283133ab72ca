/*
 * Maps a Delphi type kind to the .NET type used in the managed descriptors. Numeric, text, boolean
 * and geometry kinds get concrete types, and everything else is typed as object.
 */
using System;
using System.Drawing;

namespace Ranorex.DelphiInjector {
    internal static class InteropTypeKindExtensions {
        /// <summary>
        /// The .NET type that values of the Delphi type kind are translated to; kinds without a
        /// plain counterpart (classes, records, methods) map to object.
        /// </summary>
        public static Type ToDotNetType(this InteropTypeKind kind) {
            switch (kind) {
                case InteropTypeKind.Integer:
                // Enumeration and Set values travel as int, just like Integer.
                case InteropTypeKind.Enumeration:
                case InteropTypeKind.Set:
                    return typeof(int);
                // Int64 is the only kind mapped to long; Integer stays int.
                case InteropTypeKind.Int64:
                    return typeof(long);
                case InteropTypeKind.Float:
                    return typeof(double);
                case InteropTypeKind.Char:
                case InteropTypeKind.WChar:
                case InteropTypeKind.String:
                case InteropTypeKind.LString:
                case InteropTypeKind.WString:
                case InteropTypeKind.UString:
                    return typeof(string);
                case InteropTypeKind.Boolean:
                    return typeof(bool);
                case InteropTypeKind.CustomRect:
                    return typeof(Rectangle);
                case InteropTypeKind.CustomPoint:
                    return typeof(Point);
                // Also covers Unknown, Variant, Array, DynArray, Interface, Pointer and ClassRef.
                default:
                    return typeof(object);
            }
        }
    }
}
