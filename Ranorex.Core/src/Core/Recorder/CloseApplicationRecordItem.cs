/*
 * Represents a recorded step that closes an application, with a grace period. The application is
 * closed by its window, by killing its process, or by a process ID taken from a variable. The
 * chosen close method drives the rest: the default log message, whether a repository element is
 * required, which bindings are validated, which table cells and headers are shown, and which
 * Host.Current call is generated. Close method and grace period are written to and read from XML
 * and feed the change-state hash. The process ID is not written to XML here.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core.Controls;
using Ranorex.Core.Validation;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder;

/// <summary>
/// Provides the recording item used for closing a recorded application under test.
/// </summary>
public class CloseApplicationRecordItem : ElementRecordItem, IRecordItem, IValidationResultProvider {
    #region Constants

    /// <summary>
    /// XML element name that CreateXmlNode gives the node, replacing the base name.
    /// </summary>
    internal const string Tag = "closeapprecorditem";

    /// <summary>
    /// Grace period to save unsaved data, before an application gets closed (or killed).
    /// </summary>
    public const string GracePeriodTarget = "GracePeriod";
    /// <summary>
    /// Binding target for the process ID. It is used in validation, the editor cells, the message
    /// text and the generated code.
    /// </summary>
    private const string ProcessIDTarget = "ProcessID";

    /// <summary>
    /// The first two names are both XML attribute keys and editor field names; the process ID name
    /// is only an editor field name.
    /// </summary>
    private const string CloseMethodFieldName = "method";
    private const string GracePeriodFieldName = "graceperiod";
    private const string ProcessIDFieldName = "processid";

    /// <summary>
    /// Shared fragments of the default log messages.
    /// </summary>
    private const string ApplicationContainingText = "application containing item";
    private const string ClosingText = "Closing";

    #endregion

    #region Enums

    /// <summary />
    public enum AppCloseMethod {
        /// <summary />
        CloseWindow,
        /// <summary />
        KillProcess,
        /// <summary />
        CloseWindowByProcessID,
            /// <summary>
            /// Alias with the same value as CloseWindow, so every switch on the close method treats
            /// it exactly like CloseWindow.
            /// </summary>
            ByCloseMessage = CloseWindow
    }

    #endregion

    #region Constructors

    /// <summary />
    public CloseApplicationRecordItem(Duration duration, ElementInfo info,
                                     AppCloseMethod closeMethod, string comment,
                                     RecordTable owner)
        : base(duration, info, comment, owner, null, Rectangle.Empty) {
        // The grace period keeps its field default of Duration.Zero and ProcessID stays -1 until
        // set.
        this.closeMethod = closeMethod;
    }

    /// <summary />
    internal CloseApplicationRecordItem(XmlNode node, RecordTable owner)
        : base(node, owner) {
        // Missing attributes fall back to CloseWindow and a zero grace period. The process ID is
        // not read, so a loaded item starts with -1.
        this.closeMethod = node.Get("method", AppCloseMethod.CloseWindow);
        this.gracePeriod = node.Get("graceperiod", Duration.Zero);
    }

    /// <summary />
    protected CloseApplicationRecordItem(CloseApplicationRecordItem
        closeApplicationRecordItem)
        : base(closeApplicationRecordItem) {
        // Only close method and grace period are copied, so a clone starts with ProcessID -1.
        this.closeMethod = closeApplicationRecordItem.closeMethod;
        this.gracePeriod = closeApplicationRecordItem.gracePeriod;
    }

    #endregion Constructors

    #region Public interface

    /// <summary />
    public AppCloseMethod CloseMethod {
        get { return this.closeMethod; }
        set { this.closeMethod = value; }
    }

    /// <summary />
    [DisplayName("Close grace period")]
    public Duration GracePeriod {
        get { return this.gracePeriod; }
        set { this.gracePeriod = value; }
    }

    /// <summary />
    [DisplayName("Process ID")]
    public int ProcessID { get; set; } = -1;
    #endregion Public interface

    #region Internal stuff

    /// <summary />
    private AppCloseMethod closeMethod;

    /// <summary />
    private Duration gracePeriod = Duration.Zero;

    /// <summary />
    [Browsable(false)]
    public override string DisplayName {
        get { return "Close application"; }
    }

    /// <summary />
    [Browsable(false)]
    public override ImageSearchProperties ImageBasedLocation {
        get { return base.ImageBasedLocation; }
        // The setter discards the value, so an image-based location cannot be set on this item.
        set { }
    }

    /// <summary />
    public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs) {
        XmlNode node = base.CreateXmlNode(parent, withBlobs);
        // Renames the base node, then stores close method and grace period as converted strings.
        node.Name = Tag;
        node[CloseMethodFieldName] = ValueConverter.ToString(this.closeMethod);
        node[GracePeriodFieldName] = ValueConverter.ToString(this.gracePeriod);
        return node;
    }

    /// <summary />
    public override string ToString() {
        return string.Format("(CloseApp");
    }

    /// <summary />
    public override RecordItem Clone() {
        return new CloseApplicationRecordItem(this);
    }

    /// <summary />
    public override string GetDefaultMessage() {
        string result;
        // Picks the message by close method. For example, CloseWindow with repository item 'Calc'
        // gives the comment prefix followed by "Closing application containing item 'Calc'.".
        // Values outside the enum give an empty string.
        switch (closeMethod) {
            case AppCloseMethod.CloseWindow:
                result = GetCommentPrefixLine() + $"{ClosingText} {ApplicationContainingText} '{RepoItemMsgName}'.";
                break;
            case AppCloseMethod.KillProcess:
                result = GetCommentPrefixLine() + $"Killing {ApplicationContainingText} '{RepoItemMsgName}'.";
                break;
            case AppCloseMethod.CloseWindowByProcessID:
                // The process ID text comes from GetProcessIdVarString, which uses the bound
                // variable when there is one, else the ProcessID number.
                result = GetCommentPrefixLine() + "Closing application with Process ID bound to variable $" + GetProcessIdVarString() + ".";
                break;
            default:
                result = string.Empty;
                break;
        }
        return result;
    }

    /// <summary />
    public override void GetBindableTargetNames(IList<string> targets) {
        // Both targets are listed for every close method, even though only CloseWindowByProcessID
        // uses the process ID.
        targets.Add(ProcessIDTarget);
        targets.Add(GracePeriodTarget);
    }

    /// <summary />
    public override IValidationResult Validate() {
        // Extends the base result with a check that a grace period binding holds a Duration.
        CombinedValidationResult result = new CombinedValidationResult(base.Validate());
        ValidateBoundValue<Duration>(result, GracePeriodTarget);

        // Closing by process ID must use a variable, so this target is checked as a mandatory
        // binding only in that mode.
        if (closeMethod == AppCloseMethod.CloseWindowByProcessID) {
            ValidateMustBeBoundVariable(result, ProcessIDTarget);
        }

        return result;
    }

    /// <summary />
    public override bool IsElementRequired {
        // A repository element is needed for the window and kill methods, but not when closing by
        // process ID.
        get { return closeMethod != AppCloseMethod.CloseWindowByProcessID; }
    }

    internal override bool IsRepoBindingVisibleInUI {
        get { return closeMethod != AppCloseMethod.CloseWindowByProcessID; }
    }

    internal override Libs.LongHash AppendChangeStateHash(Libs.LongHash hash) {
        // The process ID does not contribute to the hash, so changing only it leaves the hash
        // unchanged.
        return base.AppendChangeStateHash(hash).Add(closeMethod).Add(gracePeriod);
    }

    #endregion Internal stuff

    private string GetProcessIdVarString() {
        // Uses the "{0}" format: a bound variable yields the variable expression, otherwise
        // ProcessID as text, e.g. "-1".
        return ExpressionGenerator.MakeConstantOrVarExpr(this, ProcessIDTarget, ProcessID.ToString());
    }

    #region Interface implementation

    GeneratedLinesResult IRecordItem.BuildRecordItemLines(List<string[]> itemLines, CodeGenLanguage language, ICodeGenerationUtils utils) {
        string elementVarExpr = utils.MakeAdapterExpr(this);
        // Window and kill modes cannot produce code without a linked repository item; process-ID
        // mode works without one.
        if (elementVarExpr == null && (closeMethod != AppCloseMethod.CloseWindowByProcessID)) {
            throw new RanorexException("Cannot generate CloseApplication action code because no repository item is linked to the action.");
        }

        string elementInfoVarExpr = utils.MakeItemInfoExpr(this);
        // Emits a report line naming the application before the close call.
        utils.AddReportLine(this, itemLines, StringTools.MakeStringLiteral("Application", language), elementInfoVarExpr);

        // first Arg
        string graceArg = utils.MakeConstantOrVarExpr(this, GracePeriodTarget, "Duration.Parse({0})", ExpressionGenerator.MakeDurationExpr(GracePeriod));
        // second Arg
        string processIdArg = utils.MakeConstantOrVarExpr(this, ProcessIDTarget, language == CodeGenLanguage.CSharp ? "int.Parse({0})" : "Integer.Parse({0})", ProcessID.ToString());

        // Each row holds receiver, method and argument list. CloseWindow passes element and grace
        // period, KillProcess passes only the element, and CloseWindowByProcessID passes process
        // ID and grace period. MakeArgumentsExpr drops the null entries, so CloseWindow gives
        // "elem, grace".
        itemLines.Add(
            new[] {
                "Host.Current",
                CloseMethod == AppCloseMethod.KillProcess ? "KillApplication" : "CloseApplication",
                ExpressionGenerator.MakeArgumentsExpr(
                        CloseMethod == AppCloseMethod.CloseWindowByProcessID ? null : elementVarExpr, // first additional ctor arg
                        CloseMethod == AppCloseMethod.CloseWindowByProcessID ? processIdArg : null,    // second additional ctor arg
                        CloseMethod == AppCloseMethod.KillProcess ? null : graceArg)                   // third additional ctor arg
            }
            );
        return GeneratedLinesResult.ManualGeneratedCodeLines(false);
    }

    /// <summary>
    /// Builds the inline editor for one table cell and reports whether it is the default control.
    /// The close method gets a combo of the enum names. Grace period and process ID get combos
    /// carrying their current variable binding. Unknown fields return null with isDefaultControl
    /// false.
    /// </summary>
    Control IRecordItem.CreateEditorControl(string fieldName, ListViewItem.ListViewSubItem subItem, IEditorControlFactory controlFactory, out bool isDefaultControl, ExtendedCreateControlArgs args) {
        isDefaultControl = false;

        switch (fieldName) {
            case CloseMethodFieldName:
                isDefaultControl = true;
                return
                    controlFactory.CreateEditComboBox(CloseMethod.ToString(), null,
                                                     subItem.Bounds,
                                                     Enum.GetNames(
                                                         typeof(AppCloseMethod)),
                                                     false, true);
            case GracePeriodFieldName:
                isDefaultControl = true;
                var gracePeriodBinding = GetBoundVariableName(GracePeriodTarget);
                return
                    controlFactory.CreateEditComboBox(GracePeriod.ToString("G"),
                                                     gracePeriodBinding,
                                                     subItem.Bounds,
                                                     Duration.DurationConverter.
                                                         CustomStandardValues,
                                                     true, false);

            case ProcessIDFieldName:
                isDefaultControl = true;
                var processIdBinding = GetBoundVariableName(ProcessIDTarget);
                return
                    controlFactory.CreateEditComboBox(ProcessID.ToString(),
                                                     processIdBinding,
                                                     subItem.Bounds,
                                                     null,
                                                     true, false);
            default:
                return null;
        }
    }

    /// <summary>
    /// The first cell always shows the close method. The remaining cells follow the same per-method
    /// layout as GetColumnHeaders, so values line up under their headers.
    /// </summary>
    RecordItemCells IRecordItem.FillRecordItem(ListViewItem owner, Color variableColor) {
        RecordItemCells result = new RecordItemCells();
        result.FreeCell0 = RecordItemHelpers.CreateSubItem(owner, CloseMethodFieldName, CloseMethod.ToString(), null, this, variableColor);
        switch (CloseMethod) {
            case AppCloseMethod.CloseWindow:
            case AppCloseMethod.KillProcess:
                result.FreeCell1 = RecordItemHelpers.CreateSubItem(owner, GracePeriodFieldName, GracePeriod.ToString(), GracePeriodTarget, this, variableColor);
                break;
            case AppCloseMethod.CloseWindowByProcessID:
                result.FreeCell1 = RecordItemHelpers.CreateSubItem(owner, ProcessIDFieldName, ProcessID.ToString(), ProcessIDTarget, this, variableColor);
                result.FreeCell2 = RecordItemHelpers.CreateSubItem(owner, GracePeriodFieldName, GracePeriod.ToString(), GracePeriodTarget, this, variableColor);
                break;
            default:
                // Values outside the enum cannot be laid out and throw.
                throw new NotSupportedException(CloseMethod.GetType() + "." + CloseMethod + " is not supported.");
        }
        return result;
    }

    /// <summary>
    /// Column order must match the cells produced by FillRecordItem.
    /// </summary>
    ColumnHeaders IRecordItem.GetColumnHeaders() {
        switch (CloseMethod) {
            case AppCloseMethod.CloseWindow:
            case AppCloseMethod.KillProcess:
                return new ColumnHeaders("Close method", "Grace period", string.Empty);
            case AppCloseMethod.CloseWindowByProcessID:
                return new ColumnHeaders("Close method", "Process ID", "Grace period");
            default:
                throw new NotSupportedException();
        }
    }

    /// <summary>
    /// Applies an edited cell value through RecordItemHelpers. The lambdas clear success and show a
    /// warning when the text does not parse. Unknown field names return false.
    /// </summary>
    bool IRecordItem.UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable) {
        bool success = true;
        switch (fieldName) {
            case CloseMethodFieldName:
                RecordItemHelpers.UpdateRecordItemProperty<CloseApplicationRecordItem, string>(this, editorText, null, selectedVariable,
                                                          (o, v) => { o.CloseMethod = ValueConverter.FromString<AppCloseMethod>(v); });
                break;
            case GracePeriodFieldName:
                RecordItemHelpers.UpdateRecordItemProperty<CloseApplicationRecordItem, string>(this, editorText, GracePeriodTarget, selectedVariable,
                                                          (o, v) => {
                                                              try {
                                                                  // Any exception from Duration.Parse is treated as
                                                                  // invalid input rather than propagated.
                                                                  o.GracePeriod = Duration.Parse(v);
                                                              } catch (Exception) {
                                                                  success = false;
                                                                  MessageBox.Show(
                                                                      "The string '" +
                                                                          editorText +
                                                                          "' is not a valid duration.",
                                                                      "Invalid Duration",
                                                                      MessageBoxButtons.
                                                                          OK,
                                                                      MessageBoxIcon.
                                                                          Warning);
                                                              }
                                                          });
                break;
            case ProcessIDFieldName:
                RecordItemHelpers.UpdateRecordItemProperty<CloseApplicationRecordItem, string>(this, editorText, ProcessIDTarget, selectedVariable,
                                                          (o, v) => {
                                                              int processId;
                                                              // TryParse keeps the old ProcessID on failure; a
                                                              // string like "12a" triggers the warning.
                                                              if (int.TryParse(v, out processId)) {
                                                                  o.ProcessID = processId;
                                                              } else {
                                                                  success = false;
                                                                  MessageBox.Show(
                                                                      "The string '" +
                                                                          editorText +
                                                                          "' is not a valid process ID.",
                                                                      "Invalid Process ID",
                                                                      MessageBoxButtons.
                                                                          OK,
                                                                      MessageBoxIcon.
                                                                          Warning);
                                                              }
                                                          });
                break;
            default:
                return false;
        }

        return success;
    }

    #endregion Interface implementation
}
