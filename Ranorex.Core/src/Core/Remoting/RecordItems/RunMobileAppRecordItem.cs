/*
 * Represents one recorded step that starts an app on a mobile device. It holds the app name, the
 * device, a reset flag and an optional app argument string and URL. An item is built from explicit
 * values or read from an XML node, and it is written back by CreateXmlNode. BuildRecordItemLines
 * turns it into a Host.Local.RunMobileApp call. The device, app name and reset flag can each be
 * bound to a variable through the bind target names, and several members check that binding before
 * they use the stored constant. The list view cells, the editor controls and the update switch all
 * match on the same field tags.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Recorder;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using Ranorex.Core.Controls;

namespace Ranorex.Core.Remoting.RecordItems
{
	/// <summary>
	/// Starts an app on a mobile device (recorded when an app is started on the device).
	/// Replayed as <c>Host.Local.RunMobileApp(device, app, resetInitialState)</c>.
	/// </summary>
	internal sealed class RunMobileAppRecordItem : DynamicDeviceNameRecordItem, IRecordItem, IValidationResultProvider
	{
		/// <summary>
		/// Hides the base Tag; CreateXmlNode renames the node to this value.
		/// </summary>
		public new const string Tag = "runmobileapprecorditem";

		/// <summary>
		/// These tags name the values in the XML node. The first three are also the list view
		/// sub-item tags that CreateEditorControl and UpdateValuesFromEditorControl match on.
		/// </summary>
		public const string FieldTagDevice = "device";
		public const string FieldTagAppName = "appname";
		public const string FieldTagResetInitialState = "resetInitialState";
		public const string FieldTagAppArgs = "appargs";
		public const string FieldTagUrl = "url";

		/// <summary>
		/// Names of the properties a variable can be bound to; they are passed to IsBound,
		/// GetBoundVariableName and the code generation helpers.
		/// </summary>
		public const string AppNameBindTarget = "AppName";
		public const string ResetInitialStateBindTarget = "ResetInitialState";

		public static readonly Duration DefaultDuration = new Duration(3500);

		/// <summary>
		/// Creates an item that belongs to no record table.
		/// </summary>
		public RunMobileAppRecordItem(string appName, string device, bool resetInitialState, Duration duration, string comment)
			: this(appName, device, resetInitialState, duration, comment, null)
		{
		}

		public RunMobileAppRecordItem(string appName, string device, bool resetInitialState, Duration duration, string comment, RecordTable owner)
			: base(device, duration, comment, owner)
		{
			// Only null is rejected here; an empty or blank name is accepted and reported later by
			// Validate. The device is handed to the base without a check.
			if (appName == null)
				throw new ArgumentNullException("appName");
			AppName = appName;
			ResetInitialState = resetInitialState;
		}

		/// <summary>
		/// Clone uses this overload. AppArgs and Url are set only here or when reading XML, because
		/// the table editors offer no field for them.
		/// </summary>
		public RunMobileAppRecordItem(string appName, string device, bool resetInitialState, Duration duration, string comment, string appArgs, RecordTable owner, string url)
			: this(appName, device, resetInitialState, duration, comment, owner)
		{
			AppArgs = appArgs;
			Url = url;
		}

		/// <summary>
		/// The device is read first so that the base constructor can receive it. A missing app name
		/// becomes an empty string rather than null, a missing reset flag defaults to true, and
		/// missing arguments or URL stay null.
		/// </summary>
		public RunMobileAppRecordItem(XmlNode node, RecordTable owner)
			: base(node.Get<string>(FieldTagDevice), node, owner)
		{
			AppName = node.Get<string>(FieldTagAppName, string.Empty);
			ResetInitialState = node.Get(FieldTagResetInitialState, true);
			AppArgs = node.Get<string>(FieldTagAppArgs, null);
			Url = node.Get<string>(FieldTagUrl, null);
		}

		[DisplayName("App name")]
		public string AppName { get; set; }

		[DisplayName("Reset initial state")]
		public bool ResetInitialState { get; set; }

		/// <summary>Gets or sets the arguments the app is started with.</summary>
		[DisplayName("App arguments")]
		public string AppArgs { get; set; }

		/// <summary>Gets or sets the address the app opens, for a mobile web recording.</summary>
		public string Url { get; set; }

		public override string DisplayName
		{
			get { return "Run mobile app"; }
		}

		public override bool IsRemote
		{
			get { return true; }
		}

		/// <summary>
		/// Each value appears either as its quoted constant or in the "from variable" form when it
		/// is bound. For example, an unbound app "Calc" gives "Run mobile app 'Calc' on device
		/// ...". Only the device part goes through GetDynamicLogLine.
		/// </summary>
		public override string GetDefaultMessage()
		{
			return GetCommentPrefixLine() +
				"Run mobile app " + StringTools.MakeConstantOrVarExpr(this, AppNameBindTarget, "from variable '${0}'", "'" + AppName + "'") +
				" on device " + GetDynamicLogLine(StringTools.MakeConstantOrVarExpr(this, DeviceDisplayNameBindingTarget, "from variable '${0}'", "'" + DeviceDisplayName + "'")) + ".";
		}

		/// <summary>
		/// Only these three targets can be bound; AppArgs and Url cannot.
		/// </summary>
		public override void GetBindableTargetNames(IList<string> targets)
		{
			targets.Add(DeviceDisplayNameBindingTarget);
			targets.Add(AppNameBindTarget);
			targets.Add(ResetInitialStateBindTarget);
		}

		/// <summary>
		/// Passes AppArgs, Url and the owner as well, so the copy writes the same XML as the
		/// original.
		/// </summary>
		public override RecordItem Clone()
		{
			return new RunMobileAppRecordItem(AppName, DeviceDisplayName, ResetInitialState, Duration, Comment, AppArgs, Owner, Url);
		}

		/// <summary>
		/// The base writes the common data, then the node is renamed. Empty AppArgs or Url are not
		/// written at all, so after reloading they come back as null, not as an empty string.
		/// </summary>
		public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
		{
			XmlNode node = base.CreateXmlNode(parent, withBlobs);
			node.Name = Tag;
			node.Set(FieldTagDevice, DeviceDisplayName);
			node.Set(FieldTagAppName, AppName);
			node.Set(FieldTagResetInitialState, ResetInitialState);
			if (!string.IsNullOrEmpty(AppArgs))
				node.Set(FieldTagAppArgs, AppArgs);
			if (!string.IsNullOrEmpty(Url))
				node.Set(FieldTagUrl, Url);
			return node;
		}

		public override IValidationResult Validate()
		{
			var result = new ValidationResult();
			// A disabled item never produces validation messages.
			if (!Enabled)
				return result;

			// An unbound, blank device is an error. A bound device only gives a warning, and only
			// when the default value of its variable is blank.
			if (!IsBound(DeviceDisplayNameBindingTarget) && string.IsNullOrWhiteSpace(DeviceDisplayName))
				AppendValidationMessage(result, MessageLevel.Error, "Device name must not be empty", "Provide a valid device name");
			else if (IsBound(DeviceDisplayNameBindingTarget) && string.IsNullOrWhiteSpace(GetBoundVariableDefaultValue(DeviceDisplayNameBindingTarget)))
				AppendValidationMessage(result, MessageLevel.Warning, "The default value of the variable bound to 'Device' is empty", "Provide a valid device name");

			// The app name is checked by the same rule as the device.
			if (!IsBound(AppNameBindTarget) && string.IsNullOrWhiteSpace(AppName))
				AppendValidationMessage(result, MessageLevel.Error, "App name must not be empty", "Provide a valid app name");
			else if (IsBound(AppNameBindTarget) && string.IsNullOrWhiteSpace(GetBoundVariableDefaultValue(AppNameBindTarget)))
				AppendValidationMessage(result, MessageLevel.Warning, "The default value of the variable bound to 'App name' is empty", "Provide a valid app name");

			return result;
		}

		/// <summary>
		/// Emits a report line with the text "Application", then one call row { "Host.Local",
		/// "RunMobileApp", arguments }. The arguments are the device, the app and the reset flag,
		/// each as a constant or its bound variable. AppArgs and Url are not part of the generated
		/// call.
		/// </summary>
		public GeneratedLinesResult BuildRecordItemLines(List<string[]> lines, CodeGenLanguage language, ICodeGenerationUtils utils)
		{
			var newLines = new List<string[]>();
			string[] reportLine = utils.AddReportLineExplicit(this, StringTools.MakeStringLiteral("Application", language), null);

			string deviceCodeLine = GetDeviceCodeLine(DeviceDisplayNameBindingTarget, language, utils);
			string appCodeLine = utils.MakeConstantOrVarExpr(this, AppNameBindTarget, StringTools.MakeStringLiteral(AppName, language));
			string resetCodeLine = utils.MakeExpression(this, ResetInitialStateBindTarget, ResetInitialState, language);

			newLines.Add(new string[] { "Host.Local", "RunMobileApp", utils.MakeArgumentsExpr(deviceCodeLine, appCodeLine, resetCodeLine) });
			return GeneratedLinesResult.AutoAppendCodeLines(reportLine, newLines, false);
		}

		/// <summary>
		/// Picks the editor from the tag of the sub-item. The reset field gets a combo box limited
		/// to true and false. Any other tag returns null, and the control is never reported as a
		/// default control.
		/// </summary>
		public Control CreateEditorControl(string fieldName, ListViewItem.ListViewSubItem subItem, IEditorControlFactory controlFactory, out bool isDefaultControl, ExtendedCreateControlArgs args)
		{
			isDefaultControl = false;
			string tag = (string)subItem.Tag;

			if (tag == FieldTagDevice)
				return controlFactory.CreateDeviceSelectionControl(DeviceDisplayNameBindingTarget, DeviceDisplayName, subItem, this, RemotePlatform.Any);
			if (tag == FieldTagAppName)
				return controlFactory.CreateEditComboBox(AppName, GetBoundVariableName(AppNameBindTarget), subItem.Bounds, new List<string>(), true, false);
			if (tag == FieldTagResetInitialState)
				return controlFactory.CreateEditComboBox(ValueConverter.ToFriendlyString(ResetInitialState), GetBoundVariableName(ResetInitialStateBindTarget), subItem.Bounds, new object[] { true, false }, true, true);
			return null;
		}

		/// <summary>
		/// Fills the cells in the order of GetColumnHeaders: device, app name, reset flag.
		/// </summary>
		public RecordItemCells FillRecordItem(ListViewItem owner, Color variableColor)
		{
			var cells = new RecordItemCells();
			cells.FreeCell0 = CreateDeviceCell(FieldTagDevice, DeviceDisplayNameBindingTarget, owner, variableColor);
			cells.FreeCell1 = RecordItemHelpers.CreateSubItem(owner, FieldTagAppName, AppName, AppNameBindTarget, this, variableColor);
			cells.FreeCell2 = RecordItemHelpers.CreateSubItem(owner, FieldTagResetInitialState, ValueConverter.ToFriendlyString(ResetInitialState), ResetInitialStateBindTarget, this, variableColor);
			return cells;
		}

		/// <summary>
		/// Returns false for a field this item does not own, so the caller can tell that nothing
		/// was updated. The reset flag is passed to the helper with the bool type argument, while
		/// the other fields use string.
		/// </summary>
		public bool UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable)
		{
			switch (fieldName)
			{
				case FieldTagDevice:
					RecordItemHelpers.UpdateRecordItemProperty<RunMobileAppRecordItem, string>(this, editorText, DeviceDisplayNameBindingTarget, selectedVariable, (o, v) => o.DeviceDisplayName = v);
					break;
				case FieldTagAppName:
					RecordItemHelpers.UpdateRecordItemProperty<RunMobileAppRecordItem, string>(this, editorText, AppNameBindTarget, selectedVariable, (o, v) => o.AppName = v);
					break;
				case FieldTagResetInitialState:
					RecordItemHelpers.UpdateRecordItemProperty<RunMobileAppRecordItem, bool>(this, editorText, ResetInitialStateBindTarget, selectedVariable, (o, v) => o.ResetInitialState = v);
					break;
				default:
					return false;
			}
			return true;
		}

		public ColumnHeaders GetColumnHeaders()
		{
			return new ColumnHeaders(ArgumentDisplayNameDeviceDisplay, "App name", "Reset initial state");
		}

		/// <summary>
		/// Adds the device, the app name and the reset flag (as 1 or 0) to the base hash. Changes
		/// to AppArgs or Url therefore leave the hash unchanged.
		/// </summary>
		internal override LongHash AppendChangeStateHash(LongHash hash)
		{
			return base.AppendChangeStateHash(hash)
				.Add(DeviceDisplayName)
				.Add(AppName)
				.Add(ResetInitialState ? 1L : 0L);
		}
	}
}
