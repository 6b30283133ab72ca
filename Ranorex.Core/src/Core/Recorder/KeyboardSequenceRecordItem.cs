using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using System.Xml.Serialization;
using Ranorex.Core.Repository;
using Ranorex.Core.Validation;
using Ranorex.Libs.Xml;
using Ranorex.Libs;
using Ranorex.Libs.Util;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Recorder item that represents the input of a sequence of keys.
    /// </summary>
    public class KeyboardSequenceRecordItem : RecordItemWithPropertyFilter, IMaskPasswords
    {
        /// <summary>
        /// Defines a single target name.
        /// </summary>
        public const string KeySequenceTarget = "KeySequence";

        //legacy tags
        const string hideValueStr = "hidevalue";
        const string MaskSequenceStr = "Mask sequence";
        const string RepoItemActivationKey = "repoItemActivation";

        string keySequence;
        bool maskValue = false;

        /// <summary>
        /// Gets or sets the pressTime.
        /// </summary>
        /// <value>The pressTime.</value>
        [DisplayName("Press time")]
        public Ranorex.Duration PressTime { get; set; } = Configuration.Current.Recorder.KeyActionTime;

        /// <summary>
        /// Create a new KeyboardSequenceRecordItem instance.
        /// </summary>
        /// <param name="duration">Duration of press.</param>
        /// <param name="keySequence">Sequence of keys,not containing modifiers and shortcuts.</param>
        /// <param name="comment">A comment.</param>
        /// <param name="owner">The recordtable this item belongs to.</param>
        /// <param name="focusElementInfo">Focus element.</param>
        public KeyboardSequenceRecordItem(Ranorex.Duration duration, string keySequence, string comment, RecordTable owner, ElementInfo focusElementInfo)
            : base(duration, focusElementInfo, comment, owner)
        {
            KeySequence = keySequence;
        }

        internal KeyboardSequenceRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            if (node.HasAttribute("presstime"))
                PressTime = Ranorex.Duration.Parse(node["presstime"]);

            string keyAttribute = node.HasAttribute("sequence") ? "sequence" : KeySequenceTarget;
            KeySequence = node[keyAttribute];

            if (node.HasAttribute(hideValueStr))
                maskValue = Boolean.Parse(node[hideValueStr]);

            if (node.HasAttribute("useDefaultLogging"))
                UseDefaultLogging = Boolean.Parse(node["useDefaultLogging"]);

            RepoItemActivation = node.Get<ActivationMode>(RepoItemActivationKey, ActivationMode.Focus);
        }

        /// <summary>
        /// Clone this record item to allow copying recorded items in user interfaces.
        /// </summary>
        protected KeyboardSequenceRecordItem(KeyboardSequenceRecordItem keyboardSequenceRecordItem)
            : base(keyboardSequenceRecordItem)
        {
            keySequence = keyboardSequenceRecordItem.keySequence;
            maskValue = keyboardSequenceRecordItem.maskValue;
            PressTime = keyboardSequenceRecordItem.PressTime;
            RepoItemActivation = keyboardSequenceRecordItem.RepoItemActivation;
        }

        /// <summary>
        /// Get/set the key sequence to input.
        /// </summary>
        [Editor("Ranorex.Controls.KeySequenceEditor, Ranorex.Controls", typeof(System.Drawing.Design.UITypeEditor))]
        [DisplayName("Key sequence")]
        public string KeySequence
        {
            get { return keySequence; }
            set
            {
                // check parsing to disallow invalid key sequences
                Ranorex.Keyboard.Parse(value);
                keySequence = value;
            }
        }

        /// <summary>
        /// Indicated whether this item should mask its data values when showing them to the user.
        /// Use the Masker facility to mask text, i.e. passwords.
        /// </summary>
        [DisplayName("Mask sequence")]
        public bool MaskPasswords
        {
            get
            {
                //if sequence is bound we must no mask it
                if (IsBound(KeySequenceTarget))
                    return false;
                return maskValue;
            }
            set
            {
                maskValue = value;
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

        /// <summary>
        /// Gets a value indicationg whether the element information for this type of recordable is required or not. Implementors should return false if they override the
        /// Execute() method and don't use the ElementInfo property in this class.
        /// If overridden to return false, implementations of GetDefaultMessage() have to tolerate a null value for
        /// the Recordable.Info property.
        /// </summary>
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
            get { return "Key sequence"; }
        }


        /// <summary>
        /// Gets or sets the behavior when this item targets a repository item.
        /// </summary>
        /// <value>the default is Focus.</value>
        [DisplayName("Repository item activation")]
        public ActivationMode RepoItemActivation { get; set; }

        /// <summary>
        /// Indicates whether the <paramref name="propertyName"/> may contain sensitive data and should hence be masked when possible and applicable.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns></returns>
        public bool ShouldMaskProperty( string propertyName )
        {
            return CanMaskProperty(propertyName) &&
                   MaskPasswords;
        }

        /// <summary>
        /// Indicates whether the given property name should be masked exclusively.
        /// There can be properties that are always masked.
        /// </summary>
        /// <param name="propertyName">The property name.</param>
        /// <returns></returns>
        public bool CanMaskProperty( string propertyName )
        {
            return propertyName == KeySequenceTarget;
        }

        /// <summary>
        /// Create the xml node that represents this record item.
        /// </summary>
        /// <param name="parent">Parent node.</param>
        /// <param name="withBlobs">Must image blobs be included?</param>
        /// <returns></returns>
        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);
            node.Name = "keysequenceitem";
            node[KeySequenceTarget] = KeySequence;
            if (maskValue)
                node[hideValueStr] = maskValue.ToString();
            node["presstime"] = PressTime.ToString();
            if (UseDefaultLogging != null)
                node["useDefaultLogging"] = UseDefaultLogging.ToString();
            if (RepoItemActivation != ActivationMode.Focus)
                node.Set(RepoItemActivationKey, RepoItemActivation);
            return node;
        }

        /// <summary>
        /// Convert item to a string representation.
        /// </summary>
        public override string ToString()
        {
            return String.Format("(KEY SEQUENCE) @{0}: '{1}'", this.Duration, KeySequence);
        }

        /// <inheritdoc/>
        public override RecordItem Clone()
        {
            return new KeyboardSequenceRecordItem(this);
        }

        /// <inheritdoc/>
        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(KeySequenceTarget);
        }

        /// <inheritdoc/>
        public override string GetDefaultMessage()
        {
            string keystr;
            if (MaskPasswords)
                keystr = "'" + StringTools2.MaskString(KeySequence) + "'";
            else
                keystr = StringTools.MakeConstantOrVarExpr(this, KeySequenceTarget, "from variable '${0}'", KeySequence);
            if (keystr != null && !keystr.StartsWith("\'") && !keystr.EndsWith("\'"))
                keystr = String.Format("'{0}'", keystr);
            return GetCommentPrefixLine() + "Key sequence " + keystr + (RepoItemMsgName != null ? " with focus on '" + RepoItemMsgName + "'" : "") + ".";
        }

        /// <summary>
        /// Result of validate checks. 
        /// May indicate that design time changes of values are required!
        /// </summary>
        public override IValidationResult Validate()
        {
            return base.Validate();
        }

        /// <inheritdoc/>
        internal override LongHash AppendChangeStateHash(LongHash hash)
        {
            base.AppendChangeStateHash(hash)
                .Add(keySequence)
                .Add(maskValue)
                .Add(PressTime);
            if (UseDefaultLogging != null)
                hash.Add(UseDefaultLogging.Value);
            return hash
                .Add(RepoItemActivation);
        }

        protected override Func<System.ComponentModel.PropertyDescriptor, Boolean>[] GetPropertyFilterExpressions()
        {
            return ToArray(
                    p => p.DisplayName == MaskSequenceStr && IsBound(KeySequenceTarget)
                    );
        }

        /// <summary>
        /// Defines the behavior when this item targets a repository item.
        /// </summary>
        public enum ActivationMode
        {
            /// <summary>
            /// Set focus to the target element
            /// </summary>
            Focus,
            /// <summary>
            /// Ensures that the target element is visible
            /// </summary>
            EnsureVisible
        }
    }
}
