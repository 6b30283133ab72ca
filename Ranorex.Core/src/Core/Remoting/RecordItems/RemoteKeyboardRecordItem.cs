/*
 * Represents a recorded key press on a mobile element, kept in the keyValue field. The key is
 * stored as the "key" attribute of a "remotekeyboardrecorditem" XML node. It can be bound to a
 * variable through the "Key" target, and it is turned into a PressKeys call on the element's
 * adapter when code is generated. The constructor, the Key setter and Validate all run the same
 * AssertKeyValueIsValid check. Validate adds a second, case-insensitive lookup against
 * SupportedKeyValues, which only produces a warning because other key strings may still work on a
 * device.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Core.Testing;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Remoting.RecordItems
{
	/// <summary>
	/// RemoteKeyboardRecordItem contains a item for remote keypress operations
	/// </summary>
	internal class RemoteKeyboardRecordItem : ElementRecordItem, IRecordItem, IValidationResultProvider
	{
        /// <summary>
        /// The tag name for this recordItem in the xml structure
        /// </summary>
        public const string Tag = "remotekeyboardrecorditem";

        /// <summary>
        /// The tag name for the key in the xml structure
        /// </summary>
        public const string FieldTagKey = "key";

        /// <summary>
        /// The tag name for the repository item in the xml structure
        /// </summary>
        public const string FieldTagRepoItem = "repositoryitem";

        /// <summary>
        /// The name of the target for key bindings.
        /// </summary>
        public const string KeyBindingTarget = "Key";

        /// <summary>
        /// The available key values
        /// </summary>
        public static readonly Dictionary<string, RemotePlatform> SupportedKeyValues = new Dictionary<string, RemotePlatform>
        {
            {"{ENTER}", RemotePlatform.Any},
            {"{BACK}", RemotePlatform.Android},
            {"{DEL}", RemotePlatform.Android},
            {"{MENU}", RemotePlatform.Android},
            {"{HOME}", RemotePlatform.Android},
            {"{IME_ACTION_DONE}", RemotePlatform.Android},
            {"{IME_ACTION_GO}", RemotePlatform.Android},
            {"{IME_ACTION_NEXT}", RemotePlatform.Android},
            {"{IME_ACTION_PREVIOUS}", RemotePlatform.Android},
            {"{IME_ACTION_SEARCH}", RemotePlatform.Android},
            {"{IME_ACTION_SEND}", RemotePlatform.Android}
        };

        /// <summary>
        /// The key value
        /// </summary>
        protected string keyValue;

        /// <summary>
        /// Create a new instance of RemoteKeyboardRecordItem
        /// </summary>
        /// <param name="key">the key to press</param>
        public RemoteKeyboardRecordItem(string key, Duration time, ElementInfo info, string comment, bool? useDefaultLogging, string screenshotName, RecordTable owner, System.Drawing.Rectangle selectionRectangle)
            : base(time, info, comment, owner, screenshotName, selectionRectangle)
        {
            UseDefaultLogging = useDefaultLogging;
            // Checked before the field is assigned, so a null or blank key throws and no instance
            // is created.
            AssertKeyValueIsValid(key);
            keyValue = key;
        }

        /// <summary>
		/// Creates a new remote keypress record item for a certain repository item.
		/// </summary>
		/// <param name="node">The node.</param>
		/// <param name="owner">The owner.</param>
		public RemoteKeyboardRecordItem(XmlNode node, RecordTable owner)
			: base(node, owner)
		{
			// The stored value is taken as is, without AssertKeyValueIsValid, so a blank key
			// loaded from XML is reported by Validate rather than thrown here.
			keyValue = node.Get<String>(FieldTagKey);
		}

		/// <summary>
		/// Returns and sets the current key executed on press
		/// </summary>
		public string Key
		{
			get
			{
                return keyValue;
			}

		    set
		    {
                // Validation runs before assignment, so a rejected value leaves the previous key
                // in place.
                AssertKeyValueIsValid(value);
                keyValue = value;
		    }
		}

        /// <summary>
        /// Is remote
        /// </summary>
        public override bool IsRemote
        {
            get { return true; }
        }

        /// <summary>
        /// Mobile display name
        /// </summary>
        public override string DisplayName
        {
            get
            {
                return "Mobile key press";
            }
        }

		/// <inheritdoc/>
		public override RecordItem Clone()
		{
            // Goes through the validating constructor, passing a null screenshot name and an empty
            // selection rectangle rather than copying the original's.
            return new RemoteKeyboardRecordItem(keyValue, Duration, Info, Comment, UseDefaultLogging, null, Owner, new Rectangle());
		}

		/// <inheritdoc/>
        public override string GetDefaultMessage()
		{
            // Both the variable form and the quoted literal form are passed; the helper picks one
            // depending on whether the "Key" target is bound.
            string keyExpression = StringTools.MakeConstantOrVarExpr(this, KeyBindingTarget, "from variable ${0}", "'" + keyValue + "'");

            // With the literal form, key {ENTER} and no repository item name, this gives "Key
            // '{ENTER}' press on '(no item)'." after the comment prefix.
            return GetCommentPrefixLine() + "Key " + keyExpression + " press on '" + (RepoItemMsgName ?? "(no item)") + "'.";
		}

		/// <inheritdoc/>
		public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
		{
			XmlNode node = base.CreateXmlNode(parent, withBlobs);
			node.Name = Tag;
			// The key is written onto the node the base class built and renamed, so the XML
			// constructor can read it back under the same attribute name.
			node.Set(FieldTagKey, keyValue);
			return node;
		}

		/// <inheritdoc/>
		public override void GetBindableTargetNames(IList<string> targets)
		{
			// "Key" is the only bindable target, and it is the name the binding lookups in
			// Validate, code generation and the editor use.
			targets.Add(KeyBindingTarget);
		}

        /// <inheritdoc/>
        public override IValidationResult Validate()
        {
            CombinedValidationResult result = new CombinedValidationResult(base.Validate());

            // only check the key when the record item is enabled
            if (Enabled)
            {
                // check whether the key is bound
                bool isKeyBound = IsBound(KeyBindingTarget);
                string value;

                // check Key value or variable
                if (isKeyBound)
                {
                    value = GetBoundVariableDefaultValue(KeyBindingTarget);
                }

                else
                {
                    value = Key;
                }

                try
                {
                    // AssertKeyValueIsValid throws ArgumentNullException or
                    // ArgumentOutOfRangeException, and the catch below handles both because each
                    // derives from ArgumentException.
                    AssertKeyValueIsValid(value);
                }
                catch (ArgumentException)
                {
                    string msg;
                    MessageLevel level;
                    // A bad bound value is only a warning, because the variable may hold a
                    // different value at run time, while a bad literal key is an error.
                    if (isKeyBound)
                    {
                        msg = "The value bound to 'Key' is invalid";
                        level = MessageLevel.Warning;
                    }

                    else
                    {
                        msg = "The 'Key' is invalid";
                        level = MessageLevel.Error;
                    }

                    AppendValidationMessage(result, level, msg, DefaultResolveMessage);
                    // Returning here skips the supported-value check, so an invalid key produces
                    // exactly one message.
                    return result;
                }

                // Reached only with a non-blank value, so the lookup never sees null.
                if (!IsSupportedValue(value))
                {
                    string warn = String.Format("The value {0} is not a standard value for 'MobileKeyPress' and is possibly not supported on the device", value);
                    AppendValidationMessage(result, MessageLevel.Warning, warn, DefaultResolveMessage);
                }
            }
            return result;
        }

        private static string DefaultResolveMessage
        {
            get
            {
                return String.Format("Provide a none empty value or one of these supported values: {0}", SuppotedValuesDisplayString);
            }
        }

        private static string SuppotedValuesDisplayString
        {
            get
            {
                // The keys are joined in the dictionary's enumeration order, giving "{ENTER},
                // {BACK}, {DEL}, ..." in the resolve message.
                return String.Join(", ", new List<String>(SupportedKeyValues.Keys).ToArray());
            }
        }

        /// <inheritdoc/>
		public GeneratedLinesResult BuildRecordItemLines(List<string[]> currentLines, CodeGenLanguage language, ICodeGenerationUtils utils)
		{
		    var newLines = new List<string[]>();
            var paramExpression = utils.MakeItemInfoExpr(this);

            string[] explicitLogStatement = utils.AddReportLineExplicit(this, StringTools.MakeStringLiteral("Keyboard", language), paramExpression);
            
            string adapter = utils.MakeAdapterExpr(this);
            // The key is escaped as a literal in the target language first, and "{0}" then either
            // keeps that literal or swaps in the bound variable.
            string escapedKeyValue = StringTools.MakeStringLiteral(keyValue, language);
            var key = utils.MakeConstantOrVarExpr(this, KeyBindingTarget, "{0}", escapedKeyValue);
            // Each row is adapter, method name and argument, producing a call like
            // adapter.PressKeys("{ENTER}").
            newLines.Add(new[] { adapter, "PressKeys", key });

            return GeneratedLinesResult.AutoAppendCodeLines(explicitLogStatement, newLines);
		}

		/// <inheritdoc/>
		public Control CreateEditorControl(string fieldName, ListViewItem.ListViewSubItem subItem, IEditorControlFactory controlFactory, out bool isDefaultControl, ExtendedCreateControlArgs args)
		{
			// Every call sets this to false, and only the key column gets an editor; other field
			// names return null.
			isDefaultControl = false;
			if(fieldName == FieldTagKey)
            {
                var keyBindingVariableName = GetBoundVariableName(KeyBindingTarget);
                // Offers the SupportedKeyValues entries as hints together with any bound variable
                // name, while still allowing free text.
                return controlFactory.CreatePlatformHintEditComboBox(Key, keyBindingVariableName, subItem.Bounds, SupportedKeyValues, true, Info != null);
            }
			return null;
		}

		/// <inheritdoc/>
		public RecordItemCells FillRecordItem(ListViewItem owner, Color variableColor)
		{
			var cells = new RecordItemCells();
		    cells.FreeCell0 = RecordItemHelpers.CreateSubItem(owner, FieldTagKey, Key, KeyBindingTarget, this, variableColor);
			return cells;
		}

		/// <inheritdoc/>
		public bool UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable)
		{
			if (fieldName == FieldTagKey)
			{
                // Assigning through the Key setter applies the same non-empty check as the
                // constructor.
                RecordItemHelpers.UpdateRecordItemProperty<RemoteKeyboardRecordItem, string>(this, editorText, KeyBindingTarget, selectedVariable,
                    (o, v) => o.Key = v);
			}
			else
				return false;
			return true;
		}

		/// <inheritdoc/>
		public ColumnHeaders GetColumnHeaders()
		{
		    return new ColumnHeaders(KeyBindingTarget, String.Empty, String.Empty);
		}

        internal override LongHash AppendChangeStateHash(LongHash hash)
        {
            // Adding the key to the hash makes a change of key alone count as a change of the
            // item.
            return base.AppendChangeStateHash(hash).Add(keyValue);
        }

        #region Helpers

        /// <summary>
        /// Validates the value of the <see cref="keyValue"/> field
        /// </summary>
        /// <param name="value">The value</param>
        private static void AssertKeyValueIsValid(string value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(KeyBindingTarget);
            }
            // Whitespace-only input is also rejected: "  " trims to "" and throws
            // ArgumentOutOfRangeException.
            if (string.IsNullOrEmpty(value.Trim()))
            {
                throw new ArgumentOutOfRangeException(KeyBindingTarget, "The value must not be empty");
            }
        }
        
        private static bool IsSupportedValue(string value)
        {
            // The match ignores case, so "{enter}" counts as supported and "{TAB}" does not; any
            // matching key gives true.
            return
                SupportedKeyValues.Keys.Select(k => k.ToLowerInvariant())
                                       .FirstOrDefault(lk => lk == value.ToLowerInvariant()) != null;
        }

        #endregion
	}
}
