/*
 * Reads an APK's AndroidManifest.xml into an XmlDocument, whether the file is plain text or
 * compiled binary, applies instrumentation changes to it and writes it back out. It also offers
 * static queries for the package name, the activities, the main activity and earlier
 * instrumentation. ReadAndroidManifest loads the bytes into fileBytes, checks the format and
 * decodes through an AxmlDecode kept in axmlDecoder. AddRanorexModifications then edits the
 * document in place. WriteAndroidManifest writes either text from the document or, when NoRes is
 * set, a binary encoding built from that same decoder, so ReadAndroidManifest must run earlier on
 * the same instance in that mode.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using Ranorex.Core.Remoting;
using Ranorex.Core.Remoting.RecordItems;
using NLog;

namespace Ranorex.Plugin.Mobile.Tools.Android.Instrumentation
{
    class AndroidManifest
    {
        static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Result of checking the leading bytes of fileBytes; the unknown value makes
        /// ReadAndroidManifest throw NotSupportedException.
        /// </summary>
        private enum XmlFileFormat
        {
            XML_FILE_FORMAT_BINARY = 0,
            XML_FILE_FORMAT_TEXT = 1,
            XML_FILE_UNKNOWN_FORMAT = 255
        }

        private readonly InstrumentApkOptions instrumentOptions;
        private readonly InstrumentationFeatureFlags featureFlags;

        public readonly Version CurrentLibVersion = AndroidVersions.Library;

        /// <summary>
        /// Namespace URI bound to the 'android' prefix in every XmlNamespaceManager here and used
        /// whenever an android: attribute is created.
        /// </summary>
        private const string ANDROID_XMLNS = "http://schemas.android.com/apk/res/android";
        /// <summary>
        /// Matches elements whose intent filters declare both the MAIN action and the LAUNCHER
        /// category; {0} is filled with "activity" or "activity-alias" below.
        /// </summary>
        private const string XPATH_MAIN_ACTIVITY_TEMPLATE = "//{0}[intent-filter/action[@android:name='android.intent.action.MAIN'] and intent-filter/category[@android:name='android.intent.category.LAUNCHER']]";

        private readonly string XPATH_MAIN_ACTIVITY = string.Format(XPATH_MAIN_ACTIVITY_TEMPLATE, "activity");
        private readonly string XPATH_MAIN_ACTIVITY_ALIAS = string.Format(XPATH_MAIN_ACTIVITY_TEMPLATE, "activity-alias");

        /// <summary>
        /// Replaced on each ReadAndroidManifest call and reused by the binary branch of
        /// WriteAndroidManifest, so it holds the decoded state of the last file read.
        /// </summary>
        private AxmlDecode axmlDecoder;
        private byte[] fileBytes; // Complete AndroidManifest.xml file in text or binary form


        public AndroidManifest(InstrumentApkOptions instrumentOptions)
            : this(instrumentOptions, InstrumentationFeatureFlags.Empty)
        {
        }

        public AndroidManifest(InstrumentApkOptions instrumentOptions, InstrumentationFeatureFlags flags)
        {
            this.instrumentOptions = instrumentOptions;
            this.featureFlags = flags;
        }

        /// <summary>
        /// Determines whether the specified android manifest has been instrumented by Ranorex before
        /// </summary>
        /// <param name="inputManifest">the decoded manifest</param>
        /// <returns>true if AndroidManifest was instrumented (extended version)</returns>
        public static bool IsAlreadyInstrumented(XmlDocument inputManifest)
        {
            // Explicit argument checking
            if (inputManifest == null)
            {
            	throw new ArgumentNullException("inputManifest");
            }

            // Either marker is enough: a versionName containing "(RxInstrumented$", or any
            // meta-data named RxVersion. MarkAsInstrumentedInManifest writes RxVersion, so a
            // manifest that has been through AddRanorexModifications is detected here.
            XmlNamespaceManager xmlns = new XmlNamespaceManager(inputManifest.NameTable);
            xmlns.AddNamespace("android", ANDROID_XMLNS);

            bool fVersionStringInstrumented = IsVersionStringInstrumented(inputManifest, xmlns);
            bool fMetaTagInstrumented = IsMetaTagInstrumented(inputManifest, xmlns);

            return (fVersionStringInstrumented || fMetaTagInstrumented) ? true : false;
        }

        /// <summary>
        /// Reads the whole file, picks the decoder from the leading bytes and returns the decoded
        /// document.
        /// </summary>
        public XmlDocument ReadAndroidManifest(string fileName)
        {
            XmlDocument xmlDoc = null;

            // Debug level 3 is used when EnableDebug is set, 1 otherwise; the new decoder replaces
            // any earlier one.
            axmlDecoder = new AxmlDecode()
            {
                AxmlDebugLevel = featureFlags.EnableDebug ? 3 : 1
            };

            ReadFile(fileName);
            var xmlFormat = CheckXmlFormat();
            if (xmlFormat == XmlFileFormat.XML_FILE_FORMAT_TEXT)
                xmlDoc = axmlDecoder.TextDecode(fileBytes);
            else if (xmlFormat == XmlFileFormat.XML_FILE_FORMAT_BINARY)
                xmlDoc = axmlDecoder.BinaryDecode(fileBytes);
            else
                throw new NotSupportedException("AndroidManifest.xml is of unsupported/unrecognized file format. Expected file formats are pure human readable xml or Android xml binary format.");

            return xmlDoc;
        }

        /// <summary>
        /// In NoRes mode the doc argument is not read; the encoder works from the decoder created
        /// by the last ReadAndroidManifest call. Otherwise doc is written as text.
        /// </summary>
        public void WriteAndroidManifest(XmlDocument doc, string fileName)
        {
            if (featureFlags.NoRes)
            {
                // Note: document written out to file must be in compiled android xml format,
                // as it is being fed directly to the packager
                var axmlEncoder = new AxmlEncode()
                {
                    AxmlDebugLevel = featureFlags.EnableDebug ? 3 : 1
                };

                var mbuf = axmlEncoder.BinaryEncoder(axmlDecoder);
                logger.Debug(() => "Writing binary AndroidManifest.xml to '" + fileName + "', " + mbuf.Length + " bytes");
                // Buffers of 8 bytes or fewer count as a failed encoding and raise
                // ArgumentException instead of producing a file.
                if (mbuf.Length > 8)
                    using (Stream fout = File.Create(fileName))
                    {
                        fout.Write(mbuf.ToArray(), 0, (int)mbuf.Length);
                    }
                else
                    throw new ArgumentException("AndroidManifest.xml binary file generation unknown error.");

            } else
            {
                logger.Debug(() => "Writing text AndroidManifest.xml to '" + fileName + "'");
                AxmlDecode.WriteXml(doc, fileName);
            }
        }

        /// <summary>
        /// Returns the package attribute of the root manifest element, or null when that attribute
        /// is absent; the root element is assumed to exist.
        /// </summary>
        internal static string GetPackageNameFromManifest(XmlDocument xmlDoc)
        {
            XmlNode manifestNode = xmlDoc.SelectSingleNode("/manifest");
            return manifestNode.Attributes["package"]?.Value ?? null;
        }

        /// <summary>
        /// Collects android:name from each direct activity child of application and keeps only the
        /// part after the last dot. For example, "com.example.ui.MainActivity" becomes
        /// "MainActivity" and ".Main" becomes "Main". activity-alias elements are not included.
        /// </summary>
        internal static List<string> GetActivities(XmlDocument xmlDoc)
        {
            XmlNodeList activitiesNode = xmlDoc.SelectNodes("/manifest/application/activity");
            List<string> activities = new List<string>();

            foreach (XmlNode activityNode in activitiesNode)
            {
                string fullName = activityNode.Attributes["name", ANDROID_XMLNS].Value;
                // Each pass removes the text up to and including the first remaining dot, until no
                // dot is left.
                int index = fullName.IndexOf('.');
                while (index > -1)
                {
                    fullName = fullName.Remove(0, index + 1);
                    index = fullName.IndexOf('.');
                }

                activities.Add(fullName);
            }

            return activities;
        }

        /// <summary>
        /// Basic instrumentation
        /// 1. ensures 'debuggable' attribute is true
        /// 2. adds the required permissions and instrumentation meta-data to inputManifest
        /// </summary>
        ///
        /// <remarks>
        /// The method can be easily run with any Android package.
        /// Warning: will alter AndroidManifest.xml for whatever package provided (ref), you won't
        /// be able to install it on Play for anything...
        /// </remarks>
        ///
        /// <param name="inputManifest">input manifest from APK, no change required</param>
        /// <returns>the modified manifest</returns>
        internal XmlDocument AddRanorexModifications(XmlDocument inputManifest)
        {
            // Explicit argument checking
            if (inputManifest == null)
            {
                throw new ArgumentNullException("inputManifest");
            }

            // there should be only one universal prefix for android namespace,
            // lets use 'android'
            XmlNamespaceManager xmlns = new XmlNamespaceManager(inputManifest.NameTable);
            xmlns.AddNamespace("android", ANDROID_XMLNS);

            // ---------------
            // Make sure debuggable is enabled, 'uses-permissions' are added

            EnableRequiredPermissionsInManifest(inputManifest, xmlns, instrumentOptions);

            // ---------------
            // Set 'RxVersion' & 'RxLibVersion'

            MarkAsInstrumentedInManifest(inputManifest);

            // The permission step above throws when /manifest/application is missing, which
            // guarantees the node the later meta-data appends need. Advanced options and attribute
            // removal are skipped when no options were given, while permissions and markers still
            // apply.
            if (instrumentOptions != null)
            {
                // ---------------
                // Set advanced options

                SetAdvancedOptions(instrumentOptions, inputManifest);

                // ---------------
                // If requested, removes the sharedUserMaxSdkVersion attribute
                if (instrumentOptions.RemoveSharedUserMaxSdkVersion)
                {
                    // GetNamedItem matches the qualified name, so the attribute is found only when
                    // it carries the 'android' prefix.
                    var manifestNode = inputManifest.SelectSingleNode("/manifest");
                    if (manifestNode.Attributes.GetNamedItem("android:sharedUserMaxSdkVersion") is XmlAttribute attributeToRemove)
                        manifestNode.Attributes.Remove(attributeToRemove);
                }
            }

            // ---------------
            // Set 'OriginalPackageName' - workaround for packages that are renamed by apktool -f -r

            SetCustomMetaData(inputManifest, "OriginalPackageName", GetPackageNameFromManifest(inputManifest));

            // -- debug, breaks TBAC, enable when required
            if (featureFlags.EnableDebug)
            {
                SetCustomMetaData(inputManifest, "RanorexDebug", "true"); // TBAC requires lowercase "true"
            }

            // The same document instance is returned, modified in place.
            return inputManifest;

        }

        /// <summary>
        /// Determines the main activity of the specified Android manifest.
        /// </summary>
        /// <param name="xmlDoc">The Android manifest</param>
        /// <returns>The main activity</returns>
        internal string GetMainActivity(XmlDocument xmlDoc)
        {
            // Tries launcher activities first and falls back to activity-alias. Any exception is
            // logged and treated as not found, so callers see only InvalidOperationException when
            // neither yields a name.
            string mainActivity = null;

            try
            {
                mainActivity = TryGetValueFromXPath(xmlDoc, XPATH_MAIN_ACTIVITY);
                if (mainActivity == null)
                {
                    mainActivity = TryGetValueFromXPath(xmlDoc, XPATH_MAIN_ACTIVITY_ALIAS);
                }
            }
            catch (Exception exc)
            {
                logger.Warn(() => exc.ToString());
                mainActivity = null;
            }

            if (mainActivity == null)
            {
                throw new InvalidOperationException("Main activity or alias could not be found in manifest.");
            }

            return mainActivity;
        }

        #region Static/helpers

        /// <summary>
        /// Each key/value pair from the options becomes its own meta-data element under
        /// application.
        /// </summary>
        private static void SetAdvancedOptions(InstrumentApkOptions instrumentOptions, XmlDocument xmlDoc)
        {
            foreach (var pair in instrumentOptions.GetOptionsForAndroidManifest())
            {
                SetCustomMetaData(xmlDoc, pair.Key, pair.Value);
            }
        }

        /// <summary>
        /// Forces debuggable="true" (SetNamedItem replaces an existing attribute of the same name),
        /// rewrites extractNativeLibs and testOnly under conditions, then declares three
        /// permissions.
        /// </summary>
        private static void EnableRequiredPermissionsInManifest(XmlDocument xmlDoc, XmlNamespaceManager xmlns, InstrumentApkOptions instrumentOptions)
        {
            XmlNode manifestAppNode = xmlDoc.SelectSingleNode("/manifest/application");
            if (manifestAppNode == null || manifestAppNode.Attributes.Count == 0)
            {
                throw new InvalidOperationException("APK does not contain proper /manifest/application node.");
            }

            XmlAttribute debugAttribute = xmlDoc.CreateAttribute("android", "debuggable", ANDROID_XMLNS);
            debugAttribute.Value = "true";
            manifestAppNode.Attributes.SetNamedItem(debugAttribute);

            // To ensure native libs are extracted:
            var node = (XmlElement)manifestAppNode;
            // Only an attribute already present is rewritten; if the manifest has no
            // extractNativeLibs, none is added even with the option on.
            if (node.HasAttribute("extractNativeLibs", ANDROID_XMLNS) && instrumentOptions != null && instrumentOptions.ExtractNativeLibs)
            {
                node.SetAttribute("extractNativeLibs", ANDROID_XMLNS, "true");
            }

            // Same rule as above: testOnly is set to false only when the attribute already exists
            // and the option asks for it.
            if (node.HasAttribute("testOnly", ANDROID_XMLNS) && instrumentOptions != null && instrumentOptions.SetTestOnlyFalse)
            {
                node.SetAttribute("testOnly", ANDROID_XMLNS, "false");
            }

            // EnablePermission skips any permission already declared, so repeated runs do not
            // duplicate these entries.
            EnablePermission(xmlDoc, "android.permission.INTERNET", xmlns);
            EnablePermission(xmlDoc, "android.permission.INJECT_EVENTS", xmlns);
            EnablePermission(xmlDoc, "android.permission.QUERY_ALL_PACKAGES", xmlns);
        }

        /// <summary>
        /// Appends a new meta-data element with android:name and android:value on every call.
        /// Existing entries with the same key are not replaced, so two calls with one key yield two
        /// elements. /manifest/application must exist.
        /// </summary>
        private static void SetCustomMetaData(XmlDocument xmlDoc, string key, string value)
        {
            XmlNode manifestAppNode = xmlDoc.SelectSingleNode("/manifest/application");
            // Created in the empty namespace, so the element is plain meta-data and matches the
            // unprefixed XPath queries used elsewhere.
            XmlNode metaDataNode = xmlDoc.CreateNode(XmlNodeType.Element, "meta-data", "");
            XmlAttribute metaDataNameAttribute = xmlDoc.CreateAttribute("android", "name", ANDROID_XMLNS);
            metaDataNameAttribute.Value = key;

            XmlAttribute metaDataValueAttribute = xmlDoc.CreateAttribute("android", "value", ANDROID_XMLNS);
            metaDataValueAttribute.Value = value;

            metaDataNode.Attributes.Append(metaDataNameAttribute);
            metaDataNode.Attributes.Append(metaDataValueAttribute);

            manifestAppNode.AppendChild(metaDataNode);
        }

        private static bool IsVersionStringInstrumented(XmlDocument xdoc, XmlNamespaceManager xmlnsm)
        {
            // A manifest without versionName counts as not instrumented by this check.
            XmlAttribute versionNameAttr = xdoc.SelectSingleNode("/manifest/@android:versionName", xmlnsm) as XmlAttribute;
            if (versionNameAttr == null)
            {
                return false;
            }

            return versionNameAttr.Value.Contains("(RxInstrumented$");
        }

        private static bool IsMetaTagInstrumented(XmlDocument xdoc, XmlNamespaceManager xmlns)
        {
            // The leading // searches the whole document, not only the application node.
            XmlNodeList nodeList = xdoc.SelectNodes("//meta-data[@android:name='RxVersion']", xmlns);
            return nodeList.Count > 0;
        }

        /// <summary>
        /// Returns android:name of the first node matching xPath. It returns null when nothing
        /// matches or any step throws, including a match that lacks android:name.
        /// </summary>
        private static string TryGetValueFromXPath(XmlDocument xmlDoc, string xPath)
        {
            try
            {
                XmlNamespaceManager xmlns = new XmlNamespaceManager(xmlDoc.NameTable);
                xmlns.AddNamespace("android", ANDROID_XMLNS);

                XmlNode xmlNode = xmlDoc.SelectSingleNode(xPath, xmlns);
                if (xmlNode == null)
                {
                    return null;
                }

                // The lookup is by qualified name, so it depends on the document using the
                // 'android' prefix.
                return xmlNode.Attributes["android:name"].Value;
            }
            catch (Exception)
            {
                return null;
            }
        }

        /// <summary>
        /// Appends a new uses-permission element to the manifest unless it is already present
        /// </summary>
        private static void EnablePermission(XmlDocument xmlDoc, string permissionName, XmlNamespaceManager xmlnsm)
        {
            // The permission name is placed into the XPath literal; a matching uses-permission
            // directly under manifest stops the append.
            if (xmlDoc.SelectSingleNode(string.Format("/manifest/uses-permission[@android:name='{0}']", permissionName), xmlnsm) == null)
            {
                XmlNode manifestNode = xmlDoc.SelectSingleNode("/manifest");
                XmlNode permissionNode = xmlDoc.CreateNode(XmlNodeType.Element, "uses-permission", "");
                XmlAttribute permissionAttr = xmlDoc.CreateAttribute("android", "name", ANDROID_XMLNS);
                permissionAttr.Value = permissionName;

                permissionNode.Attributes.Append(permissionAttr);

                manifestNode.AppendChild(permissionNode);
            }
        }

        /// <summary>
        /// Writes the two meta-data markers; RxVersion comes from Platform.CompileRxVersion and
        /// RxLibVersion from CurrentLibVersion.
        /// </summary>
        private void MarkAsInstrumentedInManifest(XmlDocument xmlDoc)
        {
            SetCustomMetaData(xmlDoc, "RxVersion", Platform.CompileRxVersion);
            SetCustomMetaData(xmlDoc, "RxLibVersion", CurrentLibVersion.ToString());
        }

        /// <summary>
        /// Loads the whole file into fileBytes. A missing file is only logged, and fileBytes keeps
        /// whatever it held before.
        /// </summary>
        private void ReadFile(string fileName)
        {
            try
            {
                using (FileStream fs = new FileStream(fileName, FileMode.Open, FileAccess.Read))
                {
                    fileBytes = new byte[fs.Length];

                    int numBytesToRead = (int)fs.Length;
                    int numBytesRead = 0;
                    // Loops because Read can return fewer bytes than requested; stops early if the
                    // stream ends first.
                    while (numBytesToRead > 0)
                    {
                        // Read may return anything from 0 to numBytesToRead.
                        int n = fs.Read(fileBytes, numBytesRead, numBytesToRead);

                        // Break when the end of the file is reached.
                        if (n == 0)
                            break;

                        numBytesRead += n;
                        numBytesToRead -= n;
                    }
                }
            }
            catch (FileNotFoundException ioEx)
            {
                logger.Error(() => ioEx.ToString());
            }
        }

        /// <summary>
        /// Text is recognised by the xml processing instruction at offset 0, or at offset 3 after a
        /// UTF-8 BOM. Binary is recognised only by a first byte of 0x03, and anything else stays
        /// unknown.
        /// </summary>
        private XmlFileFormat CheckXmlFormat()
        {
            XmlFileFormat fileFormat = XmlFileFormat.XML_FILE_UNKNOWN_FORMAT;

            // UTF-8 BOM followed by xml processing instruction (ef bb bf 3c 3f 78 6d 6c), or xml processing instruction (3c 3f 78 6d 6c) - be tolerant
            if ((fileBytes[0] == 0x3C && fileBytes[1] == 0x3F && fileBytes[2] == 0x78 && fileBytes[3] == 0x6D && fileBytes[4] == 0x6C) ||
            (fileBytes[3] == 0x3C && fileBytes[4] == 0x3F && fileBytes[5] == 0x78 && fileBytes[6] == 0x6D && fileBytes[7] == 0x6C && fileBytes[0] == 0xEF && fileBytes[1] == 0xBB && fileBytes[2] == 0xBF)
            )

            {
                fileFormat = XmlFileFormat.XML_FILE_FORMAT_TEXT;
                logger.Debug(() => "Debug: Input file format should be pure text xml.");
            }
            // Binary AXML (Andoid xml), 3 (header size) 0 0 0 - be tolerant
            else if (fileBytes[0] == 0x03 )
            {
                fileFormat = XmlFileFormat.XML_FILE_FORMAT_BINARY;
                logger.Debug(() => "Debug: Input file should be Android binary xml.");
            }

            return fileFormat;
        }

        #endregion
    }
}
