/*
 * Supplies PdfSharp with font data from installed TrueType and OpenType files. The constructor
 * scans the font folders once and maps the family and style names that ReadNames takes from each
 * file to that file's path. ResolveTypeface turns a requested family and style into one of those
 * keys, falling back to simulated styles and then to the substitute family, and PdfSharp passes
 * the key to GetFont for the bytes.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using PdfSharp.Fonts;

namespace Ranorex.PDFReport.PDF
{
    /// <summary>
    /// Finds the installed font files for the PDF engine: the system's font folders are read once, each TrueType/OpenType
    /// file by the family and style names in its name table.
    /// </summary>
    class FontResolver : IFontResolver
    {
        /// <summary>
        /// Keys are family#style compared without case, so "arial#bold" finds the entry for Arial
        /// and Bold; values are file paths.
        /// </summary>
        private readonly Dictionary<string, string> files = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

        private readonly string substitute;

        /// <param name="substitute">The family that stands in for a family that is not installed.</param>
        internal FontResolver(string substitute)
        {
            this.substitute = substitute;
            var folders = new List<string> { Environment.GetFolderPath(Environment.SpecialFolder.Fonts) };
            // On Unix the system, local and per-user font folders are scanned too; folders that
            // are missing are skipped below.
            if (Environment.OSVersion.Platform == PlatformID.Unix)
            {
                folders.Add("/usr/share/fonts");
                folders.Add("/usr/local/share/fonts");
                folders.Add(Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".fonts"));
            }
            foreach (var folder in folders)
            {
                if (string.IsNullOrEmpty(folder) || !Directory.Exists(folder))
                    continue;
                foreach (var file in Directory.GetFiles(folder, "*.*", SearchOption.AllDirectories))
                {
                    var ext = Path.GetExtension(file).ToLowerInvariant();
                    if (ext != ".ttf" && ext != ".otf")
                        continue;
                    try
                    {
                        string family, style;
                        // The first file found for a family and style keeps the key; later
                        // duplicates are ignored, and a file that fails to read or parse is
                        // skipped.
                        if (ReadNames(File.ReadAllBytes(file), out family, out style) && !files.ContainsKey(Key(family, style)))
                            files[Key(family, style)] = file;
                    }
                    catch (Exception)
                    {
                        // an unreadable font file is skipped
                    }
                }
            }
        }

        public FontResolverInfo ResolveTypeface(string familyName, bool bold, bool italic)
        {
            // These four style names must equal the subfamily strings read from the files; e.g.
            // bold without italic looks up Family#Bold.
            var style = bold ? (italic ? "Bold Italic" : "Bold") : (italic ? "Italic" : "Regular");
            if (files.ContainsKey(Key(familyName, style)))
                return new FontResolverInfo(Key(familyName, style));
            // Without a matching style file the regular face is used and PdfSharp is told to
            // simulate the requested bold and italic.
            if (files.ContainsKey(Key(familyName, "Regular")))
                return new FontResolverInfo(Key(familyName, "Regular"), bold, italic);
            // An unknown family is retried once as the substitute; if the substitute is missing
            // too, the result is null.
            return familyName != substitute ? ResolveTypeface(substitute, bold, italic) : null;
        }

        /// <summary>
        /// faceName is a key handed out by ResolveTypeface; the file is read anew on each call.
        /// </summary>
        public byte[] GetFont(string faceName)
        {
            string file;
            return files.TryGetValue(faceName, out file) ? File.ReadAllBytes(file) : null;
        }

        private static string Key(string family, string style)
        {
            return family + "#" + style;
        }

        private static int U16(byte[] b, int i)
        {
            // Font fields are big-endian; e.g. bytes 0x01 0x02 give 258.
            return (b[i] << 8) | b[i + 1];
        }

        /// <summary>Family (name id 1) and style (name id 2) from the font's name table.</summary>
        private static bool ReadNames(byte[] b, out string family, out string style)
        {
            family = style = null;
            // The table count is at offset 4, and the 16-byte table records start at offset 12:
            // tag, checksum, offset, length.
            var tables = U16(b, 4);
            for (var t = 0; t < tables; t++)
            {
                var entry = 12 + 16 * t;
                if (Encoding.ASCII.GetString(b, entry, 4) != "name")
                    continue;
                var name = (int)((uint)(b[entry + 8] << 24 | b[entry + 9] << 16 | b[entry + 10] << 8 | b[entry + 11]));
                var count = U16(b, name + 2);
                var strings = name + U16(b, name + 4);
                for (var r = 0; r < count; r++)
                {
                    // Each 12-byte name record after the 6-byte header holds platform at 0, name
                    // id at 6, length at 8 and offset at 10, relative to the string storage.
                    var rec = name + 6 + 12 * r;
                    var platform = U16(b, rec);
                    var id = U16(b, rec + 6);
                    if ((id != 1 && id != 2) || (platform != 3 && platform != 1))
                        continue;
                    var text = platform == 3
                        ? Encoding.BigEndianUnicode.GetString(b, strings + U16(b, rec + 10), U16(b, rec + 8))
                        : Encoding.ASCII.GetString(b, strings + U16(b, rec + 10), U16(b, rec + 8));
                    // A Windows name (platform 3, UTF-16BE) replaces a Mac name (platform 1) read
                    // earlier, while a Mac name only fills an empty slot; among Windows records
                    // the last one read wins.
                    if (id == 1 && (family == null || platform == 3))
                        family = text;
                    else if (id == 2 && (style == null || platform == 3))
                        style = text;
                }
            }
            return family != null && style != null;
        }
    }
}
