using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ranorex.Core.Validation;
using Ranorex.Libs.Xml;
using Ranorex.Libs;

namespace Ranorex.Core.Recorder
{
    using DateTime = System.DateTime;
    /// <summary>
    /// Recorder item that represents a keyboard interaction.
    /// </summary>
    /// <remarks>Use this class to either send simple key stroke 
    /// (as a list of single KeyboardRecordItem objects, add up the duration) 
    /// or a shortcut (e.g. Ctrl-A), by setting the <see cref="KeyData"/> 
    /// to a corresponding combination.
    ///</remarks>
    [System.ComponentModel.Browsable(false)]
    public class KeyboardRecordItem : ElementRecordItem, ITimestamped
    {
        /// <summary>
        /// This constant represents the TargetName of the Key-Data-Target
        /// </summary>
        public const string KeyDataTarget = "KeyData";
        KeyAction action;
        Ranorex.Duration pressTime = Configuration.Current.Recorder.KeyActionTime;
        Keys keyData;
        Int32 scanCode;
        bool setModifiers = false;
        Ranorex.Keyboard.ModifierState modifierState;
        DateTime timestamp;

        /// <summary>
        /// Create a new KeyboardRecordItem which represents a key-press.
        /// </summary>
        /// <param name="duration">Duration of the span of the item.</param>
        /// <param name="keyEvent">Key event arguments describint the pressed key data with modifiers.</param>
        /// <param name="action">Type of key action performed (Down, Up, KeyPress).</param>
        /// <param name="owner">Owner of the item (record table).</param>
        /// <param name="focusElementInfo">Focus element.</param>
        public KeyboardRecordItem(Ranorex.Duration duration, KeyEventArgs keyEvent, KeyAction action, RecordTable owner, ElementInfo focusElementInfo)
            : this(duration, keyEvent.KeyData, action, Configuration.Current.Recorder.KeyActionTime, keyEvent.ScanCode,
                string.Empty, owner, false, keyEvent.ModifierState, focusElementInfo, DateTime.Now)
        {
        }

        /// <summary>
        /// Create a new KeyboardRecordItem which is a key-press.
        /// </summary>
        /// <param name="duration">Duration of the span of the item.</param>
        /// <param name="keyData">Key data.</param>
        /// <param name="action">Type of key action performed (Down, Up, KeyPress).</param>
        /// <param name="pressTime">Duration of the keypress.</param>
        /// <param name="scanCode">Scan code of the pressed key.</param>
        /// <param name="comment">A comment.</param>
        /// <param name="owner">Owner of the item (record table).</param>
        /// <param name="focusElementInfo">Focus element.</param>
        /// <param name="setModifiers">Indicates weather special modifiers like shift or ctrl are explicitly set or not.</param>
        public KeyboardRecordItem(Ranorex.Duration duration, Keys keyData, KeyAction action, Ranorex.Duration pressTime,
            Int32 scanCode, string comment, RecordTable owner, bool setModifiers, ElementInfo focusElementInfo)
            : this(duration, keyData, action, pressTime, scanCode, comment, owner, setModifiers, new Ranorex.Keyboard.ModifierState(), focusElementInfo, DateTime.Now)
        {
        }

        /// <summary>
        /// Create a new KeyboardRecordItem which represents a key-press.
        /// </summary>
        /// <param name="duration">Duration of the span of the item.</param>
        /// <param name="keyData">Key data.</param>
        /// <param name="action">Type of key action performed (Down, Up, KeyPress).</param>
        /// <param name="scanCode">Scan code of the pressed key.</param>
        /// <param name="owner">Owner of the item (record table).</param>
        /// <param name="focusElementInfo">Focus element.</param>
        public KeyboardRecordItem(Ranorex.Duration duration, Keys keyData, KeyAction action, Int32 scanCode,
            RecordTable owner, ElementInfo focusElementInfo)
            : this(duration, keyData, action, Configuration.Current.Recorder.KeyActionTime, scanCode, string.Empty, owner, false, focusElementInfo)
        {
        }

        internal KeyboardRecordItem(Ranorex.Duration duration, KeyEventArgs keyEvent, KeyAction action, RecordTable owner, ElementInfo focusElementInfo, DateTime timestamp)
            : this(duration, keyEvent.KeyData, action, Configuration.Current.Recorder.KeyActionTime, keyEvent.ScanCode,
                string.Empty, owner, false, keyEvent.ModifierState, focusElementInfo, timestamp)
        {
        }

        internal KeyboardRecordItem(KeyboardRecordItem keyboardRecordItem)
            : base(keyboardRecordItem)
        {
            Initialize(keyboardRecordItem.keyData, keyboardRecordItem.action, keyboardRecordItem.pressTime,
                keyboardRecordItem.scanCode, keyboardRecordItem.setModifiers, keyboardRecordItem.modifierState, keyboardRecordItem.timestamp);
        }

        internal KeyboardRecordItem(Ranorex.Duration duration, Keys data, KeyAction action, Ranorex.Duration actionTime,
            Int32 scanCode, string comment, RecordTable owner, bool assist, Ranorex.Keyboard.ModifierState modifierState, ElementInfo info, DateTime shotTimestamp) :
            base(duration, info, comment, owner)
        {
            Initialize(data, action, actionTime, scanCode, assist, modifierState, shotTimestamp);
        }

        internal KeyboardRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            Initialize(node.Get<Keys>("data"), node.Get<KeyAction>("action"), node.Get<Ranorex.Duration>("presstime", Configuration.Current.Recorder.KeyActionTime)
                , node.Get<int>("scancode"), node.Get<bool>("setModifiers", false), new Ranorex.Keyboard.ModifierState(node.Get<Keys>("data"),node), DateTime.Now);
        }

        /// <summary>
        /// Get/Set the pressTime of keyboard event.
        /// </summary>
        [DisplayName("Press time")]
        public Ranorex.Duration PressTime
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Ranorex", "RXCA1000:PropGetterhasOutParameter")]
            get { return pressTime; }
            set { pressTime = value; }
        }

        /// <summary>
        /// Get or set the key action of this KeyboardRecordItem.
        /// </summary>
        [DisplayName("Key action")]
        public KeyAction Action
        {
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// Return key code.
        /// </summary>
        [DisplayName("Key code")]
        public Keys KeyCode
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Ranorex", "RXCA1000:PropGetterhasOutParameter")]
            get { return (Keys)((int)keyData & 0xffff); }
        }

        /// <summary>
        /// The key that was pressed (can contain modifiers CTRL, etc).
        /// </summary>
        [DisplayName("Key data")]
        public Keys KeyData
        {
            get { return keyData; }
            set { keyData = value; }
        }

        /// <summary>
        /// Gets or sets a scan code.
        /// </summary>
        [DisplayName("Scan code")]
        [DefaultValue(0)]
        public Int32 ScanCode
        {
            get { return scanCode; }
            set { scanCode = value; }
        }

        /// <summary>
        /// Gets or sets if modifiers like ctrl/alt should be set explicit.
        /// </summary>
        [DisplayName("Set modifiers")]
        public bool SetModifiers
        {
            get { return setModifiers; }
            set { setModifiers = value; }
        }

        /// <summary>
        /// Holds shift, ctrl, alt, etc...
        /// </summary>
        [DisplayName("Modifier state")]
        internal Ranorex.Keyboard.ModifierState ModifierState
        {
            [System.Diagnostics.CodeAnalysis.SuppressMessage("Ranorex", "RXCA1000:PropGetterhasOutParameter")]
            get { return modifierState; }
            set { modifierState = value; }
        }

        [Browsable(false)]
        internal DateTime Timestamp
        {
            get { return timestamp; }
        }

        [Browsable(false)]
        DateTime ITimestamped.Timestamp
        {
            get { return timestamp; }
        }

        /// <summary>
        /// Tells whether the execution of this recordable may be relative to the current mouse pointer position (instead of the item this recordable is targeted to). 
        /// </summary>
        /// <remarks>In this case, the position becomes optional for executing this recordable (in contrast to the other implementation in the base class).
        /// If the user has specified an explicit location to execute this recordable nevertheless, it will take precedence over the mouse pointer position then.
        /// </remarks>
        public override bool IsElementRequired
        {
            get { return false; }
        }

        /// <summary>
        /// Gets a human-readable name for this type of record item, which some GUIs may use in record tables.
        /// </summary>
        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                return "Key shortcut";
            }
        }

        /// <summary>
        /// Gets the image based location of the base item; setting it has no effect.
        /// </summary>
        [Browsable(false)]
        public override ImageSearchProperties ImageBasedLocation
        {
            get { return base.ImageBasedLocation; }
            set { /* Not used */ }
        }

        internal KeyboardSequenceRecordItem.ActivationMode RepoItemActivation { get; set; }
 
        /// <summary>
        /// Create the xml node that represents this record item.
        /// </summary>
        /// <param name="parent">Parent node.</param>
        /// <param name="withBlobs">Must image blobs be included?</param>
        /// <returns></returns>
        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);
            node.Name = "keyitem";

            node.Set("action", Action);
            node.Set("presstime", PressTime);
            node.Set("data", KeyData);
            node.Set("scancode", ScanCode);
            node.Set("setModifiers", SetModifiers);

            if (UseDefaultLogging.HasValue)
                node.Set("useDefaultLogging", UseDefaultLogging);

            modifierState.StoreAdditionalModifiersToXmlNode(node);

            return node;
        }

        /// <summary>
        /// Return the name of the pressed key. 
        /// </summary>
        public string GetKeyString()
        {
            if (KeyCode == (Keys)231)
            {
                return ((char)this.ScanCode).ToString();
            }

            return Ranorex.Keyboard.ToString(KeyData);
        }

        /// <inheritdoc/>
        public override string ToString()
        {
            return String.Format("(KEY {2})  Dur:{0} Key:{1}", this.Duration, KeyData , Action);
        }

        /// <inheritdoc/>
        public override RecordItem Clone()
        {
            return new KeyboardRecordItem(this);
        }

        /// <summary>
        /// Convert key item to list of Key-Events
        ///
        /// returns list -> key event / isDown (false: IsUp)
        /// </summary>
        /// <returns>The key events.</returns>
        public IList<KeyValuePair<KeyEventArgs, bool>> ToKeyEvents()
        {
            KeyEventArgs e = new KeyEventArgs(KeyData, ScanCode, false, DateTime.Now, this.modifierState);
            List<KeyValuePair<KeyEventArgs, bool>> ret = new List<KeyValuePair<KeyEventArgs, bool>>();

            if (action != KeyAction.Up)
                ret.Add(new KeyValuePair<KeyEventArgs, bool>(e, true));
            if (action != KeyAction.Down)
                ret.Add(new KeyValuePair<KeyEventArgs, bool>(e, false));
            return ret;
        }

        /// <inheritdoc/>
        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(KeyDataTarget);
        }

        /// <inheritdoc/>
        public override string GetDefaultMessage()
        {
            return GetCommentPrefixLine() + "Key " + StringTools.MakeConstantOrVarExpr(this, KeyDataTarget, "from variable ${0}",
                "'" + GetKeyString() + "'") + " " + Action.ToString() + (RepoItemMsgName != null ? " with focus on '" + RepoItemMsgName + "'" : "") + ".";
        }

        /// <summary>
        /// Result of validate checks. 
        /// May indicate that design time changes of values are required!
        /// </summary>
        public override IValidationResult Validate()
        {
            CombinedValidationResult result = new CombinedValidationResult(base.Validate());
            ValidateBoundValue<Keys>(result, KeyDataTarget);
            return result;
        }

        internal override LongHash AppendChangeStateHash(LongHash hash)
        {
            base.AppendChangeStateHash(hash)
                .Add(this.Action)
                .Add(this.PressTime)
                .Add(KeyData)
                .Add(this.ScanCode)
                .Add(this.SetModifiers);
            if (this.UseDefaultLogging != null)
                hash.Add(this.UseDefaultLogging.Value);

            return modifierState.AppendChangeStateHash(hash);
        }

        /// <summary>
        /// Initializes this instance of the KeyboardRecordItem which is a key-press.
        /// </summary>
        /// <param name="keyData">Key data.</param>
        /// <param name="action">Type of key action performed (Down, Up, KeyPress).</param>
        /// <param name="pressTime">Duration of the keypress.</param>
        /// <param name="scanCode">Scan code of the pressed key.</param>
        /// <param name="setModifiers">Indicates weather special modifiers like shift or ctrl are explicitly set or not.</param>
        /// <param name="modifierState">Indicates weather special modifiers like shift or ctrl are explicitly set or not.</param>
        /// <param name="timestamp">The timestamp this item happened at.</param>
        private void Initialize(Keys keyData, KeyAction action, Ranorex.Duration pressTime,
            Int32 scanCode, bool setModifiers, Ranorex.Keyboard.ModifierState modifierState, DateTime timestamp)
        {
            this.KeyData = keyData;
            this.Action = action;
            this.ScanCode = scanCode;
            this.PressTime = pressTime;
            this.SetModifiers = setModifiers;
            this.ModifierState = modifierState;
            this.timestamp = timestamp;

            if (this.PressTime > this.Duration && this.Duration.Milliseconds != 0)
                this.PressTime = this.Duration;
        }

    }
}
