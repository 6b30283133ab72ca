using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using Ranorex.Core.Controls;
using Ranorex.Core.Recorder;
using Ranorex.Core.Remote;
using Ranorex.Core.Repository;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Remoting.RecordItems
{
	/// <summary>
	/// Defines a record table item for a deploy iOS app action.
	/// </summary>
	internal sealed class DeployIosAppRecordItem : DynamicDeviceNameRecordItem, IRecordItem, IValidationResultProvider
	{
		/// <summary>
		/// The name of the XML element.
		/// </summary>
		public new const string Tag = "deployiosapprecorditem";

		/// <summary>
		/// XML field tag for the device property
		/// </summary>
		public const string FieldTagDevice = "device";

		/// <summary>
		/// XML field tag for the archive path string.
		/// </summary>
		public const string FieldTagArchivePath = "archivepath";

		/// <summary>
		/// The XML field tag for the app identifier.
		/// </summary>
		public const string FieldTagAppId = "appid";

		/// <summary>
		/// The default value for the <see cref="RecordItem.Duration"/> property.
		/// </summary>
		public static readonly Duration DefaultDuration = new Duration(3500);

		/// <summary>
		/// Binding target of the app archive path property.
		/// </summary>
		public const string ArchivePathBindTarget = "ArchivePath";

		/// <summary>
		/// Binding target of the app identifier property.
		/// </summary>
		public const string AppIdBindTarget = "AppId";

		/// <summary>
		/// Gets or sets options for optional app instrumentation.
		/// </summary>
		[DisplayName("Instrumentation settings")]
		public InstrumentIpaOptions InstrumentationOptions { get; set; } = new InstrumentIpaOptions();

		public DeployIosAppRecordItem(string device, string appArchive, string appId, Duration duration, string comment, RecordTable owner)
			: base(device, duration, comment, owner)
		{
			if (appArchive == null)
				throw new ArgumentNullException("appArchive");
			if (appId == null)
				throw new ArgumentNullException("appId");
			DeviceDisplayName = device;
			ArchivePath = appArchive;
			AppId = appId;
		}

		public DeployIosAppRecordItem(XmlNode node, RecordTable owner)
			: base(node.Get<string>(FieldTagDevice), node, owner)
		{
			ArchivePath = node.Get<string>(FieldTagArchivePath);
			AppId = node.Get<string>(FieldTagAppId);
			InstrumentationOptions = InstrumentIpaOptions.Create(node);
		}
		/// <summary>
		/// Gets or sets the iOS app (.ipa) archive path value.
		/// </summary>
		/// <value>A file path.</value>
		[DisplayName("App archive path (.ipa)")]
		public string ArchivePath { get; set; }

		/// <summary>
		/// Gets or sets the app identifier value.
		/// </summary>
		/// <value>A valid bundle identifier of an iOS app.</value>
		[DisplayName("App ID (bundle ID)")]
		public string AppId { get; set; }

		/// <summary>
		/// Display name of the record table item.
		/// </summary>
		public override string DisplayName
		{
			get
			{
				return "Deploy iOS app";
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
				"Deploying iOS app " + StringTools.MakeConstantOrVarExpr(this, ArchivePathBindTarget, "from variable '${0}'", "'" + ArchivePath + "'") +
				" to device " + GetDynamicLogLine(StringTools.MakeConstantOrVarExpr(this, DynamicDeviceNameRecordItem.DeviceDisplayNameBindingTarget, "from variable '${0}'", "'" + DeviceDisplayName + "'")) +
				" with bundle identifier " + StringTools.MakeConstantOrVarExpr(this, AppIdBindTarget, "from variable '${0}'", "'" + AppId + "'") + ".";
		}

		/// <summary>
		/// Lists all the targets that can be bound in this item.
		/// </summary>
		/// <param name="targets">The collection to which the binding targets should be added.</param>
		public override void GetBindableTargetNames(IList<string> targets)
		{
			targets.Add(DeviceDisplayNameBindingTarget);
			targets.Add(ArchivePathBindTarget);
			targets.Add(AppIdBindTarget);
		}

		/// <summary>
		/// Creates a clone of the <see cref="DeployIosAppRecordItem"/> item.
		/// </summary>
		/// <returns>The created clone.</returns>
		public override RecordItem Clone()
		{
			return new DeployIosAppRecordItem(DeviceDisplayName, ArchivePath, AppId, Duration, Comment, Owner) { InstrumentationOptions = InstrumentationOptions.Clone() };
		}

		/// <summary>
		/// Creates the XML representation of the record item.
		/// </summary>
		/// <param name="parent">The parent node.</param>
		/// <param name="withBlobs">Value indicating whether blob attributes should be created, too.</param>
		/// <returns>A single node representing this item in xml format.</returns>
		public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
		{
			XmlNode node = base.CreateXmlNode(parent, withBlobs);
			node.Name = Tag;
			node.Set(FieldTagDevice, DeviceDisplayName);
			node.Set(FieldTagArchivePath, ArchivePath);
			node.Set(FieldTagAppId, AppId);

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

				if (IsBound(DynamicDeviceNameRecordItem.DeviceDisplayNameBindingTarget))
				{
					level = MessageLevel.Warning;
					message = "The default value of the variable bound to 'Device' is empty";
					deviceNameToValidate = GetBoundVariableDefaultValue(DynamicDeviceNameRecordItem.DeviceDisplayNameBindingTarget);
				}
				else
				{
					message = String.Format("Device name must not be empty");
					level = MessageLevel.Error;
					deviceNameToValidate = DeviceDisplayName;
				}

				if (String.IsNullOrEmpty(deviceNameToValidate) || String.IsNullOrEmpty(deviceNameToValidate.Trim()))
				{
					quickFix = "Provide a valid device name";
					AppendValidationMessage(result, level, message, quickFix);
				}

				string fileToValidate = null;

				if (IsBound(ArchivePathBindTarget))
				{
					level = MessageLevel.Warning;
					message = "The default value of the variable bound to 'App archive path (.ipa)' is empty";
					fileToValidate = GetBoundVariableDefaultValue(ArchivePathBindTarget);
				}
				else
				{
					message = String.Format("App archive path must not be empty");
					level = MessageLevel.Error;
					fileToValidate = ArchivePath;
				}

				if (String.IsNullOrEmpty(fileToValidate) || String.IsNullOrEmpty(fileToValidate.Trim()))
				{
					quickFix = "Provide a valid archive path";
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

			string deviceCodeLine = GetDeviceCodeLine(DynamicDeviceNameRecordItem.DeviceDisplayNameBindingTarget, language, utils);
			string pathCodeLine = utils.MakeConstantOrVarExpr(this, DeployIosAppRecordItem.ArchivePathBindTarget, StringTools.MakeStringLiteral(ArchivePath, language));
			string appIdCodeLine = utils.MakeConstantOrVarExpr(this, AppIdBindTarget, StringTools.MakeStringLiteral(AppId, language));

			if (InstrumentationOptions.Instrument)
			{
				string optionsDeclStart = language == CodeGenLanguage.VBNet ? "With " : String.Empty;
				string optionsDeclIdent = language == CodeGenLanguage.VBNet ? "." : String.Empty;
				string instrumentationOptionsCodeLine = "new " + typeof(InstrumentIpaOptions).FullName + "() " + optionsDeclStart + "{ ";

				foreach(PropertyInfo pi in InstrumentIpaOptions.ReflectedProperties)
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

							if(pi.PropertyType == typeof(Duration))
							{
								valStr = "Duration.Parse(" + StringTools.MakeStringLiteral(valStr, language) + ")";
							}
							else if(pi.PropertyType == typeof(CodeDirectoryVersion))
							{
								valStr = pi.PropertyType.FullName + "." + valStr;
							}
						}

						instrumentationOptionsCodeLine += optionsDeclIdent + pi.Name + " = " + valStr + ", ";
					}
				}
				// remove trailing ", "
				instrumentationOptionsCodeLine = instrumentationOptionsCodeLine.Remove(instrumentationOptionsCodeLine.Length - ", ".Length, ", ".Length);

				instrumentationOptionsCodeLine += " }";

				//add the code line
				newLines.Add(new string[] { "Host.Local", "InstrumentAndDeployIosApp", utils.MakeArgumentsExpr(deviceCodeLine, pathCodeLine, appIdCodeLine, instrumentationOptionsCodeLine) });
			}
			else
			{

				//add the code line
				newLines.Add(new string[] { "Host.Local", "DeployIosApp", utils.MakeArgumentsExpr(deviceCodeLine, pathCodeLine, appIdCodeLine) });
			}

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
			string tag = (string)subItem.Tag;

			if (tag == FieldTagDevice)
			{
				return controlFactory.CreateDeviceSelectionControl(DynamicDeviceNameRecordItem.DeviceDisplayNameBindingTarget, DeviceDisplayName, subItem, this, RemotePlatform.Ios);
			}
			else if (tag == FieldTagArchivePath)
			{
				CaseInsensitiveString varName = GetBoundVariableName(ArchivePathBindTarget);
				return controlFactory.CreateCustomEditComboBox(ArchivePath, varName, subItem.Bounds, true, null, (s, e) =>
				{
					args.OnFileComboClick(s, "iOS App Archives (*.ipa)|*.ipa|All Files (*.*)|*.*");
				});
			}
			else if (tag == FieldTagAppId)
			{
				CaseInsensitiveString varName = GetBoundVariableName(AppIdBindTarget);

				return controlFactory.CreateEditComboBox(AppId, varName, subItem.Bounds, new List<string>(), true, false);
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

			retCells.FreeCell0 = CreateDeviceCell(FieldTagDevice, DeviceDisplayNameBindingTarget, owner, variableColor);

			ListViewItem.ListViewSubItem cell = RecordItemHelpers.CreateSubItem(owner, FieldTagArchivePath, ArchivePath, ArchivePathBindTarget, this, variableColor);
			retCells.FreeCell1 = cell;

			cell = RecordItemHelpers.CreateSubItem(owner, FieldTagAppId, AppId, AppIdBindTarget, this, variableColor);
			retCells.FreeCell2 = cell;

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
				case FieldTagDevice:
					RecordItemHelpers.UpdateRecordItemProperty<DeployIosAppRecordItem, string>(this, editorText, DynamicDeviceNameRecordItem.DeviceDisplayNameBindingTarget, selectedVariable, (o, v) => o.DeviceDisplayName = v);
					break;

				case FieldTagArchivePath:
					RecordItemHelpers.UpdateRecordItemProperty<DeployIosAppRecordItem, string>(this, editorText, ArchivePathBindTarget, selectedVariable, (o, v) => o.ArchivePath = v);
					break;

				case FieldTagAppId:
					RecordItemHelpers.UpdateRecordItemProperty<DeployIosAppRecordItem, string>(this, editorText, AppIdBindTarget, selectedVariable, (o, v) => o.AppId = v);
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
			return new ColumnHeaders(ArgumentDisplayNameDeviceDisplay, "App archive", "App ID");
		}

		internal override LongHash AppendChangeStateHash(LongHash hash)
		{
			base.AppendChangeStateHash(hash)
				.Add(DeviceDisplayName)
				.Add(ArchivePath)
				.Add(AppId);
			return InstrumentationOptions.AppendChangeStateHash(hash);
		}
	}
}
