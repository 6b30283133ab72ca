using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ranorex.Core.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Remoting.RecordItems
{
	/// <summary>
	/// Defines a record table item for a deploy APK action.
	/// </summary>
	internal class DeployApkRecordItem : DynamicDeviceNameRecordItem, IRecordItem, IValidationResultProvider
	{
		/// <summary>
		/// The name of the XML element.
		/// </summary>
		public new const string Tag = "deployapkrecorditem";

		/// <summary>
		/// XML field tag for the device property
		/// </summary>
		public const string FieldTagDeviceName = "devicename";

		/// <summary>
		/// XML field tag for the APK file property.
		/// </summary>
		public const string FieldTagSourceApkPath = "apkpath";

		/// <summary>
		/// XML field tag for the instrument property.
		/// </summary>
		public const string FieldTagInstrument = "instrument";

		/// <summary>
		/// XML field tag for the timeout property.
		/// </summary>
		public const string FieldTagTimeout = "timeout";

		/// <summary>
		/// XML node tag for the topmost 'instrumentationOptions' element
		/// </summary>
		public const string NodeTagInstrumenationOptions = "instrumentationOptions";

		/// <summary>
		/// The default value for the <see cref="RecordItem.Duration"/> property.
		/// </summary>
		public static readonly Duration DefaultDuration = new Duration(500);

		/// <summary>
		/// The binding target for the device name value.
		/// </summary>
		public static readonly string DeviceNameBindTarget = "DeviceDisplayName";

		/// <summary>
		/// Binding target for the APK file path property
		/// </summary>
		public const string ApkFileBindTarget = "ApkFilePath";

		/// <summary>
		/// Binding target for the instrument property
		/// </summary>
		public const string InstrumentBindTarget = "InstrumentApk";

		/// <summary>
		/// Binding target for the timeout property.
		/// </summary>
		public const string TimeoutBindTarget = "Timeout";

		/// <summary>
		/// The Default value of the <see cref="Timeout"/> property.
		/// </summary>
		public static readonly Duration DefaultTimeout = new Duration(TimeSpan.FromMinutes(10));

		public DeployApkRecordItem(string deviceName, string apkFilePath, bool instrument, Duration timeout, Duration duration, string comment, RecordTable owner)
			: base(deviceName, duration, comment, owner)
		{
			if (apkFilePath == null)
				throw new ArgumentNullException("apkFilePath");
			DeviceDisplayName = deviceName;
			ApkFilePath = apkFilePath;
			InstrumentApk = instrument;
			Timeout = timeout;
			InstrumentationOptions = new InstrumentApkOptions();
		}

		public DeployApkRecordItem(XmlNode node, RecordTable owner)
			: base(node.Get<string>(FieldTagDeviceName), node, owner)
		{
			ApkFilePath = node.Get<string>(FieldTagSourceApkPath);
			InstrumentApk = node.Get<bool>(FieldTagInstrument);
			Timeout = node.Get<Duration>(FieldTagTimeout);
			InstrumentationOptions = InstrumentApkOptions.Create(node);
		}


		/// <summary>
		/// Gets or sets the APK file path.
		/// </summary>
		/// <value>The APK file path value.</value>
		[DisplayName("File name")]
		public string ApkFilePath { get; set; }

		/// <summary>
		/// Indicates whether the test application should be instrumented before deployment
		/// </summary>
		[DisplayName("Instrument APK")]
		public bool InstrumentApk { get; set; }

		/// <summary>
		/// Gets or sets the time duration after which instrumentation and deployment is canceled
		/// </summary>
		[DisplayName("Timeout")]
		public Duration Timeout { get; set; }

		/// <summary>
		/// Gets or sets optional settings to customize instrumentation
		/// </summary>
		[DisplayName("Instrumentation options")]
		public InstrumentApkOptions InstrumentationOptions 
		{
			get;
			set;
		}

		/// <summary>
		/// Display name of the record table item.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return "Deploy Android app";
			}
		}

		/// <summary>
		/// Specifies the record item should be exported to the target code.
		/// </summary>
		public override bool IsRemote 
		{ 
			get { return true; }
		}

		/// <summary>
		/// The item message for the report.
		/// </summary>
		/// <returns>The default message that is generated.</returns>
		public override string GetDefaultMessage()
		{
			return GetCommentPrefixLine() +
				"Deploying android app " + StringTools.MakeConstantOrVarExpr(this, ApkFileBindTarget, "from variable '${0}' ", "'" + ApkFilePath + "'") +
				" to device " + GetDynamicLogLine(StringTools.MakeConstantOrVarExpr(this, DeviceNameBindTarget, "from variable '${0}'", "'" + DeviceDisplayName + "'")) +
				".";
		}

		/// <summary>
		/// Lists all the targets that can be bound in this item.
		/// </summary>
		/// <param name="targets">The collection to which the binding targets should be added.</param>
		public override void GetBindableTargetNames(IList<string> targets)
		{
			targets.Add(DeviceNameBindTarget);
			targets.Add(ApkFileBindTarget);
			targets.Add(InstrumentBindTarget);
			targets.Add(TimeoutBindTarget);
		}

		/// <summary>
		/// Creates a clone of the <see cref="DeployApkRecordItem"/> item.
		/// </summary>
		/// <returns>The created clone.</returns>
		public override RecordItem Clone()
		{
			return new DeployApkRecordItem(DeviceDisplayName, ApkFilePath, InstrumentApk, Timeout, Duration, Comment, Owner) { InstrumentationOptions = InstrumentationOptions.Clone()};
		}

		/// <summary>
		/// Creates the XML representation of the record item.
		/// </summary>
		/// <param name="parent">The parent node.</param>
		/// <param name="withBlobs">Value indicating whether blob attributes should be created, too.</param>
		/// <returns>A single node representing this item in xml format.</returns>
		public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
		{
			if (parent == null)
				throw new ArgumentNullException("parent");

			XmlNode node = base.CreateXmlNode(parent, withBlobs);
			node.Name = Tag;
			node.Set(FieldTagDeviceName, DeviceDisplayName);
			node.Set(FieldTagSourceApkPath, ApkFilePath);
			node.Set(FieldTagInstrument, InstrumentApk);
			node.Set(FieldTagTimeout, Timeout);

			XmlNode optionsNode = InstrumentationOptions.CreateXmlNode();
			node.AddChild(optionsNode);
			return node;
		}

		/// <summary>
		/// Validates the item.
		/// </summary>
		/// <returns>A record item validation result which contains the validation error(s).</returns>
		public override IValidationResult Validate()
		{
			ValidationResult result = new ValidationResult();
			if (Enabled)
			{
				string message = null;
				string quickFix = null;

				MessageLevel level;
				string deviceNameToValidate = null;

				if (IsBound(DeviceNameBindTarget))
				{
					level = MessageLevel.Warning;
					message = "The default value of the variable bound to 'Device Name' is empty";
					deviceNameToValidate = GetBoundVariableDefaultValue(DeviceNameBindTarget);
				}
				else
				{
					level = MessageLevel.Error;
					message = "Device name must not be empty";
					deviceNameToValidate = DeviceDisplayName;
				}

				if (String.IsNullOrEmpty(deviceNameToValidate) || String.IsNullOrEmpty(deviceNameToValidate.Trim()))
				{
					quickFix = "Provide a valid device name";
					AppendValidationMessage(result, level, message, quickFix);
				}

				string fileToValidate = null;

				if (IsBound(ApkFileBindTarget))
				{
					level = MessageLevel.Warning;
					message = "The default value of the variable bound to 'File name' is empty";
					fileToValidate = GetBoundVariableDefaultValue(ApkFileBindTarget);
				}
				else
				{
					level = MessageLevel.Error;
					message = "APK file must not be empty";
					fileToValidate = ApkFilePath;
				}

				if (String.IsNullOrEmpty(fileToValidate) || String.IsNullOrEmpty(fileToValidate.Trim()))
				{
					quickFix = "Provide a valid APK file name";
					AppendValidationMessage(result, level, message, quickFix);
				}

			}
			return result;
		}

		/// <summary>
		/// Builds the lines for the test code generation.
		/// </summary>
		/// <param name="lines">A <see cref="List{T}"/> of the already generated lines for processing.</param>
		/// <param name="language">The used language generator.</param>
		/// <param name="utils">Some utilities for the code generation.</param>
		/// <returns>The list of lines.</returns>
		public GeneratedLinesResult BuildRecordItemLines(List<string[]> lines, CodeGenLanguage language, ICodeGenerationUtils utils)
		{
			List<string[]> newLines = new List<string[]>();

			//add the report line for the APPLICATION
			string[] reportLine = utils.AddReportLineExplicit(this, StringTools.MakeStringLiteral("Application", language), null);

			string deviceCodeLine = GetDeviceCodeLine(DeviceNameBindTarget, language, utils);
			string pathCodeLine = ExpressionGenerator.MakeConstantOrVarExpr(this, ApkFileBindTarget, StringTools.MakeStringLiteral(ApkFilePath, language));
			string instrument = ExpressionGenerator.MakeConstantOrVarExpr(this, InstrumentBindTarget, StringTools.MakeBoolLiteral(InstrumentApk, language));
			string timeoutCodeLine = ExpressionGenerator.MakeConstantOrVarExpr(this, TimeoutBindTarget, "Duration.Parse({0})", ExpressionGenerator.MakeDurationExpr(Timeout));

			string optionsDeclStart = language == CodeGenLanguage.VBNet ? "With " : String.Empty;
			string optionsDeclIdent = language == CodeGenLanguage.VBNet ? "." : String.Empty;

			string instrumentationOptionsCodeLine = "new " + typeof(InstrumentApkOptions).FullName + "() " + optionsDeclStart + "{ ";

			foreach(PropertyInfo pi in InstrumentApkOptions.ReflectedProperties)
			{
				if(pi.CanWrite)
				{
					object val = pi.GetValue(InstrumentationOptions, null);
					string valStr;

					if(pi.PropertyType == typeof(string))
					{
						valStr = StringTools.MakeStringLiteral(val.ToString(), language);
					}
					else if(pi.PropertyType == typeof(bool))
					{
						valStr = StringTools.MakeBoolLiteral((bool)val, language);
					}
					else
					{
						valStr = val.ToString();
					}

					instrumentationOptionsCodeLine += optionsDeclIdent + pi.Name + " = " + valStr + ", ";
				}
			}
			// remove trailing ", "
			instrumentationOptionsCodeLine = instrumentationOptionsCodeLine.Remove(instrumentationOptionsCodeLine.Length - ", ".Length, ", ".Length);

			instrumentationOptionsCodeLine += " }";

			//add the code line
			newLines.Add(new string[] { "Host.Local", "InstrumentAndDeployAndroidApp", ExpressionGenerator.MakeArgumentsExpr(deviceCodeLine, pathCodeLine, instrument, "Host.DeploymentModes.Auto", timeoutCodeLine, instrumentationOptionsCodeLine) });

			return GeneratedLinesResult.AutoAppendCodeLines(reportLine, newLines, false);
		}

		/// <summary>
		/// Creates a custom editor, that is used is the table item is being modified.
		/// </summary>
		/// <param name="fieldName">The field name of the selected column.</param>
		/// <param name="subItem">The sub item whose control is beeing created.</param>
		/// <param name="controlFactory">The recordItemEditing control factory.</param>
		/// <param name="isDefaultControl">value indicating, that the created control is the default control.</param>
		/// <param name="args">Additional information for creating the control.</param>
		/// <returns>A control that can be used to edit a property value inline.</returns>
		public Control CreateEditorControl(string fieldName, ListViewItem.ListViewSubItem subItem, IEditorControlFactory controlFactory, out bool isDefaultControl, ExtendedCreateControlArgs args)
		{
			isDefaultControl = false;

			if (fieldName == FieldTagDeviceName)
			{
				return controlFactory.CreateDeviceSelectionControl(DeviceNameBindTarget, DeviceDisplayName, subItem, this, RemotePlatform.Android);
			}
			else if (fieldName == FieldTagSourceApkPath)
			{
				CaseInsensitiveString apkVariableName = GetBoundVariableName(ApkFileBindTarget);
				return controlFactory.CreateCustomEditComboBox(ApkFilePath, apkVariableName, subItem.Bounds, true, null, (s, e) =>
				{
					args.OnFileComboClick(s, "Android App Packages (*.apk)|*.apk|All files (*.*)|*.*");
				});
			}
			else if (fieldName == FieldTagInstrument)
			{
				CaseInsensitiveString varName = GetBoundVariableName(InstrumentBindTarget);
				return controlFactory.CreateEditComboBox(ValueConverter.ToFriendlyString(InstrumentApk), varName, subItem.Bounds, new object[] { true, false }, true, true);
			}
			else if (fieldName == FieldTagTimeout)
			{
				CaseInsensitiveString varName = GetBoundVariableName(FieldTagTimeout);
				return controlFactory.CreateEditComboBox(Timeout.ToString("G"), varName, subItem.Bounds, Duration.DurationConverter.CustomStandardValues, true, false);
			}
			return null;
		}

		/// <summary>
		/// Fills the record item.
		/// </summary>
		/// <param name="owner">The <see cref="ListViewItem"/> owning the record item cells.</param>
		/// <param name="variableColor"><see cref="Color"/> used for variable values.</param>
		/// <returns>An instance of <see cref="RecordItemCells"/> filled with the data from the record item property.</returns>
		public RecordItemCells FillRecordItem(ListViewItem owner, Color variableColor)
		{
			var retCells = new RecordItemCells();

			retCells.FreeCell0 = CreateDeviceCell(FieldTagDeviceName, DeviceNameBindTarget, owner, variableColor);

			ListViewItem.ListViewSubItem cell = RecordItemHelpers.CreateSubItem(owner, FieldTagSourceApkPath, ApkFilePath, ApkFileBindTarget, this, variableColor);
			retCells.FreeCell1 = cell;

			return retCells;
		}

		/// <summary>
		/// Updates the record item values from the editor control.
		/// </summary>
		/// <param name="fieldName">The field name that corresponds to the editor control.</param>
		/// <param name="editorText">The text currently in the editor control.</param>
		/// <param name="selectedItem">The selected item of the editor control, if any.</param>
		/// <param name="selectedVariable">The selected variable, if any.</param>
		/// <returns>True if the value was updated, false otherwise.</returns>
		public bool UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable)
		{
			switch (fieldName)
			{
				case FieldTagDeviceName:
					RecordItemHelpers.UpdateRecordItemProperty<DeployApkRecordItem, string>(this, editorText, DeviceNameBindTarget, selectedVariable, (o, v) => o.DeviceDisplayName = v);
					break;

				case FieldTagSourceApkPath:
					RecordItemHelpers.UpdateRecordItemProperty<DeployApkRecordItem, string>(this, editorText, ApkFileBindTarget, selectedVariable, (o, v) => o.ApkFilePath = v);
					break;

				case FieldTagInstrument:
					RecordItemHelpers.UpdateRecordItemProperty<DeployApkRecordItem, bool>(this, editorText, InstrumentBindTarget, selectedVariable, (o, v) => o.InstrumentApk = v);
					break;

				case FieldTagTimeout:
					RecordItemHelpers.UpdateRecordItemProperty<DeployApkRecordItem, string>(this, editorText, TimeoutBindTarget, selectedVariable, ParseDeployApkTimeout);
					break;

				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Returns the column headers used by the list view, that shows the Record Item's elements as rows.
		/// </summary>
		/// <returns>The <see cref="ColumnHeaders"/> for this record item.</returns>
		public ColumnHeaders GetColumnHeaders()
		{
			return new ColumnHeaders(ArgumentDisplayNameDeviceDisplay, "File name", string.Empty);
		}

		internal override LongHash AppendChangeStateHash(LongHash hash)
		{
			base.AppendChangeStateHash(hash)
				.Add(DeviceDisplayName)
				.Add(ApkFilePath)
				.Add(InstrumentApk)
				.Add(Timeout);
			return InstrumentationOptions.AppendChangeStateHash(hash);
		}

		private static void ParseDeployApkTimeout(DeployApkRecordItem dari, string value)
		{
			try
			{
				dari.Timeout = Duration.Parse(value);
				dari.Unbind(TimeoutBindTarget);
			}
			catch (Exception)
			{
				MessageBox.Show("The string '" + value + "' is not a valid duration.", "Invalid Duration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
			}
		}
	}
}
