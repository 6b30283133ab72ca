/*
 * Member order sets each integer value, which must match the native side. Inserting or reordering
 * a member shifts every later value.
 */
namespace Ranorex.DelphiInjector {
    /// <summary>The Delphi type kind of a value, property or parameter.</summary>
    internal enum InteropTypeKind {
        Unknown,
        Integer,
        Char,
        Enumeration,
        Float,
        String,
        Set,
        Class,
        Method,
        WChar,
        LString,
        WString,
        Variant,
        Array,
        Record,
        Interface,
        Int64,
        DynArray,
        UString,
        ClassRef,
        Pointer,
        Procedure,
        Boolean,
        CustomRect,
        CustomPoint
    }
}
