/*
 * Defines recording-module node names, attribute names and attribute default values for
 * Version6Upgrader as string constants. Each member of RecAttributeDefaults has a same-named
 * member in RecAttributeNames. Members ending in LegX hold an older spelling, and the replacement
 * is the member with that suffix removed, such as sequence becoming KeySequence and
 * exceptiononfail becoming optional.
 */
using System;

namespace Ranorex.Tools.Version6Upgrader
{
    /// <summary>
    /// Attribute names keep their exact XML casing, mixing lowercase with camel and Pascal case
    /// such as setModifiers and InstrumentationFlags. XML matching is case-sensitive, so these
    /// constants must be used as written.
    /// </summary>
    struct RecAttributeNames
    {
        public const string Method = "method";
        public const string Graceperiod = "graceperiod";
        public const string EditMode = "editmode";
        public const string SearchPropertyId = "searchpropertyid";
        public const string VarName = "varname";
        public const string PressTime = "presstime";
        public const string SetModifiers = "setModifiers";

        /// <summary>
        /// Yields 'KeySequence' too!
        /// </summary>
        public const string KeySequenceTargetLegX = "sequence";
        /// <summary>
        /// Target spelling paired with KeySequenceTargetLegX; unlike most names here, it is
        /// Pascal-cased.
        /// </summary>
        public const string KeySequenceTarget = "KeySequence";
        public const string MoveTime = "movetime";
        public const string Args = "args";
        public const string Maximized = "maximized";
        public const string Incognito = "incognito";
        public const string ClearCache = "clearcache";
        /// <summary>
        /// The old attribute name which have to be updated to the new <see cref="Optional"/>.
        /// </summary>
        public const string OptionalLegX = "exceptiononfail";
        /// <summary>
        /// Replacement for OptionalLegX; its default is "False".
        /// </summary>
        public const string Optional = "optional";
        public const string Enabled = "enabled";
        public const string Mode = "mode";
        /// <summary>
        /// EmbeddedRepository, ActionType, Type and Duration, like SearchPropertyId, have no entry
        /// in RecAttributeDefaults.
        /// </summary>
        public const string EmbeddedRepository = "embeddedrepository";
        public const string WaitAction = "waitaction";
        public const string ActionType = "actiontype";
        public const string Type = "type";
        public const string TouchDuration = "touchduration";
        public const string LongTouchDuration = "longtouchduration";
        public const string MoveDuration = "moveduration";
        public const string Duration = "duration";
        public const string IsRemote = "isremote";
        /// <summary>
        /// SX and SY both default to "0".
        /// </summary>
        public const string SX = "sx";
        public const string SY = "sy";
        /// <summary>
        /// The constant name and the XML spelling differ here: RestartApp stands for the
        /// resetInitialState attribute.
        /// </summary>
        public const string RestartApp = "resetInitialState";
        public const string SnapElem = "snapElem";
        /// <summary>
        /// This group keeps Pascal case in XML. InstrumentationFlags and RIdClass default to empty,
        /// and the three between them default to "True".
        /// </summary>
        public const string InstrumentationFlags = "InstrumentationFlags";
        public const string EnableWebTesting = "EnableWebTesting";
        public const string TreeSimplification = "TreeSimplification";
        public const string FullImageComparison = "FullImageComparison";
        public const string RIdClass = "RIdClass";        
        /// <summary>
        /// KeyStore through KeyPass all default to empty strings in RecAttributeDefaults.
        /// </summary>
        public const string KeyStore = "KeyStore";
        public const string KeyAlias = "KeyAlias";
        public const string JdkBinPath = "JdkBinPath";
        public const string KeyStorePass = "KeyStorePass";
        public const string KeyPass = "KeyPass";

    }

    /// <summary>
    /// Defaults are stored as the text they take in XML: booleans as "True" or "False", durations
    /// with an ms suffix such as "100ms", and coordinates as "0".
    /// </summary>
    struct RecAttributeDefaults
    {
        public const string Method = "CloseWindow";
        /// <summary>
        /// A zero duration still carries its unit and is written as "0ms".
        /// </summary>
        public const string Graceperiod = "0ms";
        public const string EditMode = "ValidationEditModeRecorder";     // 2 options         
        public const string VarName = "";
        public const string PressTime = "100ms";               
        public const string SetModifiers = "False";
        public const string MoveTime = "300ms";
        public const string Args = "";
        public const string Maximized = "False";
        public const string Incognito = "False";
        public const string ClearCache = "False";
        public const string Enabled = "True";
        public const string Optional = "False";
        public const string Mode = "Global";        
        public const string WaitAction = "NotExists";
        public const string TouchDuration = "100ms";
        /// <summary>
        /// The long touch default is ten times the plain touch default, 1000ms against 100ms.
        /// </summary>
        public const string LongTouchDuration = "1000ms";
        public const string MoveDuration = "100ms";
        public const string IsRemote = "True";
        public const string SX = "0";
        public const string SY = "0";
        public const string RestartApp = "True";
        public const string SnapElem = "";
        public const string InstrumentationFlags = "";
        public const string EnableWebTesting = "True";
        public const string TreeSimplification = "True";
        public const string FullImageComparison = "True";
        public const string RIdClass = "";
        public const string KeyStore = "";
        public const string KeyAlias = "";
        public const string JdkBinPath = "";
        public const string KeyStorePass = "";
        public const string KeyPass = "";
    }

    /// <summary>
    /// Node names mix lowercase and Pascal case, for example recorditems beside WaitForRecordItem
    /// and InstrumentApkOptions, so the spelling must be kept exactly as written.
    /// </summary>
    struct RecNodeNames
    {
        public const string Recorditems = "recorditems";        
        public const string ImageBasedLocation = "imagebasedlocation";
        public const string Argument = "argument";
        public const string Arguments = "arguments";
        public const string Returns = "returns";

        /// <summary>
        /// The node name to upgrade the &lt;attrvalue&gt; node into &lt;AttributeValue&gt;.
        /// </summary>
        public const string AttributeValueLegX = "attrvalue";
        /// <summary>
        /// Target name for AttributeValueLegX; it is capitalized, unlike the legacy attrvalue.
        /// </summary>
        public const string AttributeValueTarget = "AttributeValue";

        /// <summary>
        /// Legacy singular node name; its replacement is the same name with a trailing s.
        /// </summary>
        public const string InternalRecorditemsLegX = "internalrecorditem";
        public const string InternalRecorditems = "internalrecorditems";        
        public const string Attribute = "attribute";
        public const string DynamicAttribute = "dynamicattribute";

        public const string Element = "element";
        public const string Info = "info";

        public const string HelperScreenshot = "helperscreenshot";
        public const string Path = "path";

        /// <summary>
        /// This DOES match to the Ranorex 5.x part only!
        /// </summary>
        public const string UsercodeFile = "usercodefile";
        public const string ArgValueType = "argvaluetype";
        public const string ArgValue = "argvalue";


        /// <summary>
        /// Ranorex version 6.x only.
        /// </summary>
        public const string SwipeRecordItem = "swiperecorditem";

        /// <summary>
        /// Ranorex version 6.x only.
        /// </summary>
        public const string CloseApplicationRecordItem = "closeapprecorditem";    
        /// <summary>
        /// Record item node names mostly end in recorditem or item, but WaitForRecordItem is
        /// Pascal-cased and must be matched that way.
        /// </summary>
        public const string GetValueRecordItem = "getvaluerecorditem";
        public const string SetValueRecordItem = "setvaluerecorditem";
        public const string InvokeActionRecordItem = "invokeactionrecorditem";
        public const string KeyboardRecordItem = "keyitem";
        public const string KeyboardSequenceRecordItem = "keysequenceitem";
        public const string LoggingRecordItem = "loggingrecorditem";
        public const string MouseRecordItem = "mouseitem";
        public const string ValidationRecordItem = "validationitem";
        public const string WaitForRecordItem = "WaitForRecordItem";
        public const string WaitForClosedRecordItem = "waitforclosedrecorditem";
        public const string WaitForNotExistsRecordItem = "waitfornotexistsrecorditem";
        public const string TouchRecordItem = "touchrecorditem";
        public const string RemoteKeyboardRecordItem = "remotekeyboardrecorditem";
        public const string DeviceOrientationRecordItem = "deviceorientationrecorditem";
        public const string ExplicitDelayRecordItem = "explicitdelayitem";
        public const string DelayRecordItem = "delayitem";
        public const string MouseWheelRecordItem = "mousewheelitem";
        public const string OpenWebsiteRecordItem = "openwebsiterecorditem";
        public const string RunApplicationRecordItem = "runapprecorditem";                
        public const string SeparatorRecordItem = "separatoritem";
        public const string UserCodeRecordItem = "userrecorditem";
        public const string DeployApkRecordItem = "deployapkrecorditem";
        public const string DeployIosAppRecordItem = "deployiosapprecorditem";
        public const string RunMobileAppRecordItem = "runmobileapprecorditem";
        public const string InstrumentApkOptions = "InstrumentApkOptions";
    }
}
