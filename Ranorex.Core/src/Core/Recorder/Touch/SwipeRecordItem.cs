/*
 * Represents a recorded swipe gesture made of a direction, distance, swipe duration, step count
 * and start location, each of which may be bound to a variable. The item round-trips through XML,
 * fills list-view cells and combo-box editors for three of its values, validates bindings, builds
 * a readable message and emits one code line calling Swipe or SwipeWithoutBoundsCheck on the touch
 * adapter. The field keys serve both the XML attributes and the editor cells. The binding target
 * names tie together code generation, validation, messages and GetBindableTargetNames, so a rename
 * must be made in all of them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;
using Ranorex.Core.Controls;
using Ranorex.Core.Testing;
using Ranorex.Core.Validation;
using Ranorex.Core.Resolver;
using Ranorex.Common.Extensions;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder.Touch
{
	internal class SwipeRecordItem : ElementRecordItem, IRecordItem, IValidationResultProvider
	{
		public const string Tag = "swiperecorditem";

		/// <summary>
		/// Passed by CreateDefault as the base record's duration, separate from the swipe duration
		/// itself.
		/// </summary>
		public static readonly Duration DefaultDuration = new Duration(500);
		public static readonly Distance DefaultDistance = new Distance(0.5);

		/// <summary>
		/// Suggested values offered in the swipe duration combo box.
		/// </summary>
		private static readonly IEnumerable<Duration> SwipeDefaultDurations = new List<Duration> { new Duration(100), new Duration(500), new Duration(800), new Duration(1000) };

		public const int DefaultSteps = 0;
		public const int DefaultSwipeDuration = 500;

		/// <summary>
		/// These keys name both the XML attributes and the list-view fields; the XML constructor
		/// and CreateXmlNode must agree on them.
		/// </summary>
		private const string FieldDirection = "direction";
		private const string FieldSwipeDuration = "swipeduration";
		private const string FieldDistance = "distance";
		private const string FieldSteps = "steps";
		private const string FieldStartLocation = "startlocation";
		/// <summary>
		/// Attribute key under which the disable-bounds-warning flag is stored; a missing attribute
		/// reads as false.
		/// </summary>
		private const string tagWarnOutOfBounds = "warnoutofbounds";

		/// <summary>
		/// Binding target names used when generating code, validating and building the default
		/// message.
		/// </summary>
		private const string DirectionBindingTarget = "SwipeDirection";
		private const string SwipeDurationBindingTarget = "SwipeDuration";
		private const string DistanceBindingTarget = "Distance";
		private const string StepsBindingTarget = "Steps";
		private const string StartLocationBindingTarget = "StartLocation";

		/// <summary>
		/// Backs Steps so that the setter can reject negative counts.
		/// </summary>
		private int steps = DefaultSteps;
		private bool disableBoundsWarning;

		/// <summary>
		/// Initializes a new instance of the SwipeRecordItem class.
		/// </summary>
		public SwipeRecordItem(GestureDirection direction, Distance dinstance, Duration swipeDuration, 
		                       int steps, Duration duration, Location startLocation, ElementInfo info, 
		                       string comment, RecordTable owner, string screenShotName, System.Drawing.Rectangle selectionRectangle)
			: base(duration, info, comment, owner, screenShotName, selectionRectangle)
		{
			// The bounds-warning flag is not a parameter here, so it starts false.
			this.SwipeDirection = direction;
			this.SwipeDuration = swipeDuration;
			this.Distance = dinstance;
			// Goes through the Steps setter, so a negative count throws
			// ArgumentOutOfRangeException.
			this.Steps = steps;
			this.StartLocation = startLocation;
		}

		/// <summary>
		/// Initializes a new instance of the SwipeRecordItem class.
		/// </summary>
		public SwipeRecordItem(XmlNode node, RecordTable owner)
			: base(node, owner)
		{
			// Direction is stored as an angle in degrees and rebuilt with FromDegrees; a negative
			// steps value in the XML makes this constructor throw through the Steps setter.
			this.SwipeDirection = GestureDirection.FromDegrees(node.Get<double>(FieldDirection));
			this.SwipeDuration = node.Get<Duration>(FieldSwipeDuration);
			this.Distance = node.Get<Distance>(FieldDistance);
			this.Steps = node.Get<int>(FieldSteps);
			this.StartLocation = node.Get<Location>(FieldStartLocation);
			this.disableBoundsWarning = node.Get(tagWarnOutOfBounds, false);
		}

		/// <summary>
		/// Initializes a new instance of the SwipeRecordItem class.
		/// </summary>
		public SwipeRecordItem(SwipeRecordItem item)
			: base(item)
		{
			this.SwipeDirection = item.SwipeDirection;
			this.SwipeDuration = item.SwipeDuration;
			this.Distance = item.Distance;
			this.Steps = item.Steps;
			this.StartLocation = item.StartLocation;
			// The private flag is copied directly; Clone relies on this constructor.
			this.disableBoundsWarning = item.disableBoundsWarning;
		}

		/// <summary>
		/// The initializer is overwritten by every constructor, since all three assign Distance.
		/// </summary>
		[DisplayName("Distance")]
		public Distance Distance { get; set; } = DefaultDistance;

		[DisplayName("Swipe direction")]
		public GestureDirection SwipeDirection { get; set; }

		[DisplayName("Swipe duration")]
		public Duration SwipeDuration { get; set; }

		public int Steps
		{
			get { return steps; }
			set
			{
				// Zero is allowed and is the default step count.
				if (value < 0) {
					throw new ArgumentOutOfRangeException("value", "must not be negative");
				}
				steps = value;
			}
		}

		[DisplayName("Start location")]
		public Location StartLocation { get; set; }

		[DisplayName("Disable bounds warnings")]
		[Description("Disables swipe out of bounds warning in report.")]
		public bool DisableBoundsWarning
		{
			get { return disableBoundsWarning; }
			set	{ disableBoundsWarning = value;	}
		}

		/// <summary>
		/// Gets this display name of this record item.
		/// </summary>
		public override string DisplayName
		{
			get { return "Swipe gesture"; }
		}

		/// <summary>
		/// Builds an upward swipe from the centre with no element info, covering the default
		/// distance over 500 ms with zero steps.
		/// </summary>
		public static SwipeRecordItem CreateDefault(RecordTable owner)
		{
			return new SwipeRecordItem(GestureDirection.Up, DefaultDistance, Duration.FromMilliseconds(DefaultSwipeDuration), DefaultSteps, DefaultDuration, Location.Center, null, string.Empty, owner, string.Empty, System.Drawing.Rectangle.Empty);
		}

		/// <summary>
		/// Produces a "Touch gestures" report line plus one call line made of the adapter
		/// expression, the method name and five arguments, each built by MakeExpression from its
		/// binding target and current value.
		/// </summary>
		public GeneratedLinesResult BuildRecordItemLines(
			List<string[]> itemLines, CodeGenLanguage language, ICodeGenerationUtils utils)
		{
			var itemInfo = utils.MakeItemInfoExpr(this);

			var topLevelLines = utils.AddReportLineExplicit(
				this, StringTools.MakeStringLiteral("Touch gestures", language), itemInfo);

			var lines = new List<string[]>();
			var touchManager = utils.MakeAdapterExpr(this);
			var startLocation = utils.MakeExpression(this, StartLocationBindingTarget, StartLocation, language, true);
			var direction = utils.MakeExpression(this, DirectionBindingTarget, SwipeDirection, language);

			var distance = utils.MakeExpression(this, DistanceBindingTarget, Distance, language);
			var durationMs = utils.MakeExpression(this, SwipeDurationBindingTarget, SwipeDuration, language);
			var steps = utils.MakeExpression(this, StepsBindingTarget, Steps, language);
			var arguments = utils.MakeArgumentsExpr(startLocation, direction, distance, durationMs, steps);

			// The WithoutBoundsCheck variant is chosen only when warnings are disabled and both
			// the start location and adapter expressions are non-blank; otherwise plain Swipe is
			// emitted even with the flag set.
			var boundsCheck = DisableBoundsWarning && !startLocation.IsNullOrWhiteSpace() && !touchManager.IsNullOrWhiteSpace() 
				? "WithoutBoundsCheck" : string.Empty;
			
			lines.Add(new[] { touchManager, ValueConverter.ToFriendlyString("Swipe" + boundsCheck), arguments });  

			return GeneratedLinesResult.AutoAppendCodeLines(topLevelLines, lines);
		}

		/// <summary>
		/// Offers combo-box editors only for direction, swipe duration and distance, each prefilled
		/// with the current friendly value and a list of common choices; any other field gets null,
		/// and isDefaultControl is always false.
		/// </summary>
		public Control CreateEditorControl(
			string fieldName, ListViewItem.ListViewSubItem subItem, IEditorControlFactory controlFactory, out bool isDefaultControl,
			ExtendedCreateControlArgs extendedArgs)
		{
			isDefaultControl = false;
			if (fieldName == FieldDirection) {
				return controlFactory.CreateEditComboBox(ValueConverter.ToFriendlyString(SwipeDirection), GetBoundVariableName(DirectionBindingTarget), subItem.Bounds,
				                                         GestureDirection.CommonDirections, true);
			} else if (fieldName == FieldSwipeDuration) {
				return controlFactory.CreateEditComboBox(ValueConverter.ToFriendlyString(SwipeDuration), GetBoundVariableName(SwipeDurationBindingTarget), subItem.Bounds,
				                                         SwipeDefaultDurations, true);
			} else if (fieldName == FieldDistance) {
				return controlFactory.CreateEditComboBox(ValueConverter.ToFriendlyString(Distance), GetBoundVariableName(DistanceBindingTarget), subItem.Bounds,
				                                         Core.Distance.DefaultDistances, true);
			}
			return null;
		}

		/// <summary>
		/// Fills three free cells in the order direction, distance, duration, matching the headers
		/// from GetColumnHeaders.
		/// </summary>
		public RecordItemCells FillRecordItem(ListViewItem owner, System.Drawing.Color variableColor)
		{
			return
				new RecordItemCells {
					FreeCell0 = RecordItemHelpers.CreateSubItem(
						owner, FieldDirection, ValueConverter.ToFriendlyString(SwipeDirection),
						DirectionBindingTarget, this, variableColor),
					FreeCell1 = RecordItemHelpers.CreateSubItem(
						owner, FieldDistance, ValueConverter.ToFriendlyString(Distance),
						DistanceBindingTarget, this, variableColor),
					FreeCell2 = RecordItemHelpers.CreateSubItem(
						owner, FieldSwipeDuration, ValueConverter.ToFriendlyString(SwipeDuration),
						SwipeDurationBindingTarget, this, variableColor)
				};
		}

		/// <summary>
		/// Applies edited text or a chosen variable to one of the three editable fields and returns
		/// true; for any other field it returns false and leaves the item untouched.
		/// </summary>
		public bool UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable)
		{
			switch (fieldName)
			{
			case FieldDirection:
				RecordItemHelpers.UpdateRecordItemProperty<SwipeRecordItem, GestureDirection>(this, editorText, DirectionBindingTarget, selectedVariable,
				                                           (o, v) => o.SwipeDirection = v);
				break;
			case FieldSwipeDuration:
				RecordItemHelpers.UpdateRecordItemProperty<SwipeRecordItem, Duration>(this, editorText, SwipeDurationBindingTarget, selectedVariable,
				                                           (o, v) => o.SwipeDuration = v);
				break;
			case FieldDistance:
				RecordItemHelpers.UpdateRecordItemProperty<SwipeRecordItem, Distance>(this, editorText, DistanceBindingTarget, selectedVariable,
				                                           (o, v) => o.Distance = v);
				break;
			default:
				return false;
			}

			return true;
		}

		public ColumnHeaders GetColumnHeaders()
		{
			// Header order must match the cell order in FillRecordItem; the distance header reuses
			// the binding target's text.
			return new ColumnHeaders("Swipe direction", DistanceBindingTarget, "Swipe duration");
		}

		#region Validation

		/// <summary>
		/// Adds a bound-value check for each of the five binding targets to the base result, with
		/// each check's type argument matching the property's type.
		/// </summary>
		public override IValidationResult Validate()
		{
			var rv = new CombinedValidationResult(base.Validate());
			ValidateBoundValue<GestureDirection>(rv, DirectionBindingTarget);
			ValidateBoundValue<Duration>(rv, SwipeDurationBindingTarget);
			ValidateBoundValue<Distance>(rv, DistanceBindingTarget);
			ValidateBoundValue<int>(rv, StepsBindingTarget);
			ValidateBoundValue<Location>(rv, StartLocationBindingTarget);
			return rv;
		}

		#endregion

		public override string GetDefaultMessage()
		{
			// Each value appears either as "from variable $name" when bound or as its quoted
			// friendly text; a null RepoItemMsgName reads as "(no item)".
			return GetCommentPrefixLine()
				+ "Swipe gesture with direction "
				+ StringTools.MakeConstantOrVarExpr(this, DirectionBindingTarget, "from variable ${0}", 
				                                    "'" + ValueConverter.ToFriendlyString(SwipeDirection) + "'")
				+ " starting from "
				+ StringTools.MakeConstantOrVarExpr(this, StartLocationBindingTarget, "from variable ${0}",
				                                    "'" + ValueConverter.ToFriendlyString(StartLocation) + "'")
				+ " with distance "
				+ StringTools.MakeConstantOrVarExpr(this, DistanceBindingTarget, "from variable ${0}", 
				                                    "'" + ValueConverter.ToFriendlyString(Distance) + "'")
				+ " with swipe duration"
				+ StringTools.MakeConstantOrVarExpr(this, SwipeDurationBindingTarget, "from variable ${0}", 
				                                    "'" + ValueConverter.ToFriendlyString(SwipeDuration) + "'")
				+ " and step count "
				+ StringTools.MakeConstantOrVarExpr(this, StepsBindingTarget, "from variable ${0}", 
				                                    "'" + ValueConverter.ToFriendlyString(Steps) + "'")
				+ " on item '" + (RepoItemMsgName ?? "(no item)") + "'.";
		}

		/// <summary>
		/// Lists all five binding targets, matching the names used by Validate and by the code and
		/// message builders.
		/// </summary>
		public override void GetBindableTargetNames(IList<string> targets)
		{
			targets.Add(DirectionBindingTarget);
			targets.Add(SwipeDurationBindingTarget);
			targets.Add(DistanceBindingTarget);
			targets.Add(StepsBindingTarget);
			targets.Add(StartLocationBindingTarget);
		}

		public override RecordItem Clone()
		{
			return new SwipeRecordItem(this);
		}

		public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
		{
			// Reuses the base node, renames it to the swipe tag, then writes the six swipe values
			// under the same keys the XML constructor reads.
			XmlNode node = base.CreateXmlNode(parent, withBlobs);
			node.Name = Tag;
			
			node.Set(FieldDirection, SwipeDirection.Angle);
			node.Set(FieldSwipeDuration, SwipeDuration);
			node.Set(FieldDistance, Distance);
			node.Set(FieldSteps, Steps);
			node.Set(FieldStartLocation, StartLocation);
			node.Set(tagWarnOutOfBounds, disableBoundsWarning);
			
			return node;
		}

		internal override LongHash AppendChangeStateHash(LongHash hash)
		{
			// Feeds the same six swipe values that CreateXmlNode writes into the change-state
			// hash, after the base values.
			return base.AppendChangeStateHash(hash)
				.Add(SwipeDirection.Angle)
				.Add(SwipeDuration)
				.Add(Distance)
				.Add(Steps)
				.Add(StartLocation)
				.Add(disableBoundsWarning);
		}
	}
}
