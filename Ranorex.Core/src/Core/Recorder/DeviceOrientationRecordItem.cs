/*
 * Describes a recorded step that sets a mobile device's screen orientation on a repository
 * element. It holds the target orientation and a remote-execution flag, writes both to the
 * recording's XML and reads them back, and supplies the recorder grid, the report message and
 * generated code. The orientation can be bound to a variable under the "Orientation" target, and
 * every path that shows, edits, validates or generates it goes through that binding target.
 * Validation rejects a linked repository entry whose capability is anything other than
 * "mobileapp".
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Ranorex.Core.Controls;
using Ranorex.Core.Validation;
using Ranorex.Core.Remoting;
using Ranorex.Libs.Xml;
using Ranorex.Libs;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Recorder item for device orientation action.
    /// </summary>
    internal class DeviceOrientationRecordItem : ElementRecordItem
    {
        #region Fields

        /// <summary>
        /// Set only by the constructors; it is exposed read-only through IsRemote and written to
        /// XML as "isremote".
        /// </summary>
        protected readonly bool isRemoteItem = false;
        public static readonly Duration DefaultDuration = new Duration(100);
        /// <summary>
        /// Xml tag name
        /// </summary>
        public const string Tag = "deviceorientationrecorditem";
        #region Internal constants

        /// <summary>
        /// Default value for the device orientation
        /// </summary>
        public const DeviceOrientation DefaultOrientation = DeviceOrientation.Portrait;

        /// <summary>
        /// Xml attribute name for the orientation
        /// </summary>
        public const string FieldTagOrientation = "orientation";

        /// <summary>
        /// Xml attribute name for the repository item name
        /// </summary>
        public const string FieldTagRepoItem = "repoitemname";

        /// <summary>
        /// Binding target for the device orientation
        /// </summary>
        public const string OrientationBindingTarget = "Orientation";

        /// <summary>
        /// Action name for device orientation
        /// </summary>
        public const string OrientationActionName = "SetOrientation";

        #endregion
        #endregion

        #region Constructor

        /// <summary>
        /// Creates a new parameterized instance of this class
        /// </summary>
        /// <param name="orientation">Device orientation</param>
        /// <param name="time">Duration</param>
        /// <param name="info"><see cref="ElementInfo"/></param>
        /// <param name="comment">Comment</param>
        /// <param name="screenshotName">Filename of the screenshot associated with this RecordItem</param>
        /// <param name="owner">The owner <see cref="RecordTable"/> for this item</param>
        /// <param name="selectionRectangle">Selection rectangle for the screenshot</param>
        /// <param name="isRemote">If true, run item remote.</param>
        public DeviceOrientationRecordItem(DeviceOrientation orientation, Duration time, ElementInfo info, string comment, string screenshotName, RecordTable owner, Rectangle selectionRectangle, bool isRemote)
            : base(time, info, comment, owner, screenshotName, selectionRectangle)
        {
            this.Orientation = orientation;
            this.isRemoteItem = isRemote;
        }

        public DeviceOrientationRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            // Reads the value that CreateXmlNode writes under the "orientation" attribute.
            this.Orientation = node.Get<DeviceOrientation>(FieldTagOrientation);
            // The second argument is the fallback, so a node without an "isremote" attribute loads
            // as a remote item.
            this.isRemoteItem = node.Get<bool>("isremote", true);
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets and sets the actual orientation
        /// </summary>
        [DisplayName("Orientation")]
        [Description("The desired orientation. Possible values are 'Portrait', 'PortraitUpsideDown', 'LandscapeLeft' and 'LandscapeRight'.")]
        public DeviceOrientation Orientation { get; set; }

        /// <inheritdoc />
        [Browsable(false)]
        public override ImageSearchProperties ImageBasedLocation
        {
            get
            {
                return base.ImageBasedLocation;
            }
            set
            {
                base.ImageBasedLocation = value;
            }
        }

        /// <inheritdoc />
        public override string DisplayName
        {
            get
            {
                return "Device orientation";
            }

        }

        public override bool IsRemote
        {
            // The flag is fixed at construction, so a clone or a reloaded item reports the same
            // value.
            get { return this.isRemoteItem; }
        }

        #endregion

        #region Overrides

        /// <inheritdoc />
        public override RecordItem Clone()
        {
            // The copy gets an empty screenshot name and an empty selection rectangle, so it has
            // no screenshot of its own. Orientation, duration, element, comment, owner and remote
            // flag are carried over.
            return new DeviceOrientationRecordItem(this.Orientation, this.Duration, this.Info, this.Comment, string.Empty, this.Owner, default(Rectangle), this.isRemoteItem);
        }

        /// <inheritdoc />
        public override string GetDefaultMessage()
        {
            // When Orientation is bound, the message names the variable through the format text;
            // otherwise the friendly orientation name takes its place. The repository item name
            // follows, or "(no item)" when none is linked.
            return GetCommentPrefixLine() +
                StringTools.MakeConstantOrVarExpr(this, DeviceOrientationRecordItem.OrientationBindingTarget, "Device orientation action from variable ${0} on", ValueConverter.ToFriendlyString(Orientation)) +
                " item '" + (RepoItemMsgName ?? "(no item)");
        }

        /// <inheritdoc />
        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            // The base node carries the shared element data. Renaming it to Tag and adding the two
            // attributes gives the XmlNode constructor what it reads back.
            var node = base.CreateXmlNode(parent, withBlobs);
            node.Name = Tag;
            node.Set(FieldTagOrientation, this.Orientation);
            node.Set("isremote", this.isRemoteItem);
            return node;
        }
      
        /// <summary>
        /// Orientation is the only value of this item that can be bound to a variable.
        /// </summary>
        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(DeviceOrientationRecordItem.OrientationBindingTarget);
        }

        public GeneratedLinesResult BuildRecordItemLines(
            List<string[]> itemLines,
            CodeGenLanguage language,
            ICodeGenerationUtils utils)
        {
            var autoCodeLines = new List<string[]>();
            var itemExpr = utils.MakeItemInfoExpr(this);

            // Emits a report line that names the action and the linked item. The method then
            // builds one call line from the adapter, the action name and the orientation argument.
            var codeLine0 = utils.AddReportLineExplicit(this, StringTools.MakeStringLiteral("Device orientation", language), itemExpr);

            var adapterExpr = utils.MakeAdapterExpr(this);
            // A bound variable is converted at run time with ValueConverter.FromString. A constant
            // becomes the enum's full type name plus the member name, for example the type's
            // FullName followed by ".Portrait".
            var orientationExpr = utils.MakeConstantOrVarExpr(this,
                OrientationBindingTarget,
                "ValueConverter.FromString<Ranorex.Core.Remoting.DeviceOrientation>({0})",
                string.Format("{0}.{1}", typeof(DeviceOrientation).FullName, Orientation));

            autoCodeLines.Add(new[] { adapterExpr, ValueConverter.ToFriendlyString(OrientationActionName), orientationExpr });

            // codeLine0 is the report line, and the collected call line is handed over to be
            // appended automatically.
            return GeneratedLinesResult.AutoAppendCodeLines(codeLine0, autoCodeLines, false);
        }

        #endregion

        #region Editor support

        /// <inheritdoc />
        public Control CreateEditorControl(string fieldName, ListViewItem.ListViewSubItem subItem, IEditorControlFactory controlFactory, out bool isDefaultControl, ExtendedCreateControlArgs args)
        {
            // The orientation combo is never flagged as a default control.
            isDefaultControl = false;

            if (fieldName == DeviceOrientationRecordItem.FieldTagOrientation)
            {
                var orientations = new List<string>();
                // Unknown is left out, so the combo offers only the four orientations named in the
                // property description.
                foreach (var value in Enum.GetValues(typeof(DeviceOrientation)))
                {
                    if (((DeviceOrientation) value) != DeviceOrientation.Unknown)
                    {
                        orientations.Add(ValueConverter.ToFriendlyString((DeviceOrientation)value));
                    }
                }

                // The combo starts at the current orientation and shows the bound variable, if
                // any, so the user can switch between a constant and a variable.
                return controlFactory.CreateEditComboBox(
                    ValueConverter.ToFriendlyString(this.Orientation),
                    GetBoundVariableName(OrientationBindingTarget),
                    subItem.Bounds,
                    orientations,
                    true,
                    true);
            }

            // Any other field name gets no editor.
            return null;
        }

        /// <inheritdoc />
        public RecordItemCells FillRecordItem(ListViewItem owner, Color variableColor)
        {
            var result = new RecordItemCells();

            // This item fills only the first free column, which matches the single header from
            // GetColumnHeaders. The helper gets the binding target so that a bound variable can be
            // drawn in variableColor.
            var col = RecordItemHelpers.CreateSubItem(owner, FieldTagOrientation, ValueConverter.ToFriendlyString(Orientation), OrientationBindingTarget, this, variableColor);

            result.FreeCell0 = col;
            return result;
        }

        /// <inheritdoc />
        public bool UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable)
        {
            if (fieldName == DeviceOrientationRecordItem.FieldTagOrientation)
            {
                // The helper either parses the edited text as a DeviceOrientation or binds the
                // selected variable, then assigns the result through the lambda.
                RecordItemHelpers.UpdateRecordItemProperty(this, editorText, OrientationBindingTarget, selectedVariable, (DeviceOrientationRecordItem ri, DeviceOrientation v) => ri.Orientation = v);

                return true;
            }

            return false;
        }

        public ColumnHeaders GetColumnHeaders()
        {
            // There is one header for the first free column; the other two stay blank.
            return new ColumnHeaders(OrientationBindingTarget, string.Empty, string.Empty);
        }

        /// <inheritdoc />
        public override IValidationResult Validate()
        {
            var result = new CombinedValidationResult(base.Validate());
            // Disabled items get only the base validation results.
            if (this.Enabled)
            {
                // The capability check is skipped when no repository item or entry is linked. Any
                // linked entry whose capability is not "mobileapp" produces an error.
                if (this.RepoItemInfo != null && this.RepoItemInfo.Entry != null &&
                    this.RepoItemInfo.Entry.CapabilityName != "mobileapp")
                {
                    AppendValidationMessage(result, MessageLevel.Error,
                        "Only a 'mobileapp' element can be linked to a Device Orientation action",
                        "Select a 'mobileapp' element from the repository");
                }
                // Checks that a bound variable's value can be read as a DeviceOrientation.
                ValidateBoundValue<DeviceOrientation>(result, OrientationBindingTarget);
            }
            return result;
        }

        #endregion

        #region AppendPropertyEquatableValues

        internal override Libs.LongHash AppendChangeStateHash(Libs.LongHash hash)
        {
            // Orientation and the remote flag are added to the base state, so a change to either
            // one changes the hash.
            return base.AppendChangeStateHash(hash).Add(this.Orientation).Add(this.IsRemote);
        }

        #endregion
    }
}
