using System;
using System.Collections.Generic;
using System.Text;
using System.IO;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Common.Types;
using Ranorex.Common;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using Ranorex.Libs.Domain;
using System.ComponentModel.Design;
using NLog;

namespace Ranorex.Core.Data
{
    using Path = System.IO.Path;
    /// <summary>
    /// This class provides methods to read and write CSV files.
    /// </summary>
    public sealed class CsvDataConnector : FileDataConnector
    {
        private static readonly NLog.Logger logger = LoggerFactory.Get();

        ///<summary>
        /// Ranorex internal serialization key required by the Ranorex IDE.
        ///</summary>
        internal static readonly string FactorySerializationKey = "Ranorex.Core.Data.CsvDataConnector";
        private const char DefaultSeparator = ',';

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvDataConnector"/> class.
        /// </summary>
        /// <param name="name">The name of the data connector.</param>
        /// <param name="fileName">Name of the CSV file.</param>
        /// <param name="withHeaders">if set to <c>true</c> the csv file has a header row.</param>
        public CsvDataConnector(string name, string fileName, bool withHeaders)
            : this(name, fileName, withHeaders, CheckState.Indeterminate)
        {
        }

        /// <summary>
        /// The separator character that was detected during the last parsing of the file.
        /// </summary>
        public char LastParseSeparatorChar { get; private set; } = DefaultSeparator;

        /// <summary>
        /// The encoding Ranorex detected when reading the CSV file. Defaults to UTF-8; CSV exports from Excel and
        /// similar Windows tools are often ANSI / Windows-1252.
        /// </summary>
        internal Encoding FileEncoding { get; set; } = StringTools.SafeUtf8Encoding;

        /// <summary>
        /// Initializes a new instance of the <see cref="CsvDataConnector"/> class.
        /// </summary>
        /// <param name="name">The name of the data connector.</param>
        /// <param name="fileName">Name of the CSV file.</param>
        /// <param name="withHeaders">if set to <c>true</c> the csv file has a header row.</param>
        /// <param name="includeFile">indicates if the CSV file should be included in the recording.</param>
        public CsvDataConnector(string name, string fileName, bool withHeaders, CheckState includeFile)
            : base(name, false)
        {
            IncludeFile = includeFile;
            FileName = fileName;
            WithHeaders = withHeaders;
        }

        /// <summary>
        /// Creates the CSV data connector from the given XML node.
        /// </summary>
        /// <param name="node">The XML node which contains the data connector definition.</param>
        public CsvDataConnector(Ranorex.Libs.Xml.XmlNode node)
            : base(node)
        {
            if (node.HasChild(XmlNodeNames.DataConnectorManager.File))
                FileName = node.Child(XmlNodeNames.DataConnectorManager.File).InnerText;
            IncludeFile = node.Get("includefile", CheckState.Indeterminate);
            WithHeaders = node.Get("withheaders", true);
        }

        internal static CsvDataConnector GetDefaultCsvDataConnector(string projectDirPath, string relativePath, string connectorName)
        {
            var absPath = Path.Combine(projectDirPath, relativePath);
            var uniqueFileName = FileSystem.CreateUniqueFileName(AbsoluteDirPath.FromString(absPath), (CIString)connectorName, new FileExtension(new CIString(".csv"))).ToString();
            Directory.CreateDirectory(absPath);
            File.Create(Path.Combine(absPath, uniqueFileName)).Close();
            return new CsvDataConnector(connectorName, Path.Combine(".", relativePath, uniqueFileName), true, CheckState.Unchecked);
        }

        /// <summary>
        /// Gets the XML identifier.
        /// </summary>
        /// <value>The XML identifier.</value>
        public override string XmlIdentifier
        {
            get { return FactorySerializationKey; }
        }

        /// <summary>
        /// Indicates if the CSV file has a header row.
        /// </summary>
        /// <value><c>true</c> if csv file has a header row; otherwise, <c>false</c>.</value>
        public bool WithHeaders { get; set; }

        /// <summary>
        /// A separator character to be used instead of the default one or null if the separator character should be detected automatically during parsing.
        /// </summary>
        public char? SeparatorChar { get; set; } = null;

		/// <summary>
		/// Determines if the data file should be included in the test suite.
		/// </summary>
		public override CheckState IncludeFile { get; set; }

		/// <summary>
		/// Stores the data inside the column and row collection to the given file.
		/// </summary>
		/// <param name="columns">The column collection.</param>
		/// <param name="rows">The row collection.</param>
		/// <param name="fileName">The absolute table file name.</param>
		public void StoreData(ColumnCollection columns, RowCollection rows, string fileName)
        {
            var sep = SeparatorChar ?? LastParseSeparatorChar;

            using (FileChangeWatcherService.Instance.EnterDisableContext(fileName))
            using (TextWriter writer = new StreamWriter(fileName, false, FileEncoding))
            {
                if (WithHeaders && columns.Count > 0)
                {
                    var allColVals = new List<string>();
                    foreach (var column in columns)
                    {
                        allColVals.Add(column.Name);
                    }

                    WriteValues(writer, allColVals, sep);
                }

                foreach (var row in rows)
                {
                    WriteValues(writer, row.Values, sep);
                }
            }

            BaseServices.Ide.NotifyFileSaved(FilePath.FromString(fileName).ToAbsolute());
        }

        /// <summary>
        /// Exports the node specific data into the given node.
        /// </summary>
        /// <param name="node">The node to export the data to.</param>
        protected override void GetXMLNodeDerived(Ranorex.Libs.Xml.XmlNode node)
        {
            node.AddElement(XmlNodeNames.DataConnectorManager.File, FileName);
            node.AddAttribute("withheaders", WithHeaders.ToString());
			node.AddAttribute("includefile", IncludeFile.ToString());
		}

        /// <summary>
		/// Loads the column and row collection of this data connector.
		/// </summary>
		protected override void LoadDataImpl(out ColumnCollection columns, out RowCollection rows)
        {
            base.LoadDataImpl(out columns, out rows);
            ParseFile(columns, rows, false);
        }

        /// <summary>
        /// Loads the columns of this data connector.
        /// </summary>
        protected override void LoadColumnsImpl(out ColumnCollection columns)
        {
            columns = new ColumnCollection();
            var rows = new RowCollection(columns);
            ParseFile(columns, rows, true);
        }

        /// <summary>
        /// Stores given column and row collections to this data connector.
        /// </summary>
        protected override void StoreDataImpl(ColumnCollection columns, RowCollection rows)
        {
            StoreData(columns, rows, ResolvedFileName);
        }

        static void WriteValues(TextWriter writer, IList<string> values, char separator)
        {
            for (var i = 0; i < values.Count; i++)
            {
                writer.Write(EscapeIfNeeded(values[i], separator));
                if (i >= values.Count - 1) // last value of this row
                {
                    writer.WriteLine();
                }
                else writer.Write(separator);
            }
        }

        /// <summary>
        /// Quote the value to allow special characters.
        /// </summary>
        /// <see cref="http://www.creativyst.com/Doc/Articles/CSV/CSV01.htm"/>
        static string EscapeIfNeeded(string text, char separator)
        {
			char[] Separators = { separator, '"', '\r', '\n' };
            if (text.IndexOfAny(Separators) > -1)
            {
                if (text.IndexOf('"') > -1) // escape quote with double quote
                {
                    text = text.Replace("\"", "\"\"");
                }

                text = "\"" + text + "\"";
            }
            return text;
        }

        static void ParseText(string text, char sep, bool withHeaders, bool onlyColumns, ColumnCollection columns, RowCollection rows)
        {
            bool lineHeaders = false;
            bool quote = false; // "data"
            bool noQuote = false; // data
            bool field = false;
            int tokenStart = 0;
            var values = new List<string>();
            for (int i = 0; i < text.Length + 1; i++)
            {
                char c = StringTools2.SafeGetChar(text, i);
                // begin of simple data field (e.g. abc,def,...) - do not quote data
                if (!quote && !noQuote && c != 0 && c != '\"' && !field)
                {
                    noQuote = true;
                    tokenStart = i;
                }

                // begin of quoted data field, use next char as start of data
                if (!quote && !noQuote && c == '\"')
                {
                    quote = true;
                    tokenStart = i + 1;
                }

                // we are in "data" space and meet a quote char
                else if (quote && c == '\"')
                {
                    if (LaQuote(text, i))   // escaped double quote?
                    {
                        i++;
                        continue; // jump over escaped quote of next it will be [""data""] in 1 pass section [..."and him: ""]...
                    }
                    quote = false;

                    // quoted field
                    if (!field)
                    {
                        var value = (text.Substring(tokenStart, i - tokenStart)).Replace("\"\"", "\"");
                        values.Add(value);
                        field = true;	// ignore all chars until a new field start
                    }
                }
                if (noQuote)
                {
                    // search for token end
                    if (c == sep || IsEndOrNewLine(c))
                    {
                        noQuote = false;

                        // end of not quoted field
                        if (!field)
                        {
                            var value = text.Substring(tokenStart, i - tokenStart);
                            values.Add(value);
                            field = true;
                        }
                    }
                }
                if (!quote && IsEndOrNewLine(c))
                {
                    if (c != '\r' || StringTools2.SafeGetChar(text, i + 1) != '\n')
                    {
                        bool addedRow = false;
                        if (!lineHeaders)
                        {
                            lineHeaders = true;
                            addedRow = withHeaders;
                            var defCol = 1;

                            foreach (var val in values)
                            {
                                columns.Add(new Column(withHeaders ? val : ("Column" + defCol++)));
                            }
                            if (onlyColumns)
                                return;
                        }
                        if (!addedRow && values.Count > 0)
                        {
                            //fix for props with no value -> last row is empty -> 1 col with empty data
                            if (!(values.Count == 1 && values[0].Length == 0 && c == '\0'))
                                rows.Add(values.ToArray());
                        }

                        field = false;
                        values.Clear();
                    }
                }
                else if (!quote && field)
                {
                    if (c == sep) field = false; // new field
                }
            }
        }

        // lookahead for escaped quotes
        static bool LaQuote(string text, int i)
        {
            return StringTools2.SafeGetChar(text, i + 1) == '\"';
        }

        static bool IsEndOrNewLine(char c)
        {
            return c == '\r' || c == '\n' || c == '\0';
        }

        static char DetectSeparator(char[] Separators, string text)
        {
            int sep = 0;
            int cnt = 0;
            for (int i = 0; i < Separators.Length; i++)
            {
                int num = CountCharsFirstLine(text, Separators[i]);
                if (num > cnt)
                {
                    cnt = num;
                    sep = i;
                }
            }
            return Separators[sep];
        }

        static int CountCharsFirstLine(string str, char c)
        {
            int res = 0;
            bool quote = false;
            for (int i = 0; i < str.Length; i++)
            {
                char ch = str[i];

                if (ch == '\"')
                {
                    if (LaQuote(str, i)) { i++; continue; }
                    quote = !quote;
                }
                else if (!quote)
                {
                    if (ch == c) res++;
                    if (ch == '\r' || ch == '\n') break;
                }
            }

            return res;
        }

        void ParseFile(ColumnCollection columns, RowCollection rows, bool onlyColumns)
        {
            char[] Separators = { DefaultSeparator, '\t', ';' };

            try
            {
                using (var sr = FileReader.OpenFile(ResolvedFileName, StringTools.SafeUtf8Encoding))
                {
                    FileEncoding = sr.CurrentEncoding;
                    var text = StringTools.FastReadToEnd(sr);
                    if (text.Length == 0)
                    {
                        logger.Warn(() => $"ParseFile read 0 characters from [{ResolvedFileName}] (encoding {FileEncoding?.WebName}); returning no columns.");
                        return;
                    }

                    LastParseSeparatorChar = SeparatorChar ?? DetectSeparator(Separators, text);
                    ParseText(text, LastParseSeparatorChar, WithHeaders, onlyColumns, columns, rows);
                    logger.Debug(() => $"ParseFile [{ResolvedFileName}]: encoding {FileEncoding?.WebName}, {text.Length} chars, separator [{LastParseSeparatorChar}], withHeaders={WithHeaders}, onlyColumns={onlyColumns} -> {columns.Count} column(s), {rows.Count} row(s).");
                }
            }
            catch (Exception ex)
            {
                throw new RanorexException(string.Format(CoreResources.CSVDataConnectorFailedToRead1A, ResolvedFileName), ex);
            }
        }
    }
}
