// Stand-in of the IDE framework's C# parser library (ICSharpCode.NRefactory, not served): the modifiers of a declaration.
using System;

namespace ICSharpCode.NRefactory.Ast
{
    [Flags]
    public enum Modifiers
    {
        None = 0,
        Private = 1,
        Internal = 2,
        Protected = 4,
        Public = 8,
        Abstract = 16,
        Virtual = 32,
        Sealed = 64,
        Static = 128,
        Override = 256,
        Readonly = 512,
        Const = 1024,
        Partial = 2048,
    }
}
