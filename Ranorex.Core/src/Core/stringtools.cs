using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using ICSharpCode.SharpZipLib.Zip;
using Microsoft.CSharp;
using Microsoft.VisualBasic;
using NLog;
using Recording = Ranorex.Core.Recorder;
using Ranorex.Libs.Domain;

namespace Ranorex.Core
{
    /// <summary>
    /// This class provides several static (shared) string tool functions.
    /// </summary>
    public static class StringTools
    {
        /// <summary>
        /// Gets the RxVersion attribute name.
        /// </summary>
        public static string RxVersionAttributeName => Libs.Domain.XmlAttributeNames.RxVersionAttributeName;

        /// <summary>
        /// Gets the report file extension.
        /// </summary>
        public static string ReportExtension => FileExtensions.ReportExtension;

        /// <summary>
        /// Gets the extension for report data files (used by only by old report format extension).
        /// </summary>
        public static string ReportDataExtension => FileExtensions.ReportDataExtension;

        /// <summary>
        /// Gets the zipped report file extension.
        /// </summary>
        public static string ZippedReportExtension => FileExtensions.ZippedReportExtension;

        /// <summary>
        /// Gets the recording file extension.
        /// </summary>
        public static string RecordingExtension => FileExtensions.RecordingExtension;

        /// <summary>
        /// Gets the snapshot file extension.
        /// </summary>
        public static string SnapshotExtension => FileExtensions.SnapshotExtension;

        /// <summary>
        /// Gets the repository file extension.
        /// </summary>
        public static string RepositoryExtension => FileExtensions.RepositoryExtension;

        /// <summary>
        /// Gets the test suite file extension.
        /// </summary>
        public static string TestSuiteExtension => FileExtensions.TestSuiteExtension;

        /// <summary>
        /// Gets the module group table file extension.
        /// </summary>
        public static string ModuleGroupTableExtension => FileExtensions.ModuleGroupTableExtension;

        /// <summary>
        /// Gets the Ranorex solution file extension.
        /// </summary>
        public static string SolutionExtension => FileExtensions.SolutionExtension;

        /// <summary>
        /// Gets the image resource file extension.
        /// </summary>
        public static string ImageResourceExtension => FileExtensions.ImageResourceExtension;

        /// <summary>
        /// Gets the extension for image blob files.
        /// </summary>
        public static string ImageBlobExtension => FileExtensions.ImageBlobExtension;

        /// <summary>
        /// Gets the extension for code generation cache files.
        /// </summary>
        public static string CodeGenCacheExtension => FileExtensions.CodeGenCacheExtension;

        /// <summary>
        /// Gets the visual studio solution file extension.
        /// </summary>
        /// <value>The visual studio solution file extension.</value>
        public static string VisualStudioSolution => FileExtensions.VisualStudioSolution;

        /// <summary>
        /// Gets the c sharp project file extension.
        /// </summary>
        public static string CSharpProject => FileExtensions.CSharpProject;

        /// <summary>
        /// Gets the visual basic project file extension.
        /// </summary>
        public static string VisualBasicProject => FileExtensions.VisualBasicProject;

        /// <summary>
        /// A list of all extensions that Ranorex uses for its own files.
        /// </summary>
        public static readonly string[] Extensions = new string[]
        {
            ReportExtension,
            ReportDataExtension,
            ZippedReportExtension,
            RecordingExtension,
            SnapshotExtension,
            RepositoryExtension,
            TestSuiteExtension,
            ModuleGroupTableExtension,
            SolutionExtension,
            ImageResourceExtension,
            ImageBlobExtension,
        };

        /// <summary>
        /// The suffix for app configuration files.
        /// </summary>
        public readonly static string AppConfigSuffix = ".config";

        /// <summary>
        /// Represents the method that encapsulates writing to a stream.
        /// </summary>
        /// <param name="s">Stream that should be written.</param>
        public delegate void StreamWriteCallback(Stream s);

        const int maxBufferSize = 65536;
        const int WriteBufferSize = 65536;

        static readonly Logger logger = LoggerFactory.Get();

        static readonly CodeDomProvider csharpCodeProvider = new Microsoft.CSharp.CSharpCodeProvider();
        static readonly CodeDomProvider vbCodeProvider = new Microsoft.VisualBasic.VBCodeProvider();

        /// <summary>
        /// Safely gets the UTF-8 encoding without illegal code points/null byte exceptions.
        /// </summary>
        /// <value>The encoding.</value>
        public static Encoding SafeUtf8Encoding => Ranorex.Libs.StringTools2.SafeUtf8Encoding;

        /// <summary>
        /// Returns an element label, i.e. the textural (non-numeric) or empty representation of an element, used for RxPath generation.
        /// </summary>
        /// <returns>The element label.</returns>
        /// <param name="elem">The element to get the label of.</param>
        /// <param name="asIdentifier">If set to <c>true</c>, the label is filtered to be a valid C#/VB.NET identifier.</param>
        public static string BuildElementLabel(Element elem, bool asIdentifier)
        {
            string name = GetElementLabel(elem);

            if (asIdentifier)
            {
                string prefix = GetLabelPrefix(elem, "Element");

                return BuildLabelAsIdentifier(name, prefix);
            }
            else
            {
                return name.Replace("\r", string.Empty).Replace("\n", string.Empty);
            }
        }

        /// <summary>
        /// Fixes the display name of an AdapterMember to make it more user friendly.
        /// </summary>
        /// <param name="adapterMemberDisplayName">The AdapterMember's display name to fix.</param>
        /// <param name="capabilityDisplayName">The parent capability's display name.</param>
        public static string FixAdapterMemberDisplayName(string adapterMemberDisplayName, string capabilityDisplayName)
        {
            string name = adapterMemberDisplayName;
            if (name == capabilityDisplayName || name.ToLowerInvariant() == "item")
            {
                // Special case for poor AdapterMembers with the same name as the Capability name,
                // e.g. ComboBoxItem/Item, and also ComboBoxItem/Item/Selected.
                // In this case, the AdapterMember's name is simply extended by the String 'Value'.
                name += "Value";
            }
            else if (name.StartsWith(capabilityDisplayName))
            {
                // Strip off capability prefix.
                name = name.Substring(capabilityDisplayName.Length);
            }
            return FixAdapterMemberName(name);
        }

        /// <summary>
        /// Fixes the name of an AdapterMember to make it more user friendly.
        /// </summary>
        public static string FixAdapterMemberName(string name)
        {
            // Strip off dashes.
            name = name.Replace("-", "");
            return name;
        }

        /// <summary>
        /// Makes a string literal for the specified string, escaping the various characters that need to be escaped.
        /// </summary>
        public static string MakeStringLiteral(string value, CodeGenLanguage language)
        {
            string escapedValue;
            if (language == CodeGenLanguage.VBNet)
            {
#region VBNet
                escapedValue = value.Replace("\"", "\"\"").Replace("\r", "\"+Chr(13)+\"")
				                    .Replace("\n", "\"+Chr(10)+\"")
				                    .Replace("\u2028", "\"+Chr(8232)+\"") // line separator
				                    .Replace("\u2029", "\"+Chr(8233)+\"") // paragraph separator
				                    .Replace("₅", "\"+Chr(8325)+\"");
#endregion
            }
            else
            {
#region CSharp
                escapedValue = value.Replace("\\", "\\\\")
                                    .Replace("\"", "\\\"")
                                    .Replace("\r", "\\r")
                                    .Replace("\n", "\\n")
                                    .Replace("\t", "\\t")
                                    .Replace("\u2028", "\\u2028") // line separator
                                    .Replace("\u2029", "\\u2029") // paragraph separator
                                    .Replace("₅", "\\u2085");
#endregion
            }
            return "\"" + escapedValue + "\"";
        }

        /// <summary>
        /// Makes a bool literal for the specified value.
        /// </summary>
        public static string MakeBoolLiteral(bool value, CodeGenLanguage language)
        {
            string result = value.ToString();
            if (language == CodeGenLanguage.CSharp)
            {
                result = result.ToLowerInvariant();
            }
            return result;
        }

        /// <summary>
        /// Makes a null literal expression for the specified language.
        /// </summary>
        public static string MakeNullLiteral(CodeGenLanguage language)
        {
            switch (language)
            {
                case CodeGenLanguage.CSharp:
                    return "null";
                case CodeGenLanguage.VBNet:
                    return "Nothing";
                default:
                    throw new ArgumentException("Language '" + language.ToString() + "' not supported.");
            }
        }

        /// <summary>
        /// Makes a cast expression from the specified value to the specified type.
        /// </summary>
        public static string MakeCast(CodeGenLanguage language, Type castType, string value)
        {
            return MakeCast(language, GetCodeProvider(language).GetTypeOutput(new CodeTypeReference(castType)), value);
        }

        /// <summary>
        /// Makes a cast expression from the specified value to the specified type.
        /// </summary>
        public static string MakeCast(CodeGenLanguage language, string castType, string value)
        {
            switch (language)
            {
                case CodeGenLanguage.CSharp:
                    return "(" + castType + ")" + value;
                case CodeGenLanguage.VBNet:
                    return "DirectCast(" + value + ", " + castType + ")";
                default:
                    throw new ArgumentException("Language '" + language.ToString() + "' not supported.");
            }
        }

        /// <summary>
        /// Makes a reference to the "this" keyword for the specified language.
        /// </summary>
        public static string MakeThisLiteral(CodeGenLanguage language)
        {
            switch (language)
            {
                case CodeGenLanguage.CSharp:
                    return "this";
                case CodeGenLanguage.VBNet:
                    return "Me";
                default:
                    throw new ArgumentException("Language '" + language.ToString() + "' not supported.");
            }
        }

        /// <summary>
        /// Makes an expression that represents the given constant if no variable is associated with the specified target of the record item. If a variable is
        /// associated, the name of the variable (as expression) is returned.
        /// </summary>
        public static string MakeConstantOrVarExpr(Recording.RecordItem item, string targetName, string constantExpr)
        {
            return MakeConstantOrVarExpr(item, targetName, "{0}", constantExpr);
        }

        /// <summary>
        /// Makes an expression that represents the given constant if no variable is associated with the specified target of the record item. If a variable is
        /// associated, the name of the variable (as expression) is returned.
        /// </summary>
        public static string MakeConstantOrVarExpr(Recording.RecordItem item, string targetName, string varExprFormat, string constantExpr)
        {
            CaseInsensitiveString varName = (targetName != null) ? item.GetBoundVariableName(targetName) : null;
            return MakeConstantOrVarExpr(varExprFormat, constantExpr, varName);
        }

        /// <summary>
        /// Makes an expression that represents the given constant if no variable is given. If a variable is
        /// specified, the name of the variable (as expression) is returned.
        /// </summary>
        public static string MakeConstantOrVarExpr(string varExprFormat, string constantExpr, CaseInsensitiveString varName)
        {
            if (varName != null)
            {
                return string.Format(varExprFormat, Ranorex.Libs.StringTools2.FixName(varName.ToString(), false, ""));
            }
            else
            {
                return constantExpr;
            }
        }

        /// <summary>
        /// Gets the friendly language name for the specified language.
        /// </summary>
        public static string GetFriendlyName(CodeGenLanguage language)
        {
            switch (language)
            {
                case CodeGenLanguage.CSharp:
                    return "C#";
                case CodeGenLanguage.VBNet:
                    return "VB.Net";
                default:
                    throw new ArgumentException("Language '" + language.ToString() + "' not supported.");
            }
        }

        /// <summary>
        /// Gets the CodeDOM code provider for the specified language.
        /// </summary>
        public static CodeDomProvider GetCodeProvider(CodeGenLanguage language)
        {
            switch (language)
            {
                case CodeGenLanguage.CSharp:
                    return csharpCodeProvider;
                case CodeGenLanguage.VBNet:
                    return vbCodeProvider;
                default:
                    throw new ArgumentException("Language '" + language.ToString() + "' not supported.");
            }
        }

        /// <summary>
        /// Gets a user-readable name that is suitable for presentation to the user.
        /// </summary>
        public static string GetFriendlyName(AttributeDescriptor ad, Capability cap)
        {
            string name = ad.DisplayName;

            // Strip off capability prefix from attribute
            // excepting the case of roles (for which the Role name has no particular meaning)
            if (!(cap is Role) && name != cap.DisplayName && name.StartsWith(cap.DisplayName))
            {
                name = name.Substring(cap.DisplayName.Length);
            }

            return name;
        }

        /// <summary>
        /// Gets the file name separator for the specified language.
        /// </summary>
        public static string GetFileNameSeparator(CodeGenLanguage language)
        {
            switch (language)
            {
                case CodeGenLanguage.CSharp:
                    return ".";
                case CodeGenLanguage.VBNet:
                    return ".";
                default:
                    throw new ArgumentException("Language '" + language.ToString() + "' not supported.");
            }
        }

        /// <summary>
        /// Generates a friendly string representation of the given duration, that is easily readable by humans.
        /// </summary>
        public static string GetFormattedDuration(Duration d)
        {
            TimeSpan ts = d.TimeSpan;
            return string.Format("{0:0}:{1:00}:{2:00}.{3:0}", ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds / 100);
        }

        /// <summary>
        /// Reads a string (UTF-8 encoded) from the specified optional file name or optional stream.
        /// </summary>
        /// <param name="fileName">A file name whose content should be read. File is closed after operation. Is ignored if a stream is given.</param>
        /// <param name="stream">A stream object whose content should be read. The stream is automatically closed, when it was supplied by the given filename.</param>
        public static string ReadUtf8StringFromFileOrStream(string fileName, Stream stream = null)
        {
            return ReadUtf8StringFromFileOrStream(fileName, stream, false);
        }

        /// <summary>
        /// Reads a string (UTF-8 encoded) from the specified optional file name or optional stream. If the contents cannot be UTF-8-decoded, it is tried as compressed
        /// deflate data.
        /// </summary>
        /// <param name="fileName">A file name whose content should be read. File is closed after operation. Is ignored if a stream is given.</param>
        /// <param name="stream">A stream object whose content should be read. The stream is automatically closed, when it was supplied by the given filename.</param>
        /// <param name="tryDecompress">Set to <c>true</c> if you would like to try to decompress a zipped deflate stream if UTF-8 decoding failed.</param>
        public static string ReadUtf8StringFromFileOrStream(string fileName, Stream stream, bool tryDecompress)
        {
            bool closeStreamWhenDone = false;
            if (stream == null)
            {
                stream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
                closeStreamWhenDone = true;
            }
            try
            {
                if (tryDecompress)
                {
                    try
                    {
                        using (var zipStream = new ZipInputStream(stream) { IsStreamOwner = false })
                        {
                            zipStream.GetNextEntry();
                            return ReadUtf8String(zipStream);
                        }
                    }
                    catch
                    {
                        stream.Seek(0, SeekOrigin.Begin);
                    }
                }
                return ReadUtf8String(stream);
            }
            finally
            {
                if (closeStreamWhenDone)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Creates a file stream for the specified file name and tries deflate-decompression.
        /// </summary>
        /// <param name="fileName">Name of the file.</param>
        /// <param name="tryDecompress">Determines whether deflating-decompression should be tried or not.</param>
        /// <returns>The file stream object or, if deflate-decompression was successful, the decompressing stream object.</returns>
        public static Stream CreateFileStream(string fileName, bool tryDecompress)
        {
            Stream fileStream = new FileStream(fileName, FileMode.Open, FileAccess.Read);
            if (tryDecompress)
            {
                ZipInputStream zipStream = null;
                try
                {
                    zipStream = new ZipInputStream(fileStream) { IsStreamOwner = false };
                    zipStream.GetNextEntry();
                    zipStream.IsStreamOwner = true;
                    return zipStream;
                }
                catch
                {
                    if (zipStream != null)
                    {
                        zipStream.Dispose();
                    }
                    fileStream.Seek(0, SeekOrigin.Begin);
                }
            }
            return fileStream;
        }

        /// <summary>
        /// Reads a UTF-8 encoded string from stream until the end of the stream is reached.
        /// </summary>
        public static string ReadUtf8String(Stream stream)
        {
            return FastReadToEnd(new StreamReader(stream, SafeUtf8Encoding, false));
        }

        /// <summary>
        /// Faster implementation of StreamReader.ReadToEnd method.
        /// Uses predetermined buffer to avoid constant StringBuilder resize operations.
        /// </summary>
        /// <param name="reader">StreamReader to read characters from</param>
        /// <returns>The content of StreamReader or empty string</returns>
        public static string FastReadToEnd(StreamReader reader)
        {
            int expectedLength = 0;
            try // avoid exception on some streams that don't support length
            {
                expectedLength = (int)reader.BaseStream.Length;
            }
            catch(Exception e) // fall through to default buffer size
            {
                logger.Debug(() => "Failed to get length of stream. " + e);
            }

            if (expectedLength <= 0) // or unknown lenght or too large
                expectedLength = maxBufferSize;

            var readerBufferSize = Math.Min(maxBufferSize, expectedLength);
            var buffer = new char[readerBufferSize];

            var sb = new StringBuilder(expectedLength);
            int read;
            while ((read = reader.Read(buffer, 0, readerBufferSize)) > 0)
            {
                sb.Append(buffer, 0, read);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Reads a UTF-8 encoded string from a file.
        /// </summary>
        public static string ReadUtf8String(string fileName)
        {
            return ReadUtf8StringFromFileOrStream(fileName, null, false);
        }

        /// <summary>
        /// Reads a UTF-8 encoded string from a file. Supports decompressing of deflated contents.
        /// </summary>
        public static string ReadUtf8String(string fileName, bool tryDecompress)
        {
            return ReadUtf8StringFromFileOrStream(fileName, null, tryDecompress);
        }

        /// <summary>
        /// Writes a UTF-8 encoded string to the specified optional file name or stream.
        /// </summary>
        /// <param name="fileName">A file name to which the content should be written. File is closed after operation. Is ignored if a stream is given.</param>
        /// <param name="stream">A stream object to which the content should be written. The stream is automatically closed, when it was supplied by the given filename.</param>
        /// <param name="content">A string as content.</param>
        public static void WriteUtf8StringToFileOrStream(string fileName, Stream stream, string content)
        {
            WriteUtf8StringToFileOrStream(fileName, stream, content, false);
        }

        /// <summary>
        /// Writes a UTF-8 encoded string to the specified optional file name or stream.
        /// </summary>
        /// <param name="fileName">A file name to which the content should be written. File is closed after operation. Is ignored if a stream is given.</param>
        /// <param name="stream">A stream object to which the content should be written. The stream is automatically closed, when it was supplied by the given filename.</param>
        /// <param name="content">A string as content.</param>
        /// <param name="append">If set to <c>true</c>, the file will be written append-mode.</param>
        public static void WriteUtf8StringToFileOrStream(string fileName, Stream stream, string content, bool append)
        {
            WriteUtf8StringToFileOrStream(fileName, stream, s => WriteUtf8String(s, content), append, false);
        }

        /// <summary>
        /// Writes the content of a string that is encoded as UTF-8, optionally compressed, to the stream or file.
        /// The stream is automatically closed, when it was supplied by the given filename.
        /// </summary>
        /// <param name="fileName">A filename to create a new file stream on. Can be null.</param>
        /// <param name="stream">An optional stream to write to. You can pass null to let this
        /// method create a filestream, should be a filename.</param>
        /// <param name="contentCallback">A callback that will be called to write the content to the stream.
        /// It will get passed a stream object, that is either the specified stream, or a compressed stream if
        /// compression was requested.</param>
        /// <param name="append">If set to <c>true</c>, the file will be written append-mode.</param>
        /// <param name="compress">Indicates if content should be compressed by the deflate algorithm.</param>
        public static void WriteUtf8StringToFileOrStream(string fileName, Stream stream, StreamWriteCallback contentCallback, bool append, bool compress)
        {
            bool closeStreamWhenDone = false;
            if (stream == null)
            {
                stream = new FileStream(fileName, (append ? FileMode.Append : FileMode.Create), FileAccess.Write, FileShare.None, WriteBufferSize);
                closeStreamWhenDone = true;
            }
            try
            {
                ZipOutputStream zipOutputStream = null;
                if (compress)
                {
                    zipOutputStream = new ZipOutputStream(stream) { IsStreamOwner = false };
                    var zipEntry = new ZipEntry(System.IO.Path.GetFileName(fileName ?? "file")) { IsUnicodeText = true }; // do not specify directory name at compress
                    zipOutputStream.PutNextEntry(zipEntry);
                }
                using (zipOutputStream)
                {
                    contentCallback(zipOutputStream ?? stream);
                }
            }
            finally
            {
                if (closeStreamWhenDone)
                {
                    stream.Close();
                }
            }
        }

        /// <summary>
        /// Writes a UTF-8 encoded string to a stream.
        /// </summary>
        public static void WriteUtf8String(Stream stream, string content)
        {
            using (var sw = new StreamWriter(stream, SafeUtf8Encoding, WriteBufferSize, true))
            {
                sw.Write(content);
            }
        }

        /// <summary>
        /// Writes a UTF-8 encoded string to a file.
        /// </summary>
        public static void WriteUtf8String(string fileName, string content)
        {
            WriteUtf8String(fileName, content, false);
        }

        /// <summary>
        /// Writes a UTF-8 encoded string to a file return a boolean value indicating whether the data is written to the file in append mode.
        /// </summary>
        public static void WriteUtf8String(string fileName, string content, bool append)
        {
            WriteUtf8String(fileName, content, append, false);
        }

        /// <summary>
        /// Writes a UTF-8 encoded string to a file return a boolean value indicating whether the data is written to the file in append mode. If enabled, the content is written compressed in the deflate format.
        /// </summary>
        public static void WriteUtf8String(string fileName, string content, bool append, bool compress)
        {
            WriteUtf8StringToFileOrStream(fileName, null, s => WriteUtf8String(s, content), append, compress);
        }

        /// <summary>
        /// Generates the config file for the specified executable.
        /// </summary>
        /// <param name="executablePath">The executable path. The app configuration file will have the same path, but with <see cref="AppConfigSuffix"/> appended.</param>
        public static void GenerateAppConfigFile(string executablePath)
        {
            File.WriteAllBytes(executablePath + AppConfigSuffix, CodeGeneration.Net40_Executable);
        }

        /// <summary>
        /// Maps the invisible characters with visible ones
        /// Character mapping is taken from the unicode. Visit https://unicode.org/charts/PDF/U2400.pdf
        /// </summary>
        public static string MapInvisibleCharacters(string value)
        {
            char bullet = '·';
            char nextlineSymbol = '↵';

            Dictionary<char, char> invChar = new Dictionary<char, char>()
            {
                {' ', bullet},
                {'\t', '→'},
                {'\n', nextlineSymbol},
                {'\u200B', bullet }, // zero width space
                {'\u200C', bullet }, // zero width non joiner
                {'\u200D', bullet }  // zero width joiner
            };

            value = value.Replace(Environment.NewLine, nextlineSymbol.ToString());

            return string.Concat(value.Select(c => invChar.TryGetValue(c, out var symbol)
                                                    ? symbol
                                                    : char.IsWhiteSpace(c)
                                                    ? bullet
                                                    : char.IsControl(c)
                                                    ? '\uFFFD'
                                                    : c));
        }

        internal static bool IsVBNetOrCSharpKeyWord(string name)
        {
            return (csharpCodeProvider.CreateValidIdentifier(name) != name || vbCodeProvider.CreateValidIdentifier(name) != name);
        }

        internal static string MakeEnumLiteral(Enum e, CodeGenLanguage lang)
        {
            var stringVal = e.ToString();

            if (stringVal.IndexOf(",") >= 0)
            {
                var enumInstances = from s
                 in stringVal.ToString().Split(',')
                                    select e.GetType().Name + "." + s.Trim();

                return String.Join(lang == CodeGenLanguage.CSharp ? " | " : " Or ", enumInstances);
            }

            bool contained = (from sv in Enum.GetValues(e.GetType()).Cast<Enum>()
                              where sv.Equals(e)
                              select true).Any();

            if (contained)
            {
                return e.GetType().Name + "." + e.ToString();
            }
            else
            {
                if (lang == CodeGenLanguage.CSharp)
                    return "(" + e.GetType().Name + ")" + e.ToString();
                else
                    return e.ToString();
            }
        }

        internal static string BuildLabelAsIdentifier(string name, string prefix)
        {
            const bool reallyPrefix = false;
            bool addPrefix = reallyPrefix;
            string result = Ranorex.Libs.StringTools2.FixName(name, false, string.Empty, false, false);

            if (result.Length == 0)
            {
                return "Some" + prefix;
            }

            if (name.Length < 4 || !char.IsLetter(name[0]))
            {
                addPrefix = true;
            }

            result = (addPrefix ? prefix : "") + Ranorex.Libs.StringTools2.UpCaseFirst(result);

            if (result.Length > 40)
            {
                result = result.Substring(0, 40);
            }
            result = result.Trim('_');
            while (result.Contains("__"))
            {
                result = result.Replace("__", "_");
            }
            var sb = new StringBuilder();
            for (int i = 0; i < result.Length; i++)
            {
                char c = result[i];
                char c2 = Ranorex.Libs.StringTools2.SafeGetChar(result, i + 1);
                if (c == '_')
                {
                    if (char.IsLetter(c2))
                    {
                        sb.Append(Char.ToUpperInvariant(c2));
                        i++;
                    }
                    else if (char.IsDigit(c2))
                    {
                        sb.Append(c2);
                        i++;
                    }
                }
                else
                {
                    sb.Append(c);
                }
            }
            result = sb.ToString();

            return result;
        }

        static string GetElementLabel(Element elem)
        {
            string result = string.Empty;

            if (elem != null)
            {
                var caps = new List<Capability>();
                if (elem.PreferredCapability != elem.Role)
                {
                    caps.Add(elem.PreferredCapability);
                }
                caps.Add(elem.Role);
                caps.AddRange(elem.Capabilities);

                result = GetCapabilityDefaultAttributeString(elem, caps, false);
                if (string.IsNullOrEmpty(result))
                {
                    foreach (string value in AttributeTools.EnumerateValues(elem, 10, x => !AttributeTools.IsNumeric(x)))
                    {
                        if (value?.Length > 0)
                        {
                            result = value;
                            break;
                        }
                    }
                }
            }

            return result;
        }

        static string GetLabelPrefix(Element elem, string defaultPrefix)
        {
            if (elem != null && elem.PreferredCapability != Role.Unknown)
            {
                return elem.PreferredCapability.DisplayName;
            }
            else
            {
                return defaultPrefix;
            }
        }

        static string GetCapabilityDefaultAttributeString(Element elem, IList<Capability> caps, bool useContentAttribute)
        {
            int highestWeight = 0;
            string defaultString = string.Empty;
            foreach (var cap in caps)
            {
                string attrName = useContentAttribute ? cap.ContentAttributeName : cap.LabelAttributeName;
                if (attrName != null)
                {
                    object value = elem.GetAttributeValue(attrName);
                    if (value != null)
                    {
                        int weight = cap.Attributes[attrName].ResolveWeight(elem);
                        if (weight > highestWeight)
                        {
                            highestWeight = weight;
                            defaultString = ValueConverter.ToFriendlyString(value);
                        }
                    }
                }
            }
            return defaultString;
        }
    }
}
