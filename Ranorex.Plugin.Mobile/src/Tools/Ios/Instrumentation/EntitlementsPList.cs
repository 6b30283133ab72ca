/*
 * Loads an entitlements property list that may be surrounded by other bytes and exposes the values
 * code signing needs. Create cuts the text from "<?xml" through the last "</plist>", re-encodes it
 * as UTF-8 and hands it to the PListBase loader. Parse then reads the team identifier and
 * get-task-allow, and produces the entitlements both as XML text and as a DER blob from
 * EntitlementsDerEncoder. Missing markers raise EntitlementsFileException, and a missing team
 * identifier raises KeyNotFoundException.
 */
using System;
using System.Collections.Generic;
using System.IO;
using PlistCS;
using System.Text;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    /// <summary>
    /// Exception thrown if a problem occurs with entitlements file instrumenting.
    /// </summary>
    [Serializable]
    public class EntitlementsFileException : Exception
    {
        /// <summary>
        /// Creates a new exception instance.
        /// </summary>
        /// <param name="message"></param>
        public EntitlementsFileException(string message) : base(message) { }
        /// <summary>
        /// Creates a new exception instance.
        /// </summary>
        /// <param name="message"></param>
        /// <param name="innerException"></param>
        public EntitlementsFileException(string message, Exception innerException) : base(message, innerException) { }
        /// <summary>
        /// Creates a new exception instance.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        protected EntitlementsFileException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context) : base(info, context) { }
    }

    #region --- class EntitlementsPList ---

    internal sealed class EntitlementsPList : PListBase
    {
        private const string teamIdentifierKey = "com.apple.developer.team-identifier";
        private const string getTaskAllowKey = "get-task-allow";

        private EntitlementsPList(Stream stream) : base(stream)
        {
        }

        /// <summary>
        /// XML text of the whole entitlements dictionary, ending with a newline.
        /// </summary>
        public string EntitlementsBlock { get; private set; }

        /// <summary>
        /// The same dictionary encoded by EntitlementsDerEncoder.GetEntitlementsDer.
        /// </summary>
        public byte[] EntitlementsDerBlock { get; private set; }

        internal string TeamIdentifier { get; private set; }

        internal bool GetTaskAllow { get; private set; }

        internal static EntitlementsPList Create(string fileName)
        {
            // The file is opened read-only and closed once Create(Stream) has read and parsed it.
            using (var inStream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return Create(inStream);
            }
        }

        internal static EntitlementsPList Create(Stream stream)
        {
            byte[] xmlBytes = GetXmlStreamFromEntitlements(stream);
            // LoadAndParse runs inside the using block because the memory stream is disposed as
            // soon as Create returns.
            using (MemoryStream memStream = IosUtil.CreateReadonlyExposableMemoryStream(xmlBytes))
            {
                var plist = new EntitlementsPList(memStream);
                plist.LoadAndParse();
                return plist;
            }
        }

        protected override void Parse()
        {
			var data = infoPlistDict;
            // An absent get-task-allow counts as false; a present value must be a boolean, or the
            // cast throws.
            GetTaskAllow = data.ContainsKey(getTaskAllowKey) &&
                (bool)data[getTaskAllowKey];

            if (!data.ContainsKey(teamIdentifierKey))
            {
                throw new KeyNotFoundException(teamIdentifierKey);
            }

            TeamIdentifier = (string)data[teamIdentifierKey];

            EntitlementsBlock = Plist.writeXml(data);
            EntitlementsBlock += "\n"; // to make it look the same like codesign output
            EntitlementsDerBlock = EntitlementsDerEncoder.GetEntitlementsDer(data);
        }

        private static byte[] GetXmlStreamFromEntitlements(Stream stream)
        {
            string propertyListString;
            using (var reader = new StreamReader(stream))
            {
                propertyListString = reader.ReadToEnd();
            }
            // For input "abc<?xml ...?><plist>...</plist>xyz", the substring starts at the '<' of
            // "<?xml" and ends after "</plist>", dropping "abc" and "xyz". LastIndexOf picks the
            // final closing tag.
            int xmlStart = propertyListString.IndexOf("<?xml");
            int plistEnd = propertyListString.LastIndexOf("</plist>", StringComparison.Ordinal);
            if (xmlStart == -1)
            {
                throw new EntitlementsFileException(
                    "Entitlements file does not contain '<?xml' at the beginning.");
            }
            if (plistEnd == -1)
            {
                throw new EntitlementsFileException(
                    "Entitlements file does not contain '</plist>' at the end.");
            }
            // Moves the end index past the 8 characters of "</plist>" so the closing tag is kept.
            plistEnd += ("</plist>").Length;
            char[] xmlChars = propertyListString.Substring(xmlStart, plistEnd - xmlStart).ToCharArray();
            return Encoding.UTF8.GetBytes(xmlChars);
        }
    }
    #endregion

}
