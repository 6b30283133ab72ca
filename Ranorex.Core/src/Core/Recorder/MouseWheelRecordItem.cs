using System.Collections.Generic;
using System.ComponentModel;
using System.Collections;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
#if !IPY_COMPAT
using Ranorex.Core.Controls;
using Ranorex.Core.Validation;
#endif
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// Represents mouse wheel activity in the execution record.
    /// </summary>
    public class MouseWheelRecordItem : DelayRecordItem
    {
        
        #region Binding

        /// <summary>
        /// The delta target describes the bindings of the delta property.
        /// </summary>
        public const string DeltaTarget = "Delta";

        #endregion
        #region Constructors

        /// <summary>
        /// Instantiates a new MouseWheelRecordItem object.
        /// </summary>
        /// <param name="duration">Duration of the original recording, defining the playback speed.</param>
        /// <param name="delta">The scroll deltas.</param>
        /// <param name="orientation">The scroll orientation.</param>
        /// <param name="comment">Comment added to the record.</param>
        /// <param name="owner">The owner record table.</param>
        public MouseWheelRecordItem(Duration duration, int delta, Orientation orientation, string comment, RecordTable owner)
            : base(duration, comment, owner)
        {
            Initialize(delta, orientation);
        }

        internal MouseWheelRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            Initialize(node.Get<int>("delta"), node.Get<Orientation>("orientation"));        }

        protected MouseWheelRecordItem(MouseWheelRecordItem mouseWheelRecordItem)
            : base(mouseWheelRecordItem)
        {
            Initialize(mouseWheelRecordItem.Delta, mouseWheelRecordItem.Orientation);
        }

        private void Initialize(int delta, Orientation orientation)
        {
            Delta = delta;
            Orientation = orientation;
        }
        #endregion

        #region Properties

        /// <summary>
        /// The scroll delta.
        /// </summary>
        public int Delta { get; set; }

        /// <summary>
        /// The scroll orientation.
        /// </summary>
        public Orientation Orientation { get; set; }

        /// <inheritdoc />
        [Browsable(false)]
        public override string DisplayName
        {
            get { return "Mouse wheel"; }
        }
        #endregion

        #region Methods

        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);

            node.Name = "mousewheelitem";
            node.Set("delta", Delta);
            node.Set("orientation", Orientation);
            
            return node;
        }

        public override RecordItem Clone()
        {
            return new MouseWheelRecordItem(this);
        }

        /// <summary>
        /// Retrieve all possible target names for this recordable item.
        /// </summary>
        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(DeltaTarget);
        }

        public override string GetDefaultMessage()
        {
            return GetCommentPrefixLine() +
                "Mouse scroll " + Orientation + " by " + StringTools.MakeConstantOrVarExpr(this, DeltaTarget, "number of units from variable ${0}", Delta + " units") + ".";
        }
        #endregion

        #region Validation
        /// <summary>
        /// Validates the this instance.
        /// </summary>
        public override IValidationResult Validate()
        {
            ValidationResult validationResult = new ValidationResult();
            ValidateBoundValue<int>(validationResult, DeltaTarget);
            return validationResult;
        }
        #endregion

        #region Change state

        internal override Libs.LongHash AppendChangeStateHash(Libs.LongHash hash)
        {
            return base.AppendChangeStateHash(hash)
                .Add(Delta)
                .Add(Orientation);
        }
        #endregion

    
    }
}
