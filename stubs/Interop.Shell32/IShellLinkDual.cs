// Stand-in for the interop assembly of the Windows shell's type library (Shell32): the
// shell-link interface whose embedded copy the core's ShellUtil returns.
using System.Runtime.InteropServices;

[assembly: ImportedFromTypeLib("Shell32")]
[assembly: Guid("50A7E9B0-70EF-11D1-B75A-00A0C90564FE")]

namespace Shell32
{
    [Guid("88A05C00-F000-11CE-8350-444553540000")]
    [ComImport]
    public interface IShellLinkDual
    {
    }
}
