/*
 * Turns recorded user actions into generated code lines. Each line is a three-element string array
 * (target, method, argument text) appended to a list the caller passes in. BuildItemLines is the
 * entry point: it makes sure image features exist, then sends the item to a builder chosen by the
 * item's runtime type, or lets other IRecordItem types build their own lines. Most builders add an
 * optional report log line through AddReportLine, then the action line or lines, and then, if
 * asked, a delay line from AddDelayLine. All state is read through the shared CodeGenParams: the
 * target language, image helper, record table, configuration and expression generator.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Reflection;
using Ranorex.Common.Extensions;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Core.Resolver;
using Ranorex.Core.Reporting;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Recorder
{
	internal sealed class LineGenerator
	{
		/// <summary>
		/// Set once in the constructor. The four properties below are shortcuts into it and re-read
		/// it on every access, so they always reflect the params object's current values.
		/// </summary>
		private RecordTableBaseCodeGenerator.CodeGenParams Params { get; }
		private CodeGenLanguage language => Params.Language;
		private ImageHelper imageHelper => Params.ImageHelper;
		private RecordTable recordTable => Params.RecordTable;
		private Configuration configuration => Params.Configuration;

		public LineGenerator(RecordTableBaseCodeGenerator.CodeGenParams p)
		{
			Params = p;
		}

		/// <summary>
		/// The type tests run in order and the first match wins, so an item matching several tests
		/// goes to the earliest builder. The logging, explicit delay and separator builders never
		/// receive addDelay and never add a delay line.
		/// </summary>
		public void BuildItemLines(RecordItem item, List<string[]> itemLines, bool addDelay)
		{
			// Runs before dispatch so that image validation can look up feature names in
			// recordItemToFeatureName, and mouse locations can refer to them.
			imageHelper.EnsureImageFeaturesCreated(Params.EffectiveRecordItems);
			if (item is MouseRecordItem)
				BuildMouseItemLines((MouseRecordItem)item, itemLines, addDelay);
			else if (item is MouseWheelRecordItem)
				BuildMouseWheelItemLines((MouseWheelRecordItem)item, itemLines, addDelay);
			else if (item is ValidationRecordItem)
				BuildValidationItemLines((ValidationRecordItem)item, itemLines, addDelay);
			else if (item is KeyboardRecordItem)
				BuildKeyItemLines((KeyboardRecordItem)item, itemLines, addDelay);
			else if (item is KeyboardSequenceRecordItem)
				BuildKeySequenceItemLines((KeyboardSequenceRecordItem)item, itemLines, addDelay);
			else if (item is LoggingRecordItem)
				BuildLoggingLines((LoggingRecordItem)item, itemLines);
			else if (item is GetValueRecordItem)
				BuildGetValueItemLines((GetValueRecordItem)item, itemLines, addDelay);
			else if (item is SetValueRecordItem)
				BuildSetValueItemLines((SetValueRecordItem)item, itemLines, addDelay);
			else if (item is InvokeActionRecordItem)
				BuildInvokeActionItemLines((InvokeActionRecordItem)item, itemLines, addDelay);
			else if (item is ExplicitDelayRecordItem)
				BuildDelayItemLines((ExplicitDelayRecordItem)item, itemLines);
			else if (item is SeparatorRecordItem)
				BuildSeparatorItemLines((SeparatorRecordItem)item, itemLines);
			else if (item is IRecordItem ri)
			{
				// Fallback for any other IRecordItem. The item gets the list itself and may add
				// lines to it directly, as well as returning lines in the result.
				GeneratedLinesResult result = ri.BuildRecordItemLines(itemLines, language, Params.ForwardHelpers);
				// The returned report line and item lines are appended here only for an auto
				// result. Otherwise nothing from the result is added at this point.
				if (result.IsAutoResult)
				{
					if (result.ReportLine != null)
						itemLines.Add(result.ReportLine);
					if (result.ItemLines != null)
						itemLines.AddRange(result.ItemLines);
				}
				// A delay is added only when the caller asked for one, the result does not force
				// it off, and the item is a DelayRecordItem that carries a duration.
				if (addDelay && !result.ForceNoDelay && item is DelayRecordItem)
				{
					AddDelayLine(itemLines, Duration.ToMilliseconds(((DelayRecordItem)item).Duration), recordTable);
				}
			}
		}

		/// <summary>
		/// Adds a Report.Log line only if three things hold: the item implements
		/// IUseDefaultLogging, the record table allows default logging for it, and its default
		/// message is non-empty. Optional items get "(Optional Action)" and a line break in front
		/// of the message. The item's position in RecordedItems is passed as a RecordItemIndex. If
		/// the item is not in that list (IndexOf gives -1), null is passed in its place.
		/// </summary>
		internal void AddReportLine(
			RecordItem item, List<string[]> itemLines, string category, string metaInfoExpr)
		{
			IUseDefaultLogging iudl = item as IUseDefaultLogging;
			if (iudl != null && recordTable.CheckUseDefaultLogging(iudl))
			{
				string log = iudl.GetDefaultMessage();
				if (!string.IsNullOrEmpty(log))
				{
					var index = recordTable.RecordedItems.IndexOf(item);
					log = StringTools.MakeStringLiteral(((item.Optional) ? "(Optional Action)\r\n" : string.Empty) + log, language);
					// Custom device selection entries may rewrite the log text after it has
					// already been made into a literal.
					if (item is Remoting.RecordItems.ICustomDeviceSelectionEntry device)
					{
						log = device.PostProcessLog(log);
					}
					itemLines.Add(new[] {
						"Report", "Log",
						ExpressionGenerator.MakeArgumentsExpr(
							"ReportLevel.Info",
							category,
							log,
							metaInfoExpr,
							index > -1 ? ExpressionGenerator.MakeNewInstanceExpr("RecordItemIndex(" + index + ")") : null)});
				}
			}
		}

		/// <summary>
		/// Example: feature name "Feature1" gives "Feature1_Options". Image validation uses this
		/// name as the options argument that goes with the feature.
		/// </summary>
		internal string CreateOptionsName(string featureName)
		{
			return featureName + "_Options";
		}

		/// <summary>
		/// In turbo mode no delay line is added at all. Negative values, which callers can produce
		/// by subtracting move or press time from a duration, are clamped to 0. The result is then
		/// rounded down to a multiple of 10. Examples: 1234 gives 1230, 7 gives 0, -5 gives 0.
		/// </summary>
		private static void AddDelayLine(List<string[]> itemLines, int ms, RecordTable recordTable)
		{
			if (recordTable.ReplayEnableTurboMode)
				return;

			if (ms < 0)
				ms = 0;
			ms = ms - (ms % 10);
			itemLines.Add(new[] { "Delay", "Milliseconds", ms.ToString() });
		}

		/// <summary>
		/// The ReportAction name is used as the Report method name. For any action other than Log,
		/// an adapter argument is added; it falls back to a null literal when the item has no
		/// adapter, so the argument is still present. Screenshot actions get an extra false
		/// literal. The message may be bound to a variable.
		/// </summary>
		private void BuildLoggingLines(LoggingRecordItem item, List<string[]> itemLines)
		{
			string levelValue = Params.ExpressionGenerator.MakeReportLevelExpr(item.ReportLevel);
			int index = recordTable.RecordedItems.IndexOf(item);

			string adapterExpr =
				item.Action != ReportAction.Log ?
					Params.ExpressionGenerator.MakeAdapterExpr(item) ?? StringTools.MakeNullLiteral(language) :
					null;

			itemLines.Add(new[] {
				"Report", item.Action.ToString(),
				ExpressionGenerator.MakeArgumentsExpr(
					levelValue,
					StringTools.MakeStringLiteral(item.Category, language),
					ExpressionGenerator.MakeConstantOrVarExpr(item, "Message", StringTools.MakeStringLiteral(item.Message, language)),
					adapterExpr,
					item.Action == ReportAction.Screenshot ? StringTools.MakeBoolLiteral(false, language) : null,
					index > -1 ? ExpressionGenerator.MakeNewInstanceExpr("RecordItemIndex(" + index + ")") : null)});
		}

		/// <summary>
		/// Separators are logged at Info level, with "Section" as the category and the separator's
		/// comment as the message.
		/// </summary>
		private void BuildSeparatorItemLines(SeparatorRecordItem item, List<string[]> itemLines)
		{
			string levelValue = Params.ExpressionGenerator.MakeReportLevelExpr(ReportLevel.Info);
			int index = recordTable.RecordedItems.IndexOf(item);

			itemLines.Add(new[] {
				"Report", "Log",
				ExpressionGenerator.MakeArgumentsExpr(
					levelValue,
					StringTools.MakeStringLiteral("Section", language),
					StringTools.MakeStringLiteral(item.Comment, language),
					index > -1 ? ExpressionGenerator.MakeNewInstanceExpr("RecordItemIndex(" + index + ")") : null)});
		}

		/// <summary>
		/// Emits one or two lines for a mouse action. Element-relative calls are used when a
		/// repository adapter exists; otherwise absolute screen coordinates are used.
		/// </summary>
		private void BuildMouseItemLines(MouseRecordItem mouseItem, List<string[]> itemLines, bool addDelay)
		{
			string metaInfoExpr = Params.ExpressionGenerator.MakeItemInfoExpr(mouseItem);
			AddReportLine(mouseItem, itemLines, StringTools.MakeStringLiteral("Mouse", language), metaInfoExpr);

			string moveTimeText = string.Empty;
			// Move time is left out in turbo mode. Otherwise a duration expression is used only
			// when the item's move time differs from the configured default; when they are equal,
			// an empty string is passed as the constant.
			if (!recordTable.ReplayEnableTurboMode)
			{
				moveTimeText =
					ExpressionGenerator.MakeConstantOrVarExpr(mouseItem, "MoveTime", "Duration.Parse({0})",
						(!configuration.Recorder.MouseMoveTime.Equals(mouseItem.MoveTime) ? ExpressionGenerator.MakeDurationExpr(mouseItem.MoveTime) : string.Empty));
			}

			string adapterExpr = Params.ExpressionGenerator.MakeAdapterExpr(mouseItem);
			if (adapterExpr != null)
			{
				// The left button is omitted from the argument list by passing an empty string.
				// Any other button is spelled out as a MouseButtons member.
				string buttonText = (mouseItem.Button == MouseButtons.Left) ?
					 string.Empty :
					 "System.Windows.Forms.MouseButtons." + mouseItem.Button.ToString();
				string elementLocationVal = ExpressionGenerator.MakeConstantOrVarExpr(
						mouseItem,
						"ElementLocation",
						"{0}",
						Params.ExpressionGenerator.MakeLocationExpr(mouseItem, mouseItem.ElementLocation, false, imageHelper.recordItemToFeatureName));
				// The suffix is used only when the item disables the bounds warning and a location
				// expression exists. Example: action Click becomes method ClickWithoutBoundsCheck.
				string boundsCheckAppend =
					(mouseItem.DisableBoundsWarning &&
					 !elementLocationVal.IsNullOrWhiteSpace())
					? "WithoutBoundsCheck" : string.Empty;
				if (mouseItem.Action == MouseAction.Click || mouseItem.Action == MouseAction.DoubleClick)
				{
					itemLines.Add(new[] {
						adapterExpr, mouseItem.Action + boundsCheckAppend,
						ExpressionGenerator.MakeArgumentsExpr(buttonText, elementLocationVal, moveTimeText)});
				}
				else
				if (mouseItem.Action == MouseAction.Up || mouseItem.Action == MouseAction.Down)
				{
					// Up and Down become two lines: first a move to the location, then MouseUp or
					// MouseDown. The second line always names the button, even Left.
					itemLines.Add(new[] {
						adapterExpr, "MoveTo" + boundsCheckAppend,
						ExpressionGenerator.MakeArgumentsExpr(elementLocationVal, moveTimeText)});
					itemLines.Add(new[] {
						adapterExpr, "Mouse" + mouseItem.Action.ToString(),
						"System.Windows.Forms.MouseButtons." + mouseItem.Button.ToString()});
				}
				else
				if (mouseItem.Action == MouseAction.Move)
				{
					itemLines.Add(new[] {
						adapterExpr, "MoveTo" + boundsCheckAppend,
						ExpressionGenerator.MakeArgumentsExpr(elementLocationVal, moveTimeText)});
				}
			}
			else // move on the desktop with absolute coordinates
			{
				// With no adapter, the code moves to the recorded screen point first. A Move
				// action ends after this line, because none of the button branches below match it.
				itemLines.Add(new[] {
					"Mouse","MoveTo",
					ExpressionGenerator.MakeArgumentsExpr(
						mouseItem.ScreenLocation.X,
						mouseItem.ScreenLocation.Y,
						moveTimeText)});

				string button = "System.Windows.Forms.MouseButtons." + mouseItem.Button.ToString();
				if (mouseItem.Action == MouseAction.Click)
					itemLines.Add(new[] { "Mouse", "Click", button });
				else
				if (mouseItem.Action == MouseAction.DoubleClick)
					itemLines.Add(new[] { "Mouse", "DoubleClick", button });
				else
				if (mouseItem.Action == MouseAction.Up)
					itemLines.Add(new[] { "Mouse", "ButtonUp", button });
				else
				if (mouseItem.Action == MouseAction.Down)
					itemLines.Add(new[] { "Mouse", "ButtonDown", button });

			}
			// The recorded move time is subtracted because the move already takes that long during
			// replay. Example: a 500 ms duration with a 300 ms move gives a 200 ms delay.
			if (addDelay)
				AddDelayLine(itemLines, Duration.ToMilliseconds(mouseItem.Duration - mouseItem.MoveTime), recordTable);
		}

		private void BuildMouseWheelItemLines(MouseWheelRecordItem mouseWheelItem, List<string[]> itemLines, bool addDelay)
		{
			AddReportLine(mouseWheelItem, itemLines, StringTools.MakeStringLiteral("Mouse", language), null);
			// Any orientation other than Vertical is scrolled with the horizontal wheel. Delta may
			// be bound to a variable, which is parsed with Int32.Parse.
			string action = (mouseWheelItem.Orientation == Orientation.Vertical) ? "ScrollWheel" : "ScrollHorizontalWheel";
			itemLines.Add(new[] {
				"Mouse", action,
				ExpressionGenerator.MakeArgumentsExpr(
						ExpressionGenerator.MakeConstantOrVarExpr(mouseWheelItem, "Delta", "Int32.Parse({0})", mouseWheelItem.Delta.ToString()))});
			if (addDelay)
				AddDelayLine(itemLines, Duration.ToMilliseconds(mouseWheelItem.Duration), recordTable);
		}

		/// <summary>
		/// Builds one Validate call whose method is named after the validation action. The
		/// arguments depend on the action.
		/// </summary>
		private void BuildValidationItemLines(ValidationRecordItem valItem, List<string[]> itemLines, bool addDelay)
		{
			string metaInfoExpr = Params.ExpressionGenerator.MakeItemInfoExpr(valItem);
			// Validation needs the repository item info. Without it, the method throws before
			// anything is added to itemLines.
			if (metaInfoExpr == null)
			{
				throw new RanorexException("Cannot generate validation code because no repository item is linked to the validation record item.");
			}

			string actionText = valItem.Action.ToString();

			var arguments = new List<Object>();

			if (valItem.Action == ValidationAction.Exists)
			{
				arguments.Add(metaInfoExpr);
			}
			else if (valItem.Action == ValidationAction.NotExists)
			{
				arguments.Add(metaInfoExpr);
			}
			else if (valItem.Action == ValidationAction.AttributeEqual ||
				valItem.Action == ValidationAction.AttributeNotEqual ||
				valItem.Action == ValidationAction.AttributeContains ||
				valItem.Action == ValidationAction.AttributeNotContains)
			{
				arguments.Add(metaInfoExpr);
				arguments.Add(ExpressionGenerator.MakeConstantOrVarExpr(valItem, "MatchName", StringTools.MakeStringLiteral(valItem.MatchName, language)));
				// A null MatchValue becomes a null literal cast to string rather than a bare null.
				arguments.Add(ExpressionGenerator.MakeConstantOrVarExpr(valItem, "MatchValue",
					(valItem.MatchValue != null) ? StringTools.MakeStringLiteral(valItem.MatchValue, language) : StringTools.MakeCast(language, "string", StringTools.MakeNullLiteral(language))
				));
			}
			else if (valItem.Action == ValidationAction.AttributeRegex)
			{
				arguments.Add(metaInfoExpr);
				arguments.Add(ExpressionGenerator.MakeConstantOrVarExpr(valItem, "MatchName", StringTools.MakeStringLiteral(valItem.MatchName, language)));
				var match = ExpressionGenerator.MakeConstantOrVarExpr(valItem, "MatchValue", StringTools.MakeStringLiteral(valItem.MatchValue, language));
				// The match value expression, which may be bound to a variable, is wrapped in a
				// new Regex instance.
				arguments.Add(ExpressionGenerator.MakeNewInstanceExpr("Regex(" + match + ")"));
			}
			else if (valItem.Action == ValidationAction.CompareImage || valItem.Action == ValidationAction.ContainsImage)
			{
				string featureName;
				// Image actions need the feature name the image helper recorded for this item.
				// They pass the feature name and its options name as two further arguments.
				if (!imageHelper.recordItemToFeatureName.TryGetValue(valItem, out featureName))
				{
					throw new RanorexException("Cannot generate validation code because no screenshot has been selected for image validation action.");
				}

				arguments.Add(metaInfoExpr);
				arguments.Add(featureName);
				arguments.Add(CreateOptionsName(featureName));
			}
			else
			{
				throw new RanorexCoreException("Unknown validation action: " + valItem.Action.ToString());
			}


			// Each flag compares one of the item's settings with the matching value in
			// Validate.Options.Default.
			bool hasMessage = !string.IsNullOrEmpty(valItem.Message);
			bool hasReportLevelSucc = valItem.ReportLevelOnSuccess != Validate.Options.Default.ReportLevelOnSuccess;
			bool hasReportLevelFail = valItem.ReportLevelOnFailure != Validate.Options.Default.ReportLevelOnFailure;
			bool hasReportScreenshot = valItem.ReportScreenshot != Validate.Options.Default.ReportScreenshot;
			bool hasReportSimilarity = valItem.ReportSimilarity != Validate.Options.Default.ReportSimilarity;
			bool hasReportDifferenceImages = valItem.ReportDifferenceImages != Validate.Options.Default.ReportDifferenceImages;
			bool hasReportExpectedAndActualImages = valItem.ReportExpectedAndActualImages != Validate.Options.Default.ReportExpectedAndActualImages;
			bool hasGracePeriod = valItem.GracePeriod != Validate.Options.Default.GracePeriod;

			string optionalString = null;
			// The message argument is added whenever the item is optional or any option differs
			// from its default. A null literal fills the message slot when there is no message.
			if (valItem.Optional || hasMessage || hasReportLevelSucc || hasReportLevelFail || hasReportScreenshot || hasReportSimilarity
				|| hasReportDifferenceImages || hasReportExpectedAndActualImages || hasGracePeriod)
			{
				arguments.Add(hasMessage ? StringTools.MakeStringLiteral(valItem.Message, language) : StringTools.MakeNullLiteral(language));
				// Holds the literal for the negation of Optional. It is added below only when no
				// option differs from its default.
				optionalString = StringTools.MakeBoolLiteral(!valItem.Optional, language);
			}

			// When any option differs from its default, an object initializer for Validate.Options
			// is added that sets only the differing options. In that case the options object
			// stands in the position where optionalString would otherwise go, and optionalString
			// is not added.
			if (hasReportLevelSucc || hasReportLevelFail || hasReportScreenshot || hasReportSimilarity || hasReportDifferenceImages || hasReportExpectedAndActualImages || hasGracePeriod)
			{
					var innerExpression = ExpressionGenerator.MakeArgumentsExpr(
					hasReportLevelFail ? Params.ExpressionGenerator.MakeObjectInitVarAssignExpr("ReportLevelOnFailure") + Params.ExpressionGenerator.MakeReportLevelExpr(valItem.ReportLevelOnFailure) : null,
					hasReportLevelSucc ? Params.ExpressionGenerator.MakeObjectInitVarAssignExpr("ReportLevelOnSuccess") + Params.ExpressionGenerator.MakeReportLevelExpr(valItem.ReportLevelOnSuccess) : null,
					hasReportScreenshot ? Params.ExpressionGenerator.MakeReportScreenshotExpr(valItem.ReportScreenshot) : null,
					hasReportSimilarity ? Params.ExpressionGenerator.MakeReportSimilarityExpr(valItem.ReportSimilarity) : null,
					hasReportDifferenceImages ? Params.ExpressionGenerator.MakeReportDifferenceImagesExpr(valItem.ReportDifferenceImages) : null,
					hasReportExpectedAndActualImages ? Params.ExpressionGenerator.MakeReportExpectedAndActualImagesExpr(valItem.ReportExpectedAndActualImages) : null,
					hasGracePeriod ? Params.ExpressionGenerator.MakeObjectInitVarAssignExpr("GracePeriod") + valItem.GracePeriod.Milliseconds : null
						);

				var obj = Params.ExpressionGenerator.MakeObjectInitializerExpr(
					ExpressionGenerator.MakeNewInstanceExpr("Validate.Options()"),
					innerExpression);

				arguments.Add(obj);
			}
			else if (valItem.Optional)
			{
				arguments.Add(optionalString);
			}

			// The report line is added only after every check that can throw has passed, so a
			// failed validation leaves itemLines unchanged.
			AddReportLine(valItem, itemLines, StringTools.MakeStringLiteral("Validation", language), metaInfoExpr);
			var text = ExpressionGenerator.MakeArgumentsExpr(arguments.ToArray());
			itemLines.Add(new[] { "Validate", actionText, text });

			if (addDelay)
				AddDelayLine(itemLines, Duration.ToMilliseconds(valItem.Duration), recordTable);
		}


		/// <summary>
		/// Builds a Keyboard Down, Up or Press call. For Press, the press time is subtracted from
		/// the duration used for the later delay.
		/// </summary>
		private void BuildKeyItemLines(KeyboardRecordItem keyItem, List<string[]> itemLines, bool addDelay)
		{
			string actionText;
			Duration time = keyItem.Duration;
			string pressTime = null;
			if (keyItem.Action == KeyAction.Down)
			{
				actionText = KeyAction.Down.ToString();
			}
			else if (keyItem.Action == KeyAction.Up)
			{
				actionText = KeyAction.Up.ToString();
			}
			else if (keyItem.Action == KeyAction.Press)
			{
				actionText = KeyAction.Press.ToString();
				// No press time argument is given in turbo mode, or when the press time equals the
				// configured default.
				pressTime = recordTable.ReplayEnableTurboMode || configuration.Recorder.KeyActionTime.Equals(keyItem.PressTime) ?
					null :
					ExpressionGenerator.MakeDurationExpr(keyItem.PressTime);
				time -= keyItem.PressTime;
			}
			else
			{
				throw new RanorexCoreException("Unknown key action: " + keyItem.Action.ToString());
			}
			string scanCode = null;
			string repeatCount = null;
			string setModifiers = null;
			string keyCode;
			if (keyItem.KeyCode == Keys.Packet)
			{
				// Packet has Keys=231(0xE7),
				// the character code is stored in ScanCode.
				keyCode = "'" + (char)keyItem.ScanCode + "'";
			}
			else
			{
				Keys keyData = keyItem.KeyData;
				int sc = keyItem.ScanCode;
				bool hasModifiers = keyItem.SetModifiers;

				// Without SetModifiers, the Shift, Control and Alt bits in the upper 16 bits of
				// Keys are cleared. Example: Control | A (0x20041) becomes A (0x41).
				if (!hasModifiers)
					keyData &= (Keys)0xffff;

				keyCode =
				ExpressionGenerator.MakeConstantOrVarExpr(keyItem, "KeyData", "Keyboard.ToKey({0})", Params.ExpressionGenerator.MakeKeysExpr(keyData));
				// Extra arguments are emitted only when there is a scan code or modifiers are set.
				// In that case a zero scan code becomes Keyboard.DefaultScanCode, and a Press gets
				// a default press time and a repeat count of 1 if none was set.
				if (sc != 0 || hasModifiers)
				{
					scanCode = sc == 0 ? "Keyboard.DefaultScanCode" : sc.ToString();
					if (keyItem.Action == KeyAction.Press)
					{
						if (pressTime == null)
						{
							pressTime = "Keyboard.DefaultKeyPressTime";
						}
						repeatCount = "1";
					}
					setModifiers = StringTools.MakeBoolLiteral(hasModifiers, language);
				}
			}
			string metaInfoExpr = Params.ExpressionGenerator.MakeItemInfoExpr(keyItem);
			AddReportLine(keyItem, itemLines, StringTools.MakeStringLiteral("Keyboard", language), metaInfoExpr);
			string adapterExpr = Params.ExpressionGenerator.MakeAdapterExpr(keyItem);
			if (adapterExpr != null)
			{
				// With Focus, a PrepareFocus line comes before the key call. EnsureVisible adds
				// nothing here. Any other mode throws after the report line has already been
				// added.
				switch (keyItem.RepoItemActivation)
				{
					case KeyboardSequenceRecordItem.ActivationMode.EnsureVisible:
						break;
					case KeyboardSequenceRecordItem.ActivationMode.Focus:
						itemLines.Add(new[] {
							"Keyboard", "PrepareFocus",
							adapterExpr});
						break;
					default:
						throw new RanorexCoreException(
							$"{typeof(KeyboardSequenceRecordItem.ActivationMode)}.{keyItem.RepoItemActivation} not handled.");
				}
			}

			string text = ExpressionGenerator.MakeArgumentsExpr(
						 keyCode,
						 scanCode,
						 pressTime,
						 repeatCount,
						 setModifiers);
			itemLines.Add(new[] { "Keyboard", actionText, text });

			if (addDelay)
				AddDelayLine(itemLines, Duration.ToMilliseconds(time), recordTable);
		}

		private void BuildKeySequenceItemLines(KeyboardSequenceRecordItem keyItem, List<string[]> itemLines, bool addDelay)
		{
			// A press time expression is emitted only when it differs from the configured key
			// action time, and never in turbo mode.
			string specialPressTimeStr = !configuration.Recorder.KeyActionTime.Equals(keyItem.PressTime) ?
				ExpressionGenerator.MakeDurationExpr(keyItem.PressTime) :
				string.Empty;

			if (recordTable.ReplayEnableTurboMode)
				specialPressTimeStr = string.Empty;

			string metaInfoExpr = Params.ExpressionGenerator.MakeItemInfoExpr(keyItem);
			AddReportLine(keyItem, itemLines, StringTools.MakeStringLiteral("Keyboard", language), metaInfoExpr);

			string adapterExpr = Params.ExpressionGenerator.MakeAdapterExpr(keyItem);
			// With EnsureVisible, the element is made visible first. adapterExpr is then cleared,
			// so the keys go to the global Keyboard.Press. With other modes the adapter's
			// PressKeys is used.
			if (adapterExpr != null
				&& keyItem.RepoItemActivation == KeyboardSequenceRecordItem.ActivationMode.EnsureVisible)
			{
				itemLines.Add(new[] {
					adapterExpr, "EnsureVisible",
					string.Empty
				});
				adapterExpr = null;
			}

			itemLines.Add(new[] {
					adapterExpr ?? "Keyboard", adapterExpr != null ? "PressKeys" : "Press",
					ExpressionGenerator.MakeArgumentsExpr(
					   ExpressionGenerator.MakeConstantOrVarExpr(keyItem, "KeySequence", StringTools.MakeStringLiteral(keyItem.KeySequence, language)),
					   specialPressTimeStr) });


			// The time spent pressing each parsed key is subtracted. Example: a 1000 ms duration,
			// 50 ms press time and 4 parsed entries give a 800 ms delay.
			if (addDelay)
				AddDelayLine(itemLines, Duration.ToMilliseconds(keyItem.Duration - keyItem.PressTime * (double)Keyboard.Parse(keyItem.KeySequence).Count), recordTable);
		}

		/// <summary>
		/// Emits either a direct adapter method call or a text-based InvokeActionWithText call. The
		/// choice depends on whether the action resolves to a method on the adapter.
		/// </summary>
		private void BuildInvokeActionItemLines(InvokeActionRecordItem item, List<string[]> itemLines, bool addDelay)
		{
			Type adapterType;
			string adapterExpr = Params.ExpressionGenerator.MakeAdapterExpr(item, AdapterExprType.Element, out adapterType);
			if (adapterExpr == null)
			{
				throw new RanorexException("Cannot generate invoke action code because no repository item is linked to the action.");
			}

			string metaInfoExpr = Params.ExpressionGenerator.MakeItemInfoExpr(item);
			// Typed actions with a known method use that method's name; all others use the stored
			// action name.
			string actionName = item.Action != null && item.Action.IsTyped && item.Action.MethodInfo != null ? item.Action.MethodInfo.Name : item.ActionName;

			// try to resolve the name to a method (otherwise resolve to string argument)
			var actionType = item.ActionType;
			if (actionType == InvokeActionType.Adaptor)
			{
				if (item.Action != null && item.Action.MethodInfo != null && typeof(Adapter).IsAssignableFrom(item.Action.MethodInfo.DeclaringType))
				{
					var methodInfo = item.Action.MethodInfo;
					// If the item's adapter type is not compatible with the method's type, the
					// adapter expression is cast. C# uses As<T>() and other languages use As(Of
					// T)(). The type name is short when it shares the Adapter namespace and fully
					// qualified otherwise.
					if (methodInfo.ReflectedType != adapterType && !methodInfo.ReflectedType.IsAssignableFrom(adapterType) && !methodInfo.DeclaringType.IsAssignableFrom(adapterType))
					{
						var adapterClass = methodInfo.DeclaringType;
						string adapterName = (adapterClass.Namespace == typeof(Adapter).Namespace) ? adapterClass.Name : adapterClass.FullName;

						if (language == CodeGenLanguage.CSharp)
							adapterExpr = adapterExpr + ".As<" + adapterName + ">()";
						else
							adapterExpr = adapterExpr + ".As(Of " + adapterName + ")()";
					}
				}
				else
				{
					// An action not typed against an Adapter counts as Unknown unless a matching
					// public instance method is found. A match needs the same name, the same
					// parameter count, and an equal ActionInfo string; special-name members such
					// as property accessors are skipped.
					actionType = InvokeActionType.Unknown;
					if (item.Action != null)
					{
						foreach (var methodInfo in adapterType.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.InvokeMethod))
						{
							if (methodInfo.IsSpecialName)
								continue;
							if (methodInfo.Name != actionName ||
								methodInfo.GetParameters().Length != item.Action.ArgNames.Length)
								continue;
							// got a method with same name and same number of arguments
							var actionInfo = new ActionInfo(methodInfo);
							var expr = actionInfo.ToString();
							if (expr != item.Action.ToString())
								continue;
							actionType = InvokeActionType.Adaptor;
							break;
						}
					}
				}
			}

			// construct action arguments
			var args = item as IArguments;
			// Slot 0 is reserved for the action name literal used by the text-based path. Argument
			// i goes into slot i + 1.
			var argExpressions = new string[args.ArgumentCount + 1];
			for (int i = 0; i < args.ArgumentCount; ++i)
			{
				var arg = args.Arguments[i];
				string expr;
				if (actionType == InvokeActionType.Adaptor)
				{
					// Resolved adapter methods get typed argument expressions. Otherwise every
					// argument is passed as a string literal or a bound variable.
					expr = Params.ExpressionGenerator.MakeArgumentExpr(arg);
				}
				else
				{
					expr = ExpressionGenerator.MakeConstantOrVarExpr(arg.BoundVariableName,
						StringTools.MakeStringLiteral(arg.Value, language));
				}

				argExpressions[i + 1] = expr;
			}

			string text;
			string varReturnExpr;
			// format code lines
			if (actionType == InvokeActionType.Adaptor)
			{
				// In this path slot 0 is still null when the array is passed on.
				var arguments = argExpressions.ToArray();
				text = ExpressionGenerator.MakeArgumentsExpr(arguments);

				AddReportLine(item, itemLines, StringTools.MakeStringLiteral("Invoke action", language), metaInfoExpr);
				// MakeVarReturnExpr may rewrite text through ref and returns a prefix placed in
				// front of the call target.
				varReturnExpr = ExpressionGenerator.MakeVarReturnExpr(ref text, args);
				itemLines.Add(new[] {
				   varReturnExpr + adapterExpr, actionName,
				   text });
			}
			else
			{
				// The unresolved path passes the original ActionName, not the resolved method
				// name, as the first argument.
				argExpressions[0] = StringTools.MakeStringLiteral(item.ActionName, language);
				text = ExpressionGenerator.MakeArgumentsExpr(argExpressions.ToArray());
				AddReportLine(item, itemLines, StringTools.MakeStringLiteral("Invoke action", language), metaInfoExpr);
				varReturnExpr = ExpressionGenerator.MakeVarReturnExpr(ref text, args);
				itemLines.Add(new[] { varReturnExpr + adapterExpr + ".Element", "InvokeActionWithText", text });
			}

			if (addDelay)
				AddDelayLine(itemLines, Duration.ToMilliseconds(item.Duration), recordTable);
		}

		private void BuildGetValueItemLines(GetValueRecordItem item, List<string[]> itemLines, bool addDelay)
		{
			string adapterExpr = Params.ExpressionGenerator.MakeAdapterExpr(item);
			if (adapterExpr == null)
			{
				throw new RanorexException("Cannot generate GetValue action code because no repository item is linked to the action.");
			}

			string metaInfoExpr = Params.ExpressionGenerator.MakeItemInfoExpr(item);
			AddReportLine(item, itemLines, StringTools.MakeStringLiteral("Get Value", language), metaInfoExpr);
			var text = ExpressionGenerator.MakeArgumentsExpr(
				StringTools.MakeStringLiteral(item.AttributeName, language),
				string.IsNullOrEmpty(item.CaptureRegex) ? null :
					ExpressionGenerator.MakeNewInstanceExpr("Regex(" + StringTools.MakeStringLiteral(item.CaptureRegex, language) + ")"));
			// The assignment to the item's variable is built into the target part of the line.
			itemLines.Add(new[] { item.VariableName + " = " + adapterExpr + ".Element", "GetAttributeValueText", text });

			if (addDelay)
				AddDelayLine(itemLines, Duration.ToMilliseconds(item.Duration), recordTable);
		}

		private void BuildSetValueItemLines(SetValueRecordItem item, List<string[]> itemLines, bool addDelay)
		{
			string adapterExpr = Params.ExpressionGenerator.MakeAdapterExpr(item);
			if (adapterExpr == null)
			{
				throw new RanorexException("Cannot generate SetValue action code because no repository item is linked to the action.");
			}

			string metaInfoExpr = Params.ExpressionGenerator.MakeItemInfoExpr(item);
			AddReportLine(item, itemLines, StringTools.MakeStringLiteral("Set value", language), metaInfoExpr);
			var text = ExpressionGenerator.MakeArgumentsExpr(
				StringTools.MakeStringLiteral(item.AttributeName, language),
				ExpressionGenerator.MakeConstantOrVarExpr(item, "AttributeValue",
					(item.AttributeValue != null) ? StringTools.MakeStringLiteral(item.AttributeValue, language) : StringTools.MakeNullLiteral(language))
			);

			itemLines.Add(new[] { adapterExpr + ".Element", "SetAttributeValue", text });

			if (addDelay)
				AddDelayLine(itemLines, Duration.ToMilliseconds(item.Duration), recordTable);
		}

		/// <summary>
		/// An explicit delay is always emitted, whatever addDelay or turbo mode says. It uses
		/// Delay.Duration with a false literal, and the duration may be bound to a variable.
		/// </summary>
		private void BuildDelayItemLines(ExplicitDelayRecordItem dri, List<string[]> itemLines)
		{
			AddReportLine(dri, itemLines, StringTools.MakeStringLiteral("Delay", language), null);
			string durationExpr =
				 ExpressionGenerator.MakeConstantOrVarExpr(dri, "Duration", "Duration.Parse({0})", ExpressionGenerator.MakeDurationExpr(dri.Duration));
			itemLines.Add(new[] {
				"Delay", "Duration",
				ExpressionGenerator.MakeArgumentsExpr(
					durationExpr,
					StringTools.MakeBoolLiteral(false, language)
					)});
		}
	}
}
