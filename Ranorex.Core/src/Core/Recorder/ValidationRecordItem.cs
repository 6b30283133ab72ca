/*
 * Represents a recorded step that checks an element, holding the kind of check, an attribute name
 * and reference value, an assertion message, report settings and a grace period. Every constructor
 * funnels into Initialize. The XML constructor reads the same element and attribute names that
 * CreateXmlNode writes, and falls back to the global validate options for anything missing;
 * CreateXmlNode writes a setting only when it differs from those options, so the two methods must
 * change together. Validate, GetDefaultMessage, the change-state hash and the property filter
 * predicates all branch on Action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Text.RegularExpressions;

using Ranorex.Core.Reporting;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
	/// <summary>
	/// Records a validation of an element.
	/// </summary>
	public sealed class ValidationRecordItem : RecordItemWithPropertyFilter
	{
		/// <summary>
		/// Backing field written directly by Initialize, so the clipping adjustment in the Action
		/// setter does not run during construction or cloning.
		/// </summary>
		private ValidationAction action;

		/// <summary>
		/// Creates a new ValidationRecordItem.
		/// </summary>
		public ValidationRecordItem(Duration time, ElementInfo info,
			ValidationAction action, string matchName, string matchValue, RecordTable owner)
			: this(time, info, action, matchName, matchValue, string.Empty, string.Empty, owner,
					Ranorex.Validate.Options.Default.ReportLevelOnSuccess, Ranorex.Validate.Options.Default.ReportLevelOnFailure,
					Ranorex.Validate.Options.Default.ReportScreenshot, Ranorex.Validate.Options.Default.ReportSimilarity,
					Ranorex.Validate.Options.Default.ReportDifferenceImages, Ranorex.Validate.Options.Default.ReportExpectedAndActualImages,
					Ranorex.Validate.Options.Default.GracePeriod)
		{
		}
		/// <summary>
		/// Creates a new ValidationRecordItem.
		/// </summary>
		public ValidationRecordItem(Duration time, ElementInfo info,
			ValidationAction action, string matchName, string matchValue,
			string message, string comment, RecordTable owner,
			ReportLevel reportLevelOnSuccess, ReportLevel reportLevelOnFailure, Validate.ResultOption reportScreenshot, Duration gracePeriod)
			: this(time, info, action, matchName, matchValue, message, comment, owner,
					reportLevelOnSuccess, reportLevelOnFailure, reportScreenshot,
					Ranorex.Validate.Options.Default.ReportSimilarity, Ranorex.Validate.Options.Default.ReportDifferenceImages,
					Ranorex.Validate.Options.Default.ReportExpectedAndActualImages, gracePeriod)
		{
		}

		/// <summary>
		/// Every constructor overwrites these initial values through Initialize; matchValue can end
		/// up null, for example when loaded XML has no matchvalue element, and CreateXmlNode and
		/// ToString handle that case separately.
		/// </summary>
		private string matchName = string.Empty;
		private string matchValue = string.Empty;

		/// <summary>
		/// Creates a new ValidationRecordItem.
		/// </summary>
		public ValidationRecordItem(Duration time, ElementInfo info,
			ValidationAction action, string matchName, string matchValue,
			string message, string comment, RecordTable owner,
			ReportLevel reportLevelOnSuccess, ReportLevel reportLevelOnFailure, Validate.ResultOption reportScreenshot,
			Validate.ResultOption reportSimilarity, Validate.ResultOption reportDifferenceImages, Validate.ResultOption reportExpectedAndActualImages, Duration gracePeriod)
			: base(time, info, comment, owner)
		{
			// Initialize assigns the fields directly rather than going through the MatchValue
			// setter, so a regex pattern passed here is not syntax-checked.
			Initialize(action, matchName, matchValue, message, reportLevelOnSuccess, reportLevelOnFailure, reportScreenshot, reportSimilarity, reportDifferenceImages, reportExpectedAndActualImages, gracePeriod);
		}

		/// <summary>
		/// A missing matchvalue element yields null, while a missing message yields an empty
		/// string. Attribute names mix casing ("reportsimilarity" against "reportDifferenceImages")
		/// and ReportScreenshot is stored as "createscreenshot"; they must match CreateXmlNode
		/// exactly, or saved settings load back as defaults.
		/// </summary>
		internal ValidationRecordItem(XmlNode node, RecordTable owner)
			: base(node, owner)
		{
			Initialize(node.Get<ValidationAction>("action"),
				node.Child("matchname").InnerText,
				node.Child("matchvalue", out XmlNode matchValueNode) ? matchValueNode.InnerText : null,
				node.Child("message", out XmlNode messageNode) ? messageNode.InnerText : string.Empty,
				node.Get<ReportLevel>("reportlevelonsuccess", Ranorex.Validate.Options.Default.ReportLevelOnSuccess),
				node.Get<ReportLevel>("reportlevelonfailure", Ranorex.Validate.Options.Default.ReportLevelOnFailure),
				node.Get<Validate.ResultOption>("createscreenshot", Ranorex.Validate.Options.Default.ReportScreenshot),
				node.Get<Validate.ResultOption>("reportsimilarity", Ranorex.Validate.Options.Default.ReportSimilarity),
				node.Get<Validate.ResultOption>("reportDifferenceImages", Ranorex.Validate.Options.Default.ReportDifferenceImages),
				node.Get<Validate.ResultOption>("reportExpectedAndActualImages", Ranorex.Validate.Options.Default.ReportExpectedAndActualImages),
				node.Get("gracePeriod", Ranorex.Validate.Options.Default.GracePeriod));
		}

		/// <summary>
		/// Used by Clone; the base constructor copies the inherited state, then the same Initialize
		/// path copies this class's settings, again without the setter side effects.
		/// </summary>
		private ValidationRecordItem(ValidationRecordItem validationRecordItem)
			: base(validationRecordItem)
		{
			Initialize(validationRecordItem.action, validationRecordItem.matchName, validationRecordItem.matchValue,
				validationRecordItem.Message, validationRecordItem.ReportLevelOnSuccess, validationRecordItem.ReportLevelOnFailure,
				validationRecordItem.ReportScreenshot, validationRecordItem.ReportSimilarity, validationRecordItem.ReportDifferenceImages, validationRecordItem.ReportExpectedAndActualImages, validationRecordItem.GracePeriod);
		}

		/// <summary>
		/// Gets/sets the validation action to perform.
		/// </summary>
		public ValidationAction Action
		{
			get { return action; }
			set
			{
				// Compares the old action with the new value before assigning it. Example: with a
				// selection rectangle of (10,10,50,20) and an identical clipping, switching from
				// CompareImage to ContainsImage clears the clipping to Rectangle.Empty. Any other
				// transition leaves the clipping untouched, except for the reverse switch below.
				if (action == ValidationAction.CompareImage && value == ValidationAction.ContainsImage && ImageBasedLocation.ImageSelectionRectangle == ImageBasedLocation.AdvancedOptions.Clipping)
					ImageBasedLocation.AdvancedOptions.Clipping = Rectangle.Empty;
				else if (action == ValidationAction.ContainsImage && value == ValidationAction.CompareImage)
				{
					// When switching from ContainsImage to CompareImage, a non-empty clipping is
					// kept; only an empty one is filled with the selection rectangle.
					if (ImageBasedLocation.AdvancedOptions.Clipping.IsEmpty)
						ImageBasedLocation.AdvancedOptions.Clipping = ImageBasedLocation.ImageSelectionRectangle;
				}

				action = value;
			}
		}

		/// <summary>
		/// Gets/sets the attribute name to compare.
		/// </summary>
		[DisplayName("Match name")]
		public string MatchName
		{
			get { return matchName; }
			set
			{
				matchName = value;
			}
		}
		/// <summary>
		/// Gets/sets the reference value of the comparison.
		/// </summary>
		[DisplayName("Match value")]
		public string MatchValue
		{
			get { return matchValue; }
			set
			{
				// The check runs before the assignment, so an invalid pattern throws and the old
				// value stays. It uses the current action, so a value set before switching to
				// AttributeRegex is never checked.
				CheckMatchValue(value);
				matchValue = value;
			}
		}
		/// <summary>
		/// A string used in place of <c>null</c> for <see cref="MatchValue"/>.
		/// </summary>
		[Browsable(false)]
		public static readonly string NullValueString = Ranorex.Validate.NullString;
		/// <summary>
		/// Gets/sets the report level on success of this validation.
		/// </summary>
		[DisplayName("Report level on success")]
		public ReportLevel ReportLevelOnSuccess { get; set; }
		/// <summary>
		/// Gets/sets the report level on failure of this validation.
		/// </summary>
		[DisplayName("Report level on failure")]
		public ReportLevel ReportLevelOnFailure { get; set; }
		/// <summary>
		/// Gets/sets whether to create screenshots on failures during image validations for this validation.
		/// </summary>
		[DisplayName("Report screenshot")]
		public Validate.ResultOption ReportScreenshot { get; set; }
		/// <summary>
		/// Gets/sets whether to add the similarity value to the report on image validations for this validation.
		/// </summary>
		[DisplayName("Report similarity")]
		public Validate.ResultOption ReportSimilarity { get; set; }
		/// <summary>
		/// Only the image actions use this; the second filter predicate matches it for every other
		/// action.
		/// </summary>
		[DisplayName("Report difference images")]
		public Validate.ResultOption ReportDifferenceImages { get; set; }
		/// <summary>
		/// Only the image actions use this; the second filter predicate matches it for every other
		/// action.
		/// </summary>
		[DisplayName("Report expected and actual images")]
		public Validate.ResultOption ReportExpectedAndActualImages { get; set; }
		/// <summary>
		/// Gets/sets the maximum time interval window in which the validation shall succeed.
		/// </summary>
		[DisplayName("Grace period")]
		public Duration GracePeriod { get; set; }
		/// <summary>
		/// Gets/sets the assertion message.
		/// </summary>
		public string Message { get; set; }

		/// <summary>
		/// Fixed label, whatever the action.
		/// </summary>
		[Browsable(false)]
		public override string DisplayName
		{
			get { return "Validate"; }
		}

		/// <summary>
		/// Omitting a setting that equals the current default means a later load takes whatever the
		/// default is then, not the value in effect when the item was saved. A null match value is
		/// shown by leaving out the matchvalue element, and an empty message is also left out.
		/// </summary>
		public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
		{
			var result = base.CreateXmlNode(parent, withBlobs);
			result.Name = "validationitem";
			result.Set("action", Action);
			result.AddElementChildWithText("matchname", matchName);
			if (matchValue != null)
				result.AddElementChildWithText("matchvalue", matchValue);
			if (!string.IsNullOrEmpty(Message))
				result.AddElementChildWithText("message", Message);
			if (ReportLevelOnSuccess != Ranorex.Validate.Options.Default.ReportLevelOnSuccess)
				result.Set("reportlevelonsuccess", ReportLevelOnSuccess);
			if (ReportLevelOnFailure != Ranorex.Validate.Options.Default.ReportLevelOnFailure)
				result.Set("reportlevelonfailure", ReportLevelOnFailure);
			if (ReportScreenshot != Ranorex.Validate.Options.Default.ReportScreenshot)
				result.Set("createscreenshot", ReportScreenshot);
			if (ReportSimilarity != Ranorex.Validate.Options.Default.ReportSimilarity)
				result.Set("reportsimilarity", ReportSimilarity);
			if (ReportDifferenceImages != Ranorex.Validate.Options.Default.ReportDifferenceImages)
				result.Set("reportDifferenceImages", ReportDifferenceImages);
			if (ReportExpectedAndActualImages != Ranorex.Validate.Options.Default.ReportExpectedAndActualImages)
				result.Set("reportExpectedAndActualImages", ReportExpectedAndActualImages);
			if (GracePeriod != Ranorex.Validate.Options.Default.GracePeriod)
				result.Set("gracePeriod", GracePeriod);

			// If any link in the chain is null, the lifted comparison with 0 is false, so nothing
			// is written. Only the first ignore rectangle is stored.
			if (ImageBasedLocation?.AdvancedOptions?.IgnoreRectangles?.Count > 0)
			{
				result.Set("ignoreRectangles", ImageBasedLocation.AdvancedOptions.IgnoreRectangles[0]);
			}

			if (ImageBasedLocation?.AdvancedOptions?.Similarity != null)
			{
				result.Set("similarity", ImageBasedLocation.AdvancedOptions.Similarity);
			}

			return result;
		}

		public override string ToString()
		{
			// A null match value appears as NullValueString, so it reads differently from an empty
			// value, which shows as ''.
			return string.Format("(VALIDATION) Dur:{0} Action:{1} MatchName:{2} MatchValue: '{3}' GracePeriod: '{4}'", Duration,
				action, matchName, matchValue ?? NullValueString, GracePeriod);
		}

		public override RecordItem Clone()
		{
			return new ValidationRecordItem(this);
		}

		/// <summary>
		/// The names added here match the property names, and Validate and GetDefaultMessage pass
		/// them to IsBound, GetBoundVariableDefaultValue and MakeConstantOrVarExpr.
		/// </summary>
		public override void GetBindableTargetNames(IList<string> targets)
		{
			targets.Add(MatchNameTarget);
			targets.Add(MatchValueTarget);
		}
		/// <summary>
		/// Name of the <see cref="MatchName"/> property, i.e. its name to use as a target when
		/// binding variables via <see cref="RecordItem.CreateVariableBinding"/>.
		/// </summary>
		public const String MatchNameTarget = "MatchName";
		/// <summary>
		/// Name of the <see cref="MatchValue"/> property, i.e. its name to use as a target when
		/// binding variables via <see cref="RecordItem.CreateVariableBinding"/>.
		/// </summary>
		public const String MatchValueTarget = "MatchValue";

		/// <summary>
		/// Builds the log line as comment prefix, "Validating", the action name, an optional
		/// condition and an optional item name.
		/// </summary>
		public override string GetDefaultMessage()
		{
			String conditionText = "";
			// The five attribute actions map to operators: AttributeEqual "=", AttributeNotEqual
			// "!=", AttributeRegex "~", AttributeContains ">", AttributeNotContains "!>".
			if (Action == ValidationAction.AttributeEqual ||
					Action == ValidationAction.AttributeNotEqual ||
					Action == ValidationAction.AttributeRegex ||
					Action == ValidationAction.AttributeContains ||
					Action == ValidationAction.AttributeNotContains)
			{
				String actionMsg;

				if (Action == ValidationAction.AttributeEqual)
					actionMsg = "=";
				else if (Action == ValidationAction.AttributeNotEqual)
					actionMsg = "!=";
				else if (Action == ValidationAction.AttributeRegex)
					actionMsg = "~";
				else if (Action == ValidationAction.AttributeContains)
					actionMsg = ">";
				else if (Action == ValidationAction.AttributeNotContains)
					actionMsg = "!>";
				else
					throw new System.NotSupportedException("Action " + Action.ToString() + " not supported.");

				// Each operand goes through StringTools.MakeConstantOrVarExpr with its binding
				// target and the format "${0}". The match value is wrapped in single quotes first,
				// and a null value is shown as NullValueString.
				conditionText = " (" + StringTools.MakeConstantOrVarExpr(this, MatchNameTarget, "${0}", MatchName)
							+ actionMsg + StringTools.MakeConstantOrVarExpr(this, MatchValueTarget, "${0}", "'" + (MatchValue == null ? NullValueString : MatchValue) + "'") + ")";
			}
			else
			if (Action == ValidationAction.CompareImage || Action == ValidationAction.ContainsImage)
			{
				// Image actions describe the screenshot name and the selection rectangle. Every
				// other action not handled above, such as NotExists, leaves conditionText empty,
				// for example "Validating NotExists." when no item name is set.
				conditionText = " (Screenshot: '" + ImageBasedLocation.ScreenshotName + "' with region " + ImageBasedLocation.ImageSelectionRectangle.ToString() + ")";
			}

			// When RepoItemMsgName is null the sentence ends straight after the condition;
			// otherwise the item name is appended in quotes.
			return GetCommentPrefixLine() + "Validating " + Action.ToString() + conditionText +
				(RepoItemMsgName == null ? "." : " on item '" + RepoItemMsgName + "'.");
		}

		/// <summary>
		/// Validates the record item.
		/// </summary>
		/// <returns>Validation result.</returns>
		public override IValidationResult Validate()
		{
			string message = null;
			string recommendation = null;
			// Starts from the base results, and each problem found here is appended to the same
			// combined result.
			var result = new CombinedValidationResult(base.Validate());
			if (Action == ValidationAction.CompareImage || Action == ValidationAction.ContainsImage)
			{
				// This check runs even when the item is disabled, and the early return skips every
				// later check.
				if (string.IsNullOrEmpty(ImageBasedLocation.ScreenshotName))
				{
					message = "No screenshot has been selected";
					recommendation = "Select a screenshot";
					AppendValidationMessage(result, MessageLevel.Error, message, recommendation);
					return result;
				}
			}

			// Attribute-name checks apply only to enabled items.
			if (this.Enabled)
			{
				if (Action == ValidationAction.AttributeContains ||
					Action == ValidationAction.AttributeEqual ||
					Action == ValidationAction.AttributeNotEqual ||
					Action == ValidationAction.AttributeNotContains ||
					Action == ValidationAction.AttributeRegex)
				{
					string matchName = null;
					MessageLevel messageLevel;
					// A bound name is judged by the bound variable's default value and raises only
					// a warning; an unbound empty name is an error.
					if (IsBound(MatchNameTarget))
					{
						messageLevel = MessageLevel.Warning;
						message = "The default value of the variable bound to 'Match name' is empty";
						matchName = GetBoundVariableDefaultValue(MatchNameTarget);
					}
					else
					{
						messageLevel = MessageLevel.Error;
						message = "Match name must not be empty";
						matchName = MatchName;
					}
					// The first test guards against null before Trim is called; a name of only
					// spaces, such as "  ", counts as empty.
					if (string.IsNullOrEmpty(matchName) || string.IsNullOrEmpty(matchName.Trim()))
					{
						recommendation = "Set the attribute name to be validated";
						AppendValidationMessage(result, messageLevel, message, recommendation);
					}
				}
			}

			return result;
		}

		internal override LongHash AppendChangeStateHash(LongHash hash)
		{
			// Covers the same settings that CreateXmlNode persists, so changing any of them
			// changes the hash.
			var result = base.AppendChangeStateHash(hash)
				.Add(Action)
				.Add(MatchName)
				.Add(MatchValue)
				.Add(Message)
				.Add(ReportLevelOnSuccess)
				.Add(ReportLevelOnFailure)
				.Add(ReportScreenshot)
				.Add(ReportSimilarity)
				.Add(ReportDifferenceImages)
				.Add(ReportExpectedAndActualImages)
				.Add(GracePeriod);

			// Mirrors CreateXmlNode: only the first ignore rectangle and a non-null similarity
			// take part.
			if (ImageBasedLocation?.AdvancedOptions?.IgnoreRectangles?.Count > 0)
			{
				result.Add(ImageBasedLocation.AdvancedOptions.IgnoreRectangles[0]);
			}

			if (ImageBasedLocation?.AdvancedOptions?.Similarity != null)
			{
				result.Add(ImageBasedLocation.AdvancedOptions.Similarity);
			}

			return result;
		}

		/// <inheritdoc/>
		protected override Func<PropertyDescriptor, bool>[] GetPropertyFilterExpressions()
		{
			// The action is copied when the predicates are built, so they keep using this value
			// even if Action changes later.
			var validationAction = Action;

			// The first predicate picks out MatchName, MatchValue and GracePeriod for the listed
			// actions; actions not listed are not matched. The second picks out ImageBasedLocation
			// and the three image report options whenever the action is not one of the image
			// actions.
			return ToArray(
				p => (validationAction == ValidationAction.AttributeContains ||
						validationAction == ValidationAction.AttributeEqual ||
						validationAction == ValidationAction.AttributeNotEqual ||
						validationAction == ValidationAction.AttributeNotContains ||
						validationAction == ValidationAction.AttributeRegex ||
						validationAction == ValidationAction.NotExists
						 || validationAction == ValidationAction.CompareImage
						 || validationAction == ValidationAction.ContainsImage) && (p.Name == ValidationRecordItem.MatchNameTarget || p.Name == ValidationRecordItem.MatchValueTarget || p.Name == "GracePeriod"),
				p => (validationAction != ValidationAction.CompareImage && validationAction != ValidationAction.ContainsImage) && (
						(p.Name == "ImageBasedLocation") ||
						 ((p.Name == "ReportSimilarity") ||
						  (p.Name == "ReportExpectedAndActualImages") ||
						  (p.Name == "ReportDifferenceImages"))));
		}

		private void CheckMatchValue(string value)
		{
			// A Regex is built only to test the pattern's syntax and is then discarded; a bad
			// pattern throws ArgumentException from the constructor. A null value is skipped.
			if (action == ValidationAction.AttributeRegex && value != null)
				new Regex(value);
		}

		/// <summary>
		/// Shared by every constructor; it assigns values without the Action setter's clipping
		/// logic and without the MatchValue regex check.
		/// </summary>
		private void Initialize(ValidationAction action, string matchName, string matchValue,
			string message, ReportLevel reportLevelOnSuccess, ReportLevel reportLevelOnFailure, Validate.ResultOption reportScreenshot,
			Validate.ResultOption reportSimilarity, Validate.ResultOption reportDifferenceImages, Validate.ResultOption reportExpectedAndActualImages, Duration gracePeriod)
		{
			this.action = action;
			this.matchName = matchName;
			this.matchValue = matchValue;
			this.Message = message;
			this.ReportLevelOnSuccess = reportLevelOnSuccess;
			this.ReportLevelOnFailure = reportLevelOnFailure;
			this.ReportScreenshot = reportScreenshot;
			ReportSimilarity = reportSimilarity;
			this.ReportDifferenceImages = reportDifferenceImages;
			this.ReportExpectedAndActualImages = reportExpectedAndActualImages;
			GracePeriod = gracePeriod;
		}
	}
}
