/*
 * Validates and rewrites a recording-table XML document node by node for the version 6 upgrade.
 * Validate rejects a document whose root is not recordtable or has neither rxversion nor version.
 * UpgradeNode renames, drops or rewrites nodes. UpgradeAttribute maps each old attribute to its
 * new key or drops it, and writes the result onto the new node. The two post hooks fill in default
 * attributes, ids and child elements by node name. Most Update helpers act only on matching names,
 * so calling all of them on every node is harmless.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using Ranorex.Tools.CommonVersionUpgrader;
using Ranorex.Common.Extensions;
using Ranorex.Common.Validation;

namespace Ranorex.Tools.Version6Upgrader
{
    internal sealed class RecordTableNodeUpgrader : IXmlNodeUpgrader
    {
        private readonly AbsoluteFilePath file;

        /// <summary>
        /// The file path is kept only to derive the recording name in UpgradeNode.
        /// </summary>
        public RecordTableNodeUpgrader(AbsoluteFilePath file)
        {
            this.file = file;
        }

        public void Validate(XmlDoc oldDoc)
        {
            if (oldDoc.Name != "recordtable")
            {
                var message = string.Format("Invalid {0} XML document. The {1} element does not exist.",
                    "recordtable",
                    "recordtable");
                throw new FormatException(message);
            }
            // Either attribute name is accepted, because UpgradeAttribute maps both to rxversion.
            // The message names only rxversion.
            if (!oldDoc.HasAttribute("rxversion") && !oldDoc.HasAttribute("version"))
            {
                var message = string.Format("The attribute '{0}' does not exist.", "rxversion");
                throw new KeyNotFoundException(message);
            }

            // The returned nodes are not used; these two calls only look up the required name and
            // recorditems children.
            oldDoc.Child("name");
            oldDoc.Child("recorditems");
        }

        /// <summary>
        /// Called immediately after the <see cref="newNode"/> is created with attributes.
        /// </summary>
        /// <param name="newNode">The node which might be modified.</param>
        public void PostUpgradeAttributes(XmlNode newNode)
        {
            // Each helper checks the node name itself, so the order here only matters for helpers
            // that match the same name. For example, closeapprecorditem gets both optional/enabled
            // and searchpropertyid defaults.
            UpdateId(newNode);
            UpdateSearchPropertyId(newNode);
            UpdateOptionalEnabled(newNode);
            UpdateVarName(newNode);
            UpdateHelperScreenshot(newNode);
            UpdateElement(newNode);
            UpdateInstrumentApkOptions(newNode);
            UpdateTouchRecordItem(newNode);
            UpdateDeviceOrientationRecordItem(newNode);
            UpdateRunMobileAppRecordItem(newNode);
            UpdateCloseApplicationRecordItem(newNode);
            UpdateKeyboardRecordItem(newNode);
            UpdateMouseRecordItem(newNode);
            UpdateOpenWebsiteRecordItem(newNode);
            UpdateRunApplicationRecordItem(newNode);
            UpdateWaitForRecordItem(newNode);
            UpdateImageBasedLocation(newNode);
            UpdateRecordTable(newNode);
        }

        /// <summary>
        /// Called immediately after the <see cref="newNode"/> is created with its attributes and children.
        /// </summary>
        /// <param name="newNode">The node which might be modified.</param>
        public void PostUpgradeNode(XmlNode newNode)
        {
            // These run after children exist, because both check for or insert child elements.
            UpdateDeployApkRecordItem(newNode);
            UpdateArgumentValueType(newNode);
        }

        public void UpgradeNode(XmlNode oldNode, ref XmlNode newNode)
        {
            // Decisions use the new node's name, but look at the old node's parent and children.
            // Setting newNode to null through the ref parameter removes the node from the output.
            switch (newNode.Name)
            {
                case "children":
                    // An empty children element directly under an element is dropped.
                    if (oldNode.Parent != null
                        && oldNode.Children == null
                        && oldNode.Parent.Name == "element")
                        newNode = null;
                    break;
                case "attrvalue":
                    newNode.Name = "AttributeValue";
                    break;
                case "waitforclosedrecorditem":
                case "waitfornotexistsrecorditem":
                    newNode.Name = "WaitForRecordItem";
                    break;
                case "internalrecorditem":
                case "internalrecorditems":
                    newNode = null;
                    break;
                case "argvalue":
                case "var":
                case "attribute":
                    // An old argvalue, var or attribute with no content gets an explicit empty
                    // text child.
                    if (oldNode.Children == null)
                        newNode.AddText("");
                    break;
                // Only text-like nodes have a null name (they are built with a null name below).
                // Their handling depends on the old parent's element name.
                case null:
                    if (oldNode.Parent != null)
                    {
                        switch (oldNode.Parent.Name)
                        {
                            case "argvalue":
                            case "usercodefile":
                            case "helperscreenshot":
                            case "path":
                                // CData content under these parents is written back as plain text.
                                if (newNode.NodeType == XmlNodeType.CData)
                                    newNode.NodeType = XmlNodeType.Text;
                                break;
                            case "argvaluetype":
                                // The argument value type string is normalised through
                                // RoundTripTypeString, using the parent's inner text.
                                var newName = RoundTripTypeString(oldNode.Parent.InnerText);
                                newNode = new XmlNode(XmlNodeType.Text, null, null, newName);
                                break;
                            case "attribute":
                            case "dynamicattribute":
                                // An attribute with no text produces no text node at all.
                                if (oldNode.Parent.InnerText == null)
                                {
                                    newNode = null;
                                    break;
                                }
                                oldNode.Parent.Get<System.Type>("type", null);
                                var text = oldNode.Parent.InnerText;
                                newNode = new XmlNode(XmlNodeType.Text, null, null, text);
                                break;
                            case "name":
                                // Only the recording's own top-level name is touched. It is
                                // replaced by the file name after FixName, and only when that
                                // differs from the stored name.
                                if (oldNode.Parent.Parent != null
                                    && oldNode.Parent.Parent.Name == "recordtable")
                                {
                                    var fileName = file.File.Name.Value;
                                    fileName = StringTools2.FixName(fileName, false, string.Empty);
                                    if (fileName != oldNode.Parent.InnerText)
                                        newNode = new XmlNode(XmlNodeType.Text, null, null, fileName);
                                }
                                break;
                        }
                    }
                    break;
            }
        }

        public void UpgradeAttribute(XmlNode newNode, ref KeyValuePair<string, string>? attributeKvp)
        {
            // The nullable pair must carry a value on entry. It is set to null below to drop the
            // attribute.
            attributeKvp.CheckNotNull("attributeKvp");
            var attr = attributeKvp.Value;
            switch (attr.Key)
            {
                case "rxversion":
                case "version":
                    // Both version spellings collapse into one rxversion attribute holding the
                    // current version string.
                    attributeKvp = new KeyValuePair<string, string>("rxversion", UpgraderVersions.GetRanorexVersionString());
                    break;
                case "sequence":
                    attributeKvp = new KeyValuePair<string, string>("KeySequence", attr.Value);
                    break;
                case "exceptiononfail":
                    // The value is copied unchanged under the new key.
                    attributeKvp = new KeyValuePair<string, string>("optional", attr.Value);
                    break;
                case "actiontype":
                    attributeKvp = null;
                    break;
                // Type names are normalised only on these four element kinds. Other elements keep
                // their type attribute as is.
                case "type":
                    switch (newNode.Name)
                    {
                        case "attribute":
                        case "dynamicattribute":
                        case "argument":
                        case "returns":
                            var roundTriped = RoundTripTypeString(attr.Value);
                            attributeKvp = new KeyValuePair<string, string>("type", roundTriped);
                            break;

                    }
                    break;
                case "duration":
                    // A zero duration is omitted. Any other value, such as 100ms, is kept.
                    if (attr.Value == "0ms")
                        attributeKvp = null;
                    break;


            }
            // The possibly remapped attribute is written here, so dropping it above means it never
            // reaches the new node.
            if (attributeKvp != null)
                newNode.AddAttribute(attributeKvp.Value.Key, attributeKvp.Value.Value);
        }

        /// <summary>
        /// The text is parsed as a Type and formatted back with ValueConverter. Any exception,
        /// blank input or empty result returns the input unchanged. For example, whitespace-only
        /// input skips parsing and is returned as given.
        /// </summary>
        private static string RoundTripTypeString(string value)
        {
            Type type = null;
            string roundTripedTypeString = null;
            try
            {
                if (!String.IsNullOrWhiteSpace(value))
                    type = ValueConverter.FromString<Type>(value);
                if (type != null)
                    roundTripedTypeString = ValueConverter.ToString(type);
            }
            catch { }
            if (string.IsNullOrWhiteSpace(roundTripedTypeString))
                roundTripedTypeString = value;
            return roundTripedTypeString;
        }

        private static void UpdateArgumentValueType(XmlNode newNode)
        {
            // Applies only to an argument directly under arguments that has no argvaluetype child.
            // Such an argument gets a string type.
            if (newNode.Parent != null
                && newNode.Parent.Name == "arguments"
                && newNode.Name == "argument"
                && !newNode.HasChild("argvaluetype"))
            {
                var defaultArgumentValueType = ValueConverter.ToString(typeof(string));
                // Only insert the elements if there was no previous argument value type defined
                if (newNode.Children == null)
                    // If the child is null a new element is made
                    newNode.AddElementChildWithText("argvaluetype", defaultArgumentValueType);
                else
                {
                    // if the child is != null the string value is added
                    var argTypeNode = new XmlNode(XmlNodeType.Element, "argvaluetype", newNode);
                    argTypeNode.AddText(defaultArgumentValueType);
                    // Inserted at index 0, so the type element comes before the argument's
                    // existing children.
                    newNode.Children.Insert(0, argTypeNode);
                }
            }
        }

        private static void UpdateDeployApkRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "deployapkrecorditem" && !newNode.HasChild("InstrumentApkOptions"))
            {
                // A newly created child is not passed through PostUpgradeAttributes, so its
                // defaults are filled in by the direct call below.
                var instrumentApkOptionsNode = new XmlNode("InstrumentApkOptions");
                newNode.AddChild(instrumentApkOptionsNode);

                UpdateInstrumentApkOptions(instrumentApkOptionsNode);
            }
        }

        private static void UpdateInstrumentApkOptions(XmlNode instrumentApkOptions)
        {
            // Called both from PostUpgradeAttributes, for an existing options node, and from
            // UpdateDeployApkRecordItem, for a new one.
            if (instrumentApkOptions.Name == "InstrumentApkOptions")
            {
                instrumentApkOptions.SetAttributeIfNotExists("InstrumentationFlags", "");
                instrumentApkOptions.SetAttributeIfNotExists("EnableWebTesting", "True");
                instrumentApkOptions.SetAttributeIfNotExists("TreeSimplification", "True");
                instrumentApkOptions.SetAttributeIfNotExists("FullImageComparison", "True");
                instrumentApkOptions.SetAttributeIfNotExists("RIdClass", "");
                instrumentApkOptions.SetAttributeIfNotExists("KeyStore", "");
                instrumentApkOptions.SetAttributeIfNotExists("KeyAlias", "");
                instrumentApkOptions.SetAttributeIfNotExists("JdkBinPath", "");
                instrumentApkOptions.SetAttributeIfNotExists("KeyStorePass", "");
                instrumentApkOptions.SetAttributeIfNotExists("KeyPass", "");
            }
        }

        private static void UpdateElement(XmlNode newNode)
        {
            if (newNode.Name == "element")
            {
                newNode.SetAttributeIfNotExists("snapElem", "");
            }
        }

        private static void UpdateHelperScreenshot(XmlNode newNode)
        {
            if (newNode.Name == "helperscreenshot" && !newNode.HasAttribute("guid"))
                newNode.Set("guid", XmlHelper.CreateGuid(newNode));
        }

        private static void UpdateRunMobileAppRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "runmobileapprecorditem")
            {
                newNode.SetAttributeIfNotExists("resetInitialState", "True");
            }
        }
        private static void UpdateDeviceOrientationRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "deviceorientationrecorditem")
            {
                newNode.SetAttributeIfNotExists("isremote", "True");
            }
        }

        private static void UpdateTouchRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "touchrecorditem")
            {
                newNode.SetAttributeIfNotExists("touchduration", "100ms");
                newNode.SetAttributeIfNotExists("longtouchduration", "1000ms");
                newNode.SetAttributeIfNotExists("moveduration", "100ms");
                newNode.SetAttributeIfNotExists("isremote", "True");
                newNode.SetAttributeIfNotExists("sx", "0");
                newNode.SetAttributeIfNotExists("sy", "0");
            }
        }

        private static void UpdateRecordTable(XmlNode newNode)
        {
            switch (newNode.Name)
            {
                case "repository":
                    // Marks the parent recording as having an embedded repository when
                    // relativepath is missing or blank. For example, relativepath "" gives "true",
                    // and "x.rxrep" gives "false". The value is lower-cased to "true" or "false".
                    // A repository node is assumed to have a parent.
                    newNode.Parent.Set("embeddedrepository", string.IsNullOrWhiteSpace(newNode.Get<string>("relativepath", null)).ToString().ToLowerInvariant());
                    break;
                case "recordtable":
                    newNode.SetAttributeIfNotExists("mode", "Global");
                    break;
            }
        }

        private static void UpdateImageBasedLocation(XmlNode newNode)
        {
            if (newNode.Name == "imagebasedlocation")
            {
                newNode.SetAttributeIfNotExists("editmode", "ValidationEditModeRecorder");
            }
        }

        private static void UpdateWaitForRecordItem(XmlNode newNode)
        {
            // Matches the name assigned in UpgradeNode to renamed waitforclosed and
            // waitfornotexists items. Nodes still carrying an old name are skipped.
            if (newNode.Name == "WaitForRecordItem")
            {
                newNode.SetAttributeIfNotExists("waitaction", "NotExists");
            }
        }

        private static void UpdateRunApplicationRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "runapprecorditem")
            {
                newNode.SetAttributeIfNotExists("maximized", "False");
            }
        }

        private static void UpdateOpenWebsiteRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "openwebsiterecorditem")
            {
                newNode.SetAttributeIfNotExists("args", "");
                newNode.SetAttributeIfNotExists("maximized", "False");
                newNode.SetAttributeIfNotExists("incognito", "False");
                newNode.SetAttributeIfNotExists("clearcache", "False");
            }
        }

        private static void UpdateMouseRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "mouseitem")
            {
                newNode.SetAttributeIfNotExists("movetime", "300ms");
            }
        }

        private static void UpdateKeyboardRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "keyitem")
            {
                newNode.SetAttributeIfNotExists("presstime", "100ms");
                newNode.SetAttributeIfNotExists("setModifiers", "False");
            }
        }

        private static void UpdateVarName(XmlNode newNode)
        {
            switch (newNode.Name)
            {
                case "userrecorditem":
                case "invokeactionrecorditem":
                    newNode.SetAttributeIfNotExists("varname", "");
                    break;
            }
        }

        private static void UpdateCloseApplicationRecordItem(XmlNode newNode)
        {
            if (newNode.Name == "closeapprecorditem")
            {
                newNode.SetAttributeIfNotExists("method", "CloseWindow");
                newNode.SetAttributeIfNotExists("graceperiod", "0ms");
            }
        }

        private static void UpdateId(XmlNode newNode)
        {
            // An existing id is never replaced.
            if (newNode.HasAttribute("id"))
                return;

            switch (newNode.Name)
            {
                case "recordtable":
                case "arguments":
                    newNode.Set("id", XmlHelper.CreateGuid(newNode));
                    break;
                case "argument":
                    // Only an argument inside an arguments list gets an id.
                    if (newNode.Parent != null && newNode.Parent.Name == "arguments")
                        newNode.Set("id", XmlHelper.CreateGuid(newNode));
                    break;
            }
        }

        private static void UpdateOptionalEnabled(XmlNode newNode)
        {
            // Each recorded action kind listed here defaults to non-optional and enabled.
            switch (newNode.Name)
            {
                case "closeapprecorditem":
                case "userrecorditem":
                case "invokeactionrecorditem":
                case "getvaluerecorditem":
                case "setvaluerecorditem":
                case "delayitem":
                case "explicitdelayitem":
                case "keyitem":
                case "keysequenceitem":
                case "loggingrecorditem":
                case "mouseitem":
                case "mousewheelitem":
                case "validationitem":
                case "WaitForRecordItem":
                case "touchrecorditem":
                case "swiperecorditem":
                case "remotekeyboardrecorditem":
                case "deviceorientationrecorditem":
                case "openwebsiterecorditem":
                case "runapprecorditem":
                case "runmobileapprecorditem":
                case "deployapkrecorditem":
                case "deployiosapprecorditem":
                case "separatoritem":
                    newNode.SetAttributeIfNotExists("optional", "False");
                    newNode.SetAttributeIfNotExists("enabled", "True");
                    break;
            }
        }

        private static void UpdateSearchPropertyId(XmlNode newNode)
        {
            // The subset of action kinds that get a generated searchpropertyid when none is
            // present.
            switch (newNode.Name)
            {
                case "closeapprecorditem":
                case "getvaluerecorditem":
                case "setvaluerecorditem":
                case "invokeactionrecorditem":
                case "keyitem":
                case "keysequenceitem":
                case "loggingrecorditem":
                case "mouseitem":
                case "validationitem":
                case "WaitForRecordItem":
                case "touchrecorditem":
                case "swiperecorditem":
                case "remotekeyboardrecorditem":
                case "deviceorientationrecorditem":
                    if (!newNode.HasAttribute("searchpropertyid"))
                        newNode.Set("searchpropertyid", XmlHelper.CreateGuid(newNode));
                    break;
            }
        }

    }
}
