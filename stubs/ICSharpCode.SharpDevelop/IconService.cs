// Stand-in of the IDE framework's icon service (ICSharpCode.SharpDevelop, not served): the image resource name of a file's icon, from the
// manifest's file icons (/Workspace/Icons: an item with "extensions" and "resource").
using System;
using System.IO;
using System.Linq;
using ICSharpCode.Core;

namespace ICSharpCode.SharpDevelop
{
    public static class IconService
    {
        public static System.Drawing.Bitmap GetBitmap(string name) => ICSharpCode.Core.WinForms.WinFormsResourceService.GetBitmap(name);

        public static string GetImageForFile(string fileName)
        {
            var extension = Path.GetExtension(fileName ?? string.Empty);
            var codon = AddInTree.BuildCodons("/Workspace/Icons", null)
                .FirstOrDefault(c => c["extensions"].Split(';').Any(e => string.Equals(e.Trim(), extension, StringComparison.OrdinalIgnoreCase)));
            return codon != null ? codon["resource"] : "Icons.16x16.MiscFiles";
        }
    }
}
