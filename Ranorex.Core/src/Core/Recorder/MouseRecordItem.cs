using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Repository;
#if !IPY_COMPAT
using Ranorex.Core.Validation;
#endif
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Represents mouse click actions in the execution record.
    /// </summary>
    public class MouseRecordItem : RecordItemWithPropertyFilter
    {
        /// <summary>
        /// The element location target describes the bindings of the element
        /// location property.
        /// </summary>
        public const string ElementLocationTarget = "ElementLocation";

        /// <summary>
        /// The move time target describes the bindings of the move time
        /// property.
        /// </summary>
        public const string MoveTimeTarget = "MoveTime";
        
        /// <summary>
        /// Represents the name of the XML attribute storing the <see cref="DisableBoundsWarning"/> value.
        /// </summary>
        public const string FieldTagWarnOutOfBounds = "warnoutofbounds";
        #region Constructors

        /// <summary>
        /// Instantiates a new MouseRecordItem object.
        /// </summary>
        /// <param name="duration">Duration of the original recording, defining the playback speed.</param>
        /// <param name="button">Left, Right or MiddleButton.</param>
        /// <param name="mouseMoveTime">Time for the automatic cursor movement to the test item's click position.</param>
        /// <param name="screenLocation">The mouse position in absolute screen pixel coordinates.</param>
        /// <param name="elementLocation">Action spot on the test item.</param>
        /// <param name="info">ElementInfo of the item.</param>
        /// <param name="action">The mouse action action: Click, DoubleClick, ...</param>
        /// <param name="comment">Comment added to the record.</param>
        /// <param name="owner">The owner record table.</param>
        /// <param name="screenShotName">Screenshot assigned to this record item.</param>
        /// <param name="selectionRectangle">The selection rectangle of this record item relative to the screenshot.</param>
        public MouseRecordItem(Duration duration, MouseButtons button,
                               Duration mouseMoveTime, Point screenLocation, Location elementLocation, ElementInfo info,
                               MouseAction action, string comment, RecordTable owner, string screenShotName,
                               Rectangle selectionRectangle)
            : base(duration, info, comment, owner, screenShotName, selectionRectangle)
        {
            Initialize(button, mouseMoveTime, screenLocation, elementLocation, action, false);
        }

        internal MouseRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            Initialize(node.Get<MouseButtons>("button"),
                        node.Get("movetime", Configuration.Current.Recorder.MouseMoveTime),
                        new Point(node.Get<int>("sx"), node.Get<int>("sy")),
                        node.Get<Location>("loc"),
                        node.Get<MouseAction>("action"),
                        node.Get(FieldTagWarnOutOfBounds, false));
        }

        protected MouseRecordItem(MouseRecordItem mouseRecordItem)
            : base(mouseRecordItem)
        {

            Initialize(mouseRecordItem.button, mouseRecordItem.moveTime,
                        mouseRecordItem.screenLocation, mouseRecordItem.elementLocation, mouseRecordItem.action, mouseRecordItem.disableBoundWarning);
        }

        private void Initialize(MouseButtons button, Duration moveTime,
                                  Point screenLocation,
                                  Location elementLocation, MouseAction action, Boolean disableBoundWarning)
        {
            Button = button;
            ScreenLocation = screenLocation;
            ElementLocation = elementLocation;
            Action = action;
            MoveTime = moveTime;
            DisableBoundsWarning = disableBoundWarning;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Returns the time for the automatic cursor movement to the test item's click position.
        /// </summary>
        [DisplayName("Move time")]
        public Duration MoveTime
        {
            get { return moveTime; }
            set { moveTime = value; }
        }

        /// <summary>
        /// The mouse action type of this record item.
        /// </summary>
        [DisplayName("Mouse action")]
        public MouseAction Action
        {
            get { return action; }
            set { action = value; }
        }

        /// <summary>
        /// The mouse button type of this record item.
        /// </summary>
        [DisplayName("Mouse button")]
        public MouseButtons Button
        {
            get { return button; }
            set { button = value; }
        }

        /// <summary>
        /// The location of the mouse in screen coordinates before the click was performed.
        /// </summary>
        [DisplayName("Screen position")]
        [Description("Absolute click position. Values are pixel coordinates.")]
        [Browsable(false)]
        public Point ScreenLocation
        {
            get { return screenLocation; }
            set { screenLocation = value; }
        }

        /// <summary>
        /// The location inside the item where the mouse is clicked.
        /// </summary>
        [DisplayName("Action spot")]
        [Description("Action spot inside of an element. Values can be qualitative locations (Center, CenterLeft), relative pixel coordinates (45;32), or proportional location descriptions (.25;.50). The value is used to further specify the click position. Especially useful when some control is only recognized as one big element and you need to click at a defined location inside that element. The origin of the coordinate system is the top-left corner of the element.")]
        public Location ElementLocation
        {
            get {
				elementLocation.FeatureOptions = ImageBasedLocation.AdvancedOptions.Clone();
				return elementLocation;
			}
            set { elementLocation = value; }
        }

        /// <summary>
        /// If false, a warning will be displayed in the report if the mouse click is not located at a pixel in the elements bounding area.
        /// </summary>
        [DisplayName("Disable bounds warnings")]
        [Description("Disables mouse click out of bounds warning in report.")]
        public Boolean DisableBoundsWarning
        {
            get { return disableBoundWarning; }
            set { disableBoundWarning = value; }
        }

        /// <summary>
        /// Returns true if element is required
        /// </summary>
        public override bool IsElementRequired
        {
            get { return false; }
        }

        /// <inheritdoc />
        [Browsable(false)]
        public override string DisplayName
        {
            get { return "Mouse"; }
        }
        #endregion

        #region Methods

        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);

            node.Name = "mouseitem";
            node.Set("action", Action);
            node.Set("button", Button);
            node.Set("movetime", MoveTime);
            node.Set("sx", ScreenLocation.X);
            node.Set("sy", ScreenLocation.Y);
            node.Set("loc", ElementLocation);
            node.Set(FieldTagWarnOutOfBounds, DisableBoundsWarning);


            return node;
        }


        public override string ToString()
        {
            return string.Format("(MOUSE {4}) Dur:{0} Button:{1} Location:{2} Path:{3}", Duration, Button, ElementLocation,
                                 Info != null ? Info.Path.ToString() : "n/a", Action);
        }

        public override RecordItem Clone()
        {
            return new MouseRecordItem(this);
        }

        /// <summary>
        /// Retrieve all possible target names for this recordable item.
        /// </summary>
        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(ElementLocationTarget);
            targets.Add(MoveTimeTarget);
        }

        public override string GetDefaultMessage()
        {
            return
                GetCommentPrefixLine() +
                "Mouse " + Button + " " + this.Action + (RepoItemMsgName == null ? "" : " item '" + RepoItemMsgName + "'") + " at " +
                (Info != null ? StringTools.MakeConstantOrVarExpr(this, ElementLocationTarget, "position from variable ${0}", ElementLocation.ToString()) : ScreenLocation.ToString())
                + ".";
        }
        #endregion

        #region Validation
        /// <summary>
        /// Validates the this instance.
        /// </summary>
        public override IValidationResult Validate()
        {
            CombinedValidationResult validationResult = new CombinedValidationResult(base.Validate());
            ValidateBoundValue<Location>(validationResult, ElementLocationTarget);
            ValidateBoundValue<Duration>(validationResult, MoveTimeTarget);
            return validationResult;
        }
        #endregion

        #region Change state

        internal override Libs.LongHash AppendChangeStateHash(Libs.LongHash hash)
        {
            return base.AppendChangeStateHash(hash)
                .Add(Action)
                .Add(Button)
                .Add(MoveTime)
                .Add(ScreenLocation)
                .Add(ElementLocation)
                .Add(DisableBoundsWarning);
        }
        #endregion


        #region Fields

        private MouseAction action;
        private MouseButtons button;
        private Point screenLocation;
        private Location elementLocation;
        private Duration moveTime;
        private Boolean disableBoundWarning;

        #endregion
        protected override Func<PropertyDescriptor, bool>[] GetPropertyFilterExpressions()
        {
            return ToArray(p => Action == MouseAction.Move && p.Name == "Button");
        }


    }
}
