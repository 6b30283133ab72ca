/*
 * Reads a provisioning profile. It cuts the XML plist out of the file, and the base class loads it
 * into infoPlistDict, which Parse reads. Parse copies out the entitlements (as XML and DER), team
 * identifier, developer certificates, device UDIDs and expiry date. Instances exist only through
 * the Create overloads, which chain file to stream to XML bytes. GetDifferenceWarnings compares
 * the entitlements of this plist with another in both directions and returns at most five messages
 * plus a summary and a note.
 */
using Ranorex.Core;
using Ranorex.Common.Types;
using Ranorex.Libs;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
    using DateTime = System.DateTime;

    internal sealed class ProvisionPList :
        PListBase
    {
        internal const string ProvisionFileName = "embedded.mobileprovision";

        #region Fields
        private const string developerCertificatesKey      = "DeveloperCertificates";
        private const string derEncodedProfile             = "DER-Encoded-Profile";
        private const string entitlementsKey               = "Entitlements";
        private const string teamIdentifierKey             = "com.apple.developer.team-identifier";
        private const string apsEnvironmentKey             = "aps-environment";
        private const string getTaskAllowKey               = "get-task-allow";
        private const string rootTeamIdentifierKey         = "TeamIdentifier";
        private const string provisionedDevicesKey         = "ProvisionedDevices";
        private const string allDevicesKey                 = "ProvisionsAllDevices";
        private const string ExpirationDateKey             = "ExpirationDate";

        /// <summary>
        /// Raw certificate bytes from DeveloperCertificates, in profile order. IosUtil compares
        /// them as base64 against the exported developer certificate.
        /// </summary>
        private readonly List<byte[]> certificates = new List<byte[]>();
        private readonly List<CaseInsensitiveString> deviceUdids = new List<CaseInsensitiveString>();
        #endregion

        #region Constructor
        /// <summary>
        /// Private, so every instance goes through Create and is parsed before it is returned.
        /// </summary>
        private ProvisionPList(Stream stream)
            : base(stream)
        { }
        #endregion

        #region Public Properties
        public string EntitlementsBlock { get; private set; }
        public byte[] EntitlementsDerBlock { get; private set; }

        internal string TeamIdentifier { get; private set; }

        internal string ApsEnvironment { get; private set; }

        internal bool GetTaskAllow { get; private set; }

        internal bool HasProvisionsAllDevicesKey { get; private set; }

        internal DateTime? ExpirationDateTime { get; private set; }

        /// <summary>
        /// Each call wraps the live list rather than a copy. The byte arrays inside can still be
        /// changed by callers.
        /// </summary>
        internal System.Collections.ObjectModel.ReadOnlyCollection<byte[]> Certificates
        {
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<byte[]>(certificates); }
        }
        
        internal System.Collections.ObjectModel.ReadOnlyCollection<CaseInsensitiveString> DeviceUdids
        {
            get { return new System.Collections.ObjectModel.ReadOnlyCollection<CaseInsensitiveString>(deviceUdids); }
        }

        #endregion

        #region Internal Static Methods
        
        /// <exception cref="ProvisionFileException"></exception>
        /// <exception cref="PListNotFoundException"></exception>
        internal static ProvisionPList Create(string fileName)
        {
            // Opened read-only. Create(Stream) reads the whole file and closes the stream, so
            // parsing works only on the extracted bytes.
            using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read))
            {
                return Create(stream);
            }
        }
        
        /// <exception cref="ProvisionFileException"></exception>
        /// <exception cref="PListNotFoundException"></exception>
        internal static ProvisionPList Create(Stream stream)
        {
            // Disposing the reader in GetXmlStreamFromProvision closes the passed stream, so
            // callers cannot reuse it afterwards.
            var xmlContent = GetXmlStreamFromProvision(stream);
            return Create(xmlContent);
        }
        
        /// <exception cref="PListNotFoundException"></exception>
        internal static ProvisionPList Create(byte[] xmlContent)
        {
			// LoadAndParse must finish inside the using block, because the memory stream is
			// disposed on return.
			using (var stream = IosUtil.CreateReadonlyExposableMemoryStream(xmlContent))
			{
				var plist = new ProvisionPList(stream);
				plist.LoadAndParse();
				return plist;
			}
        }
        #endregion
        #region Internal Methods
        /// <summary>
        /// Runs ReadWarningsEntitlements in both directions into one dictionary keyed by
        /// entitlement name. A key that differs both ways keeps only the second (right-to-left)
        /// message. Example: 7 differing keys give 5 messages, a "5 out of 7" line and the note.
        /// Exactly 5 keys give 5 messages and the note, with no count line.
        /// </summary>
        internal List<string> GetDifferenceWarnings(string leftFileName, string rightFileName, PListBase rightCompareTo)
        {
            var leftInfoPlistDict   = InfoPlistDict;
            var rightInfoPlistDict  = rightCompareTo.InfoPlistDict;

            var duplicateReturnDictionary = new Dictionary<string, string>();
            ReadWarningsEntitlements(leftInfoPlistDict, rightInfoPlistDict, ref duplicateReturnDictionary, leftFileName, rightFileName);
            ReadWarningsEntitlements(rightInfoPlistDict, leftInfoPlistDict, ref duplicateReturnDictionary, rightFileName, leftFileName);

            var returnList = new List<string>();
            var idx = 0;
            foreach (var key in duplicateReturnDictionary.Keys)
            {
                if (idx < 5)
                {
                    returnList.Add(duplicateReturnDictionary[key]);
                }
                else
                {
                    returnList.Add($"There are 5 warnings displayed out of {duplicateReturnDictionary.Keys.Count}.");
                    break;
                }
                idx++;
            }

            if (returnList.Count > 0)
            {
                var notes = "These warnings are to notify you the IPA was signed with a different mobile provisioning profile. " +
                            "You may not have the correct capabilities. If you encounter issues, " +
                            "either provide a different instrument mobile provisioning file or sign the " +
                            "IPA with a different mobile provisioning profile.";
                returnList.Add(notes);
            }

            return returnList;
        }
        #endregion

        #region Protected Methods
        /// <exception cref="KeyNotFoundException"></exception>
        protected override void Parse()
        {
            // Only the presence of the key is recorded. Its value is not read.
            HasProvisionsAllDevicesKey = infoPlistDict.ContainsKey(allDevicesKey);

            // Entitlements are mandatory; without them parsing stops with KeyNotFoundException.
            if (!infoPlistDict.ContainsKey(entitlementsKey))
            {
                throw new KeyNotFoundException(entitlementsKey);
            }
            var entitlementsDict = (Dictionary<string, object>)infoPlistDict[entitlementsKey];

            if (entitlementsDict.ContainsKey(apsEnvironmentKey))
            {
                ApsEnvironment = (string)entitlementsDict[apsEnvironmentKey];
            }
            else
            {
                // "unknown" stands in when the profile has no push environment entitlement.
                ApsEnvironment = "unknown";
            }
            
            // A missing key means false. A present value that is not a bool makes the cast throw.
            GetTaskAllow = entitlementsDict.ContainsKey(getTaskAllowKey) && (bool)entitlementsDict[getTaskAllowKey];

            // Prefers the team id inside the entitlements. Otherwise it takes the first element of
            // the root TeamIdentifier array. A missing, empty or wrongly typed array there is
            // reported as KeyNotFoundException for that root key.
            if (entitlementsDict.ContainsKey(teamIdentifierKey))
            {
                TeamIdentifier = (string)entitlementsDict[teamIdentifierKey];
            }
            else
            {
                try
                {
                    var rootTeamIdArray = (List<object>)infoPlistDict[rootTeamIdentifierKey];
                    TeamIdentifier = (string)rootTeamIdArray[0];
                }
                catch (Exception)
                {
                    throw new KeyNotFoundException(rootTeamIdentifierKey);
                }
            }

            // XML form of the entitlements, with a newline appended after the writer's output.
            EntitlementsBlock = PlistCS.Plist.writeXml(entitlementsDict);
            EntitlementsBlock += '\n';

            // DER form of the same entitlements dictionary.
            EntitlementsDerBlock = EntitlementsDerEncoder.GetEntitlementsDer(entitlementsDict);

            // Developer certificates are mandatory. Each element must be a byte array, or the cast
            // in the next lines throws.
            if (!infoPlistDict.ContainsKey(developerCertificatesKey))
            {
                throw new KeyNotFoundException(developerCertificatesKey);
            }
            var developerCertificates = (List<object>)infoPlistDict[developerCertificatesKey];
            developerCertificates.ForEach(o => { certificates.Add((byte[])o); });

            // Optional. Without the key, DeviceUdids stays empty.
            if (infoPlistDict.ContainsKey(provisionedDevicesKey))
            {
                var provisionedDevices = (List<object>)infoPlistDict[provisionedDevicesKey];
                provisionedDevices.ForEach(
                    udid => { deviceUdids.Add((string)udid); });
            }
            if (infoPlistDict.ContainsKey(ExpirationDateKey))
            {
                // The "as" cast leaves ExpirationDateTime null when the value is not a date.
                ExpirationDateTime = infoPlistDict[ExpirationDateKey] as DateTime?;
            }
        }
        #endregion

        #region Private Static Methods

        /// <summary>
        /// The plist in a provisioning profile is surrounded by other bytes. The code reads the
        /// whole stream as text, takes the first "&lt;?xml" through the end of the last
        /// "&lt;/plist&gt;", and returns that slice as UTF-8. Example: "&lt;?xml" at 62 and
        /// "&lt;/plist&gt;" at 5000 give end 5008 and a 4946-character slice.
        /// </summary>
        private static byte[] GetXmlStreamFromProvision(Stream stream)
        {
            string fileContent;
            using (var sr = new StreamReader(stream))
            {
                fileContent = sr.ReadToEnd();
            }

            var start = fileContent.IndexOf("<?xml");
            var endIndex = fileContent.LastIndexOf("</plist>", StringComparison.Ordinal);

            if (start == -1)
            {
                throw new ProvisionFileException("Provision file does not contain '<?xml' at the beginning.");
            }
            if (endIndex == -1)
            {
                throw new ProvisionFileException("Provision file does not contain '</plist>' at the end.");
            }
            var end = endIndex + "</plist>".Length;

            var substring = fileContent.Substring(start, (end - start));
            return Encoding.UTF8.GetBytes(substring);
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Records a message for each entitlement of the left side that is missing on the right or
        /// has a different value. Nothing happens if the left side has no Entitlements. Whenever it
        /// does, the right side must also contain the Entitlements key, or the indexer throws.
        /// </summary>
        private void ReadWarningsEntitlements(Dictionary<string, object> leftDict, Dictionary<string, object> rightDict, ref Dictionary<string, string> returnDict, string leftFileName, string rightFileName)
        {
            if (leftDict != null && leftDict.ContainsKey(entitlementsKey) && leftDict[entitlementsKey] != null)
            {
                var leftEntitlementsDict = leftDict[entitlementsKey] as Dictionary<string, object>;
                var rightEntitlementsDict = rightDict[entitlementsKey] as Dictionary<string, object>;

                foreach (var key in leftEntitlementsDict.Keys)
                {
                    if (!rightEntitlementsDict.ContainsKey(key))
                    {
                        // Assigning by key means a later message for the same entitlement replaces
                        // this one.
                        returnDict[key] = $"{key} in {leftFileName} is missing from {rightFileName}.";
                    }
                    else
                    {
                        var firstVal = leftEntitlementsDict[key];
                        var secondVal = rightEntitlementsDict[key];

                        // Lists are compared as comma-joined strings in order, so ["a","b"]
                        // against ["b","a"] counts as different. A null right-hand list is treated
                        // as empty.
                        if (firstVal is List<object>)
                        {
                            if (secondVal == null)
                                secondVal = new List<object>();

                            if (firstVal != null)
                            {
                                var firstList = firstVal as List<object>;
                                var secList = secondVal as List<object>;

                                var leftVal = Convert(firstList);
                                var rightVal = Convert(secList);

                                var firstString = string.Join(",", leftVal);
                                var secString = string.Join(",", rightVal);

                                if (!firstString.Equals(secString))
                                {
                                    returnDict[key] = $"{key} in {leftFileName} value '{firstString}' is different from {rightFileName} value '{secString}'";
                                }
                            }
                        }
                        else
                        {
                            // Other values use Equals on the boxed values, so true against true
                            // matches, but a string against a list does not.
                            if (firstVal != null && !firstVal.Equals(secondVal))
                            {
                                returnDict[key] = $"{key} in {leftFileName} value '{firstVal}' is different from {rightFileName} value '{secondVal}'";
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Casts each element to string, so a list holding any non-string item makes the comparison
        /// throw.
        /// </summary>
        private List<string> Convert(List<object> list)
        {
            var rawStr = new List<string>();

            foreach (var val in list)
            {
                rawStr.Add((string)val);
            }

            return rawStr;
        }
        #endregion
    }
}
