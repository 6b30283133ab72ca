/*
 * Builds the in-place editor control that sits over one cell of the recorder's list view, and
 * handles the dialogs those editors open. CreateEditorControl tests the record item's type and the
 * cell's string tag in a fixed order and returns the first control that matches, or null. The
 * click handlers (repository item selector, image location, image validation, file browse,
 * argument editor, key assistants) work on the row from GetSelectedItem. They write results back
 * through UpdateValuesFromEditorControl or refresh the list, and most of them raise
 * OnRecordingChanged. repoSelectorSelectedItem is state shared between handlers: the selector's
 * RepositoryItemSelected event sets it, and the repository label handler reads it once the dialog
 * closes with OK.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Reporting;
using Ranorex.Core.Repository;
using Ranorex.Core.Resolver;
using static Ranorex.Core.RxTelemetry;
using static Ranorex.Core.RxTelemetry.Events;
using System.Drawing.Design;
using Ranorex;
using Ranorex.Controls.Infrastructure;
using Aga.Controls.Tree.NodeControls;
using static Ranorex.Core.RxTelemetry.Events.ImageValidationDialog;
using Mode = Ranorex.Core.Recorder.ImageSelectionEditorMode;

namespace Ranorex.Controls {
    public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent {
        /// <summary>
        /// The branches run top to bottom and the first match wins, so reordering them changes
        /// which editor a cell gets. A tag that a branch does not handle falls through to the later
        /// checks, ending in the IRecordItem fallback or null. isDefaultControl starts out false,
        /// and only some branches set it to true. The cast throws if the sub-item's Tag is not a
        /// string.
        /// </summary>
        private Control CreateEditorControl(RecordItem ri, ListViewItem.ListViewSubItem subItem, out bool isDefaultControl) {
            isDefaultControl = false;
            var tag = (string)subItem.Tag;

            var eri = ri as ElementRecordItem;
            if(eri != null) {
                RepositoryEntry entry;
                // The label and the out entry are computed for every ElementRecordItem, even when
                // the tag is not "repoitemname". The entry is only used to pick the icon.
                var repoItemName = ItemRecorderUtil.CreateRepoItemNameLabel(eri, out entry);
        
                if(tag == "repoitemname") {
                    // Clicking this label opens the repository item selector through
                    // labelExt_RepoItemSelector_Clicked.
                    return controlFactory.CreateLabelImgExt(RepositoryEntry.GetIcon(entry), repoItemName, subItem.Bounds, new EventHandler(labelExt_RepoItemSelector_Clicked) );
                }
            }

            var mri = ri as MouseRecordItem;
            if(mri != null) {
                if(tag == "action") {
                    // The combo lists every MouseAction name and shows the current action as its
                    // text.
                    return controlFactory.CreateEditComboBox(mri.Action.ToString(), null, subItem.Bounds, Enum.GetNames(typeof(MouseAction)), false, true);
                }
                // A MouseWheel action gets no button editor. The "button" tag then falls through
                // to the later checks.
                if(tag == "button" && mri.Action != MouseAction.MouseWheel)
                    return controlFactory.CreateEditComboBox(mri.Button.ToString(), null, subItem.Bounds, Enum.GetNames(typeof(MouseButtons)), false, true);

                if (tag == "location") {
                    // With no screenshot name, the location is edited as text. It shows
                    // ElementLocation when Info is present, and otherwise the screen location
                    // wrapped in a Location. Variable binding is offered only when Info is
                    // present, because the last argument is mri.Info != null.
                    if (mri.ImageBasedLocation.ScreenshotName == null) {
                        var v = (mri.Info != null ? mri.ElementLocation : new Location(mri.ScreenLocation)).ToString();
                        var boundVar = mri.Info != null ? ri.GetBoundVariableName("ElementLocation") : null;
                        return controlFactory.CreateEditComboBox(v, boundVar, subItem.Bounds, Ranorex.Location.LocationConverter.CustomStandardValues, mri.Info != null);
                    }
                    
                    // An image-based location is shown as a label with the screenshot name, and
                    // clicking it opens the image selection dialog.
                    return controlFactory.CreateLabelExt(mri.ImageBasedLocation.ScreenshotName, subItem.Bounds, labelExt_ImageLocation_Clicked );
				}
            }

            var mwri = ri as MouseWheelRecordItem;
            if(mwri != null) {
                // The orientation choices are the Windows Forms Orientation names, and the current
                // value is shown through ValueConverter's friendly string.
                if(tag == "orientation")
                    return controlFactory.CreateEditComboBox(ValueConverter.ToFriendlyString(mwri.Orientation), null, subItem.Bounds, Enum.GetNames(typeof(System.Windows.Forms.Orientation)), false, true);
                if(tag == "delta") {
                    var boundVar = ri.GetBoundVariableName("Delta");
                    // Delta can be bound to a variable under the property name "Delta". No list of
                    // standard values is offered.
                    return controlFactory.CreateEditComboBox(ValueConverter.ToFriendlyString(mwri.Delta), boundVar, subItem.Bounds, null, true);
                }
            }

            var kri = ri as KeyboardRecordItem;
            if(kri != null) {
                if(tag == "action")
                    return controlFactory.CreateEditComboBox(kri.Action.ToString(), null, subItem.Bounds, Enum.GetNames(typeof(KeyAction)), false, true);
                if(tag == "keycode") {
                    // The KeyStrokeAssistant is created with the item's KeyData so that its
                    // CurrentValue supplies the combo's starting text.
                    var ksa = new KeyStrokeAssistant{ CurrentKey = kri.KeyData};
                    var boundVar = ri.GetBoundVariableName("KeyData");
                    var customCb = controlFactory.CreateCustomEditComboBox(ksa.CurrentValue, boundVar, subItem.Bounds, true, ksa, 
                            new EventHandler( (sender, args) => { 
                                    ksa.OkClicked += ksa_OkClicked;
                                    ksa.CloseClicked += ksa_CloseClicked;
                                    ksa.CurrentKey = kri.KeyData;
                                } ) ) as ComboBoxExt;
                    // ksa_OkClicked uses OwnerControl to get from the assistant (the event sender)
                    // back to this combo.
                    ksa.OwnerControl = customCb;
                    isDefaultControl = true;
                    return customCb;
                }

            }

            var krsi = ri as KeyboardSequenceRecordItem;
            // This tag is "KeySequence" with capitals. The == comparison is exact, so the case has
            // to match the column's tag.
            if (krsi!=null && tag=="KeySequence") {
                var ksa = new KeySequenceAssistant();
                var boundVar = ri.GetBoundVariableName("KeySequence");
                var customCb = controlFactory.CreateCustomEditComboBox(krsi.KeySequence, boundVar, subItem.Bounds, true, ksa, 
                        new EventHandler( (a,b) => { } ) ) as ComboBoxExt;
                ksa.OwnerControl = customCb;

                // The combo text is masked when the item reports that the KeySequence property
                // should be masked, and shown normally otherwise.
                if (krsi.ShouldMaskProperty(tag))
                {
                    PasswordCharacterForUiControls.ShowPasswordCharacters(customCb.ComboBox);
                }
                else
                {
                    PasswordCharacterForUiControls.ShowNormalCharacters(customCb.ComboBox);
                }

                // When the sequence is bound to a variable, the assistant starts from the item's
                // stored KeySequence rather than the text the combo displays.
                ksa.CurrentSequence = boundVar != null ? krsi.KeySequence : customCb.ComboBox.Text;
                // Each time the drop-down opens, a new assistant is built, installed as DropDown
                // and hooked to the handlers. Editing therefore always starts from the current
                // sequence or text, not from an earlier session.
                customCb.BeforeDropDown += new EventHandler( (object sender, EventArgs args) => { 
                        ksa = new KeySequenceAssistant { OwnerControl = customCb };
                        customCb.DropDown = ksa;
                        ksa.OkClicked += new EventHandler(ksa_OkClicked);
                        ksa.CloseClicked += ksa_CloseClicked;
                        ksa.CurrentSequence = boundVar != null ? krsi.KeySequence : customCb.ComboBox.Text;
                    } );
                isDefaultControl = true;
                return customCb;
            }

            var vri = ri as ValidationRecordItem;
            if(vri != null) {
                if(tag == "action") {
                    // Among validation editors, only the action combo sets the default flag.
                    isDefaultControl = true;
                    return controlFactory.CreateEditComboBox(vri.Action.ToString(), null, subItem.Bounds, Enum.GetNames(typeof(ValidationAction)), false, true);
                }

                // The five value-validation actions share the matchname and matchvalue editors.
                // Image and other actions skip this block.
                if(vri.Action == ValidationAction.ValueValidation
                   || vri.Action == ValidationAction.XPathValueValidation
                   || vri.Action == ValidationAction.RegexValueValidation
                   || vri.Action == ValidationAction.ExactValueValidation
                   || vri.Action == ValidationAction.WarnValueValidation) {
                    if(tag == "matchname") {
                        var boundVar = ri.GetBoundVariableName("MatchName");
                        // Four fixed state names are merged with the attribute names read from the
                        // item's Info, and the combined list is sorted as a whole.
                        var list = new List<CaseInsensitiveString> {"Enabled", "HasFocus", "Valid", "Visible"};
                        list.AddRange(CurrentRecordTable.GetAttributeNamesFromInfo(vri.Info, false, true) );
                        list.Sort();
                        return controlFactory.CreateEditComboBox(vri.MatchName, boundVar, subItem.Bounds, list, true);
                    }

                    if(tag == "matchvalue") {
                        var boundVar = ri.GetBoundVariableName("MatchValue");
                        // A null MatchValue is displayed as NullValueString. The NullValueWrapper
                        // choice is offered only for ValueValidation and XPathValueValidation, and
                        // the other three actions get no list.
                        return controlFactory.CreateEditComboBox(vri.MatchValue ?? ValidationRecordItem.NullValueString, boundVar, subItem.Bounds, 
                                (vri.Action == ValidationAction.ValueValidation || vri.Action == ValidationAction.XPathValueValidation)  ?  new object[]{ new NullValueWrapper() } : null, true);
                    }
                }

                if(vri.Action == ValidationAction.ImageValidation ||
                   vri.Action == ValidationAction.ImageMismatchValidation) {
                    // The screenshot label appears only if the item binds to an entry in the
                    // record table's repository. Otherwise the tag falls through.
                    if(tag == "screenshotname" && vri.BindToRepository(recordTable.Repository) != null) {
                        return controlFactory.CreateLabelExt(vri.ImageBasedLocation.ScreenshotName, subItem.Bounds,
                                                             labelExt_ImageValidation_Clicked);
                    }
                }
            }

            var gri = ri as GetValueRecordItem;
            if(gri != null) {
                if(tag == "attrname") {
                    isDefaultControl = true;
                    // The combo lists attribute names from the item's Info. Note that the SetValue
                    // branch below passes true where this one passes false.
                    return controlFactory.CreateEditComboBox(gri.AttributeName, null, subItem.Bounds, CurrentRecordTable.GetAttributeNamesFromInfo(gri.Info, false, true), false);
                }
                
                if(tag == "varname") {
                    // The variable name shown goes through VarNameConverter together with the item
                    // itself.
                    return controlFactory.CreateEditComboBox(ItemRecorderUtil.VarNameConverter.ToString(gri.VariableName, gri), null, subItem.Bounds, null, true, true);
                }

                if(tag == "captureregex")
                    return controlFactory.CreateEditTextBox(gri.CaptureRegex ?? string.Empty, subItem.Bounds);
            }

            var sri = ri as SetValueRecordItem;
            if(sri != null) {
                if(tag == "attrname") {
                    isDefaultControl = true;
                    var list = CurrentRecordTable.GetAttributeNamesFromInfo(sri.Info, true, true);
                    // Date/time entries are appended when the item already has a DateTimeValue or
                    // its attribute type is named "DateTime".
                    if (sri.DateTimeValue != null || sri.AttributeType.Name == "DateTime")
                    {
                        list.AddRange(GetDateTimeList());
                    }
                    return controlFactory.CreateEditComboBox(sri.AttributeName, null, subItem.Bounds, list, false, true);
                }
  
                if(tag == "AttributeValue") {
                    var boundVar = ri.GetBoundVariableName("AttributeValue");
                    // A null AttributeValue is shown as NullValueString, and the NullValueWrapper
                    // choice is always offered. Masking follows the same rule as the key sequence.
                    var customCtrl = controlFactory.CreateEditComboBox(sri.AttributeValue ?? ValidationRecordItem.NullValueString, boundVar, subItem.Bounds, new object[]{ new NullValueWrapper()}, true);

                    if (sri.ShouldMaskProperty(tag))
                    {
                        PasswordCharacterForUiControls.ShowPasswordCharacters(customCtrl as System.Windows.Forms.ComboBox);
                    }
                    else
                    {
                        PasswordCharacterForUiControls.ShowNormalCharacters(customCtrl as System.Windows.Forms.ComboBox);
                    }

                    return customCtrl;
                }
            }

            InvokeActionRecordItem iari = null;
            // iari is assigned inside the condition, so the cast only happens for the "actionname"
            // tag.
            if(tag == "actionname" && (iari = ri as InvokeActionRecordItem) != null) {
                isDefaultControl = true;
                var list = CurrentRecordTable.GetFilteredActionsFromInfo(iari.Info, true);
                Control ctrl;
                VarComboBox vcb;
                // Items whose arguments are browsable get a combo with an "Args..." button that
                // opens the argument editor. Other items get a plain VarComboBox, which serves as
                // both the returned control and vcb.
                if (((IArguments)ri).IsBrowsable) {
                    ctrl = controlFactory.CreateCustomEditComboBox(iari.ActionName, null, subItem.Bounds, list, false,
                                                              null, labelExt_EditArgsClicked, "Name", "Args...");
                    vcb = ((ComboBoxExt) ctrl).ComboBox;
                } else {
                    ctrl = vcb =
                    (VarComboBox)controlFactory.CreateEditComboBox(iari.ActionName, null, subItem.Bounds, list, false, false, "Name");
                }
                // The current action is preselected when it is in the filtered list and the
                // control is the wrapped combo.
                if(iari.Action != null && list.Contains(iari.Action) && ctrl is ComboBoxExt)
                    ((ComboBoxExt) ctrl).ComboBox.SelectComboItem(iari.Action.ToString());
                // This second selection requires the stored action name to equal the action's
                // Name. In the browsable case vcb is the inner combo of ctrl, so both selections
                // can hit the same combo.
                if(iari.Action != null && iari.ActionName == iari.Action.Name && list.Contains(iari.Action))
                    vcb.SelectComboItem(iari.Action.ToString());
                return ctrl;
            }

            var liri = ri as LoggingRecordItem;
            if(liri != null) {
                if(tag == "action") {
                    return controlFactory.CreateEditComboBox(liri.Action.ToString(), null, subItem.Bounds, Enum.GetNames(typeof(ReportAction)), false, true);
                }
                if(tag == "message") {
                    isDefaultControl = true;
                    var boundVar = ri.GetBoundVariableName("Message");
                    return controlFactory.CreateEditComboBox(liri.Message, boundVar, subItem.Bounds, null, true);
                }
                if(tag == "level") {
                    return controlFactory.CreateEditComboBox(liri.ReportLevel.ToString("h"), null, subItem.Bounds, ReportLevel.StandardValues, false);
                }
            }

            var areri = ri as IArguments;
            if(areri != null) {
                // The helper maps the tag to one of the item's arguments. A null result means the
                // column is not an argument, and the code continues below.
                var arg = ItemRecorderUtil.GetArgFromTagName(tag, areri);
                if(arg != null) {
                    Control ctrl = null;
                    
                    // Arguments whose value type is a repository entry get the same icon-and-label
                    // selector as the repoitemname column.
                    if (arg.IsValueTypeOfRepoEntry) {
                        RepositoryEntry entry;
                        var repoItemName = ItemRecorderUtil.CreateRepoItemNameLabel(arg, out entry);
                        
                        ctrl = controlFactory.CreateLabelImgExt(RepositoryEntry.GetIcon(entry), repoItemName, subItem.Bounds, new EventHandler(labelExt_RepoItemSelector_Clicked) );
                    } else {
                        var list = new List<string>();

                        string v;
                        // The list is built as the bound value formatted with "G" (only when bound
                        // and convertible), then the type's default string, then its standard
                        // values. For example, a bound argument holding 5 yields "5", then the
                        // default string, then any standard values.
                        if (arg.IsBound && arg.TryGetConvertedOrDefaultStringValue(arg.Value, out v, "G")) {
                            list.Add(v);
                        }

                        string defaultVal = ValueConverter.ToDefaultString(arg.ValueType);
                        
                        list.Add(defaultVal);
                        list.AddRange(GetStandardStringValues(arg.ValueType));
                        
                        var vcb = (VarComboBox) controlFactory.CreateEditComboBox(arg.DisplayValue, arg.BoundVariableName, subItem.Bounds, list, true);

                        // When the user creates a new variable from this combo, a proposed default
                        // that cannot be converted to the argument's type is swapped for the
                        // type's default. The value is then normalized by a FromString/ToString
                        // round trip.
                        vcb.ShowingAddVariableForm += (sender, args) => {
                                                              object convertedvalue;
                                                              if (!ValueConverter.TryFromString(args.InitalDefaultValue, arg.ValueType, out convertedvalue)) {
                                                                  args.InitalDefaultValue = defaultVal;
                                                              }
                                                              args.InitalDefaultValue = ValueConverter.ToString(ValueConverter.FromString(args.InitalDefaultValue, arg.ValueType));
                                                          };

                        ctrl = vcb;

						object value;
						// Handle current argument value in case of variables denoted by "{var:myargname}". 
						// If the value cannot be converted to the expected type, we remove it from the list to avoid validation errors.
                        if (!String.IsNullOrEmpty(subItem.Text) && !ValueConverter.TryFromString(subItem.Text, arg.ValueType, out value))
                        {
                            // Remove only drops an item equal to the cell text, so the other list
                            // entries are kept.
                            vcb.Items.Remove(subItem.Text);
                        }
                    }
                    return ctrl;
                }
            }
            
            var regri = ri as IReturnVariable;
            // returnField is compared against the tag. A void return type ends the search with no
            // editor, so later branches never see this tag.
            if (tag == returnField && regri != null)
            {
                if (regri.ReturnType == typeof(void))
                    return null;
             
                isDefaultControl = true;
                // The bound variable is looked up under the property name stored in
                // ReturnValueTarget, not under a fixed name.
                var boundVar = ri.GetBoundVariableName(regri.ReturnValueTarget);
                return controlFactory.CreateEditComboBox(regri.ReturnVariable.ToString(), boundVar, subItem.Bounds, null, true, true);
            }
            // Every item type can have its comment edited here. The fallback below excludes
            // "comment", so this is its only editor.
            if(tag == "comment")
                return controlFactory.CreateEditTextBox(ri.Comment, subItem.Bounds);

            if(tag == "time" && ri is DelayRecordItem) {
                BrowsableAttribute browsable;
                // The Duration editor is shown unless the property carries a Browsable attribute
                // set to false. A missing attribute counts as browsable. Variable binding is
                // allowed only for ExplicitDelayRecordItem.
                if (!TryGetPropertyAttribute(ri, "Duration", out browsable) || browsable.Browsable) {
                    var boundVar = ri.GetBoundVariableName("Duration");
                    return controlFactory.CreateEditComboBox(((DelayRecordItem)ri).Duration.ToString("G"), boundVar, subItem.Bounds,
                                                             Ranorex.Duration.DurationConverter.CustomStandardValues, ri is ExplicitDelayRecordItem);
                }
            }
            
            var reri = ri as IRecordItem;
            // As a last step, the item builds its own editor from the bundled handlers and sets
            // isDefaultControl itself. The "displayname" and "comment" tags are never handed to
            // the item.
            if(reri != null && tag != "displayname" && tag != "comment") {
                var creationArgs = new ExtendedCreateControlArgs {
                    LabelExtImageLocationClickedHandler = labelExt_ImageLocation_Clicked,
                                OnFileComboClick = OnFileComboClick,
                                UpdateAllRecorderItems = () => {
                                                             // This callback redraws every row, re-creates the
                                                             // editors for the current selection, and marks the
                                                             // recording as changed.
                                                             lvItems.UpdateAllItems();
                                                             ShowListViewItemEditors(GetSelectedItem());
                                                             OnRecordingChanged(true);
                                                         },
                                CreateCustomCommandWrapper = CreateCustomCommandWrapper(reri, subItem),
                                LabelExtArgsClickedHandler = labelExt_EditArgsClicked};

                return reri.CreateEditorControl(tag, subItem, controlFactory, out isDefaultControl, creationArgs);
            }
            return null;
        }

        private void labelExt_EditArgsClicked(object sender, EventArgs e)
        {
            // This assumes a row is selected and its Tag implements IArguments. Otherwise the cast
            // or the member access throws.
            IArguments ri = (IArguments)GetSelectedItem().Tag;
            var editor = new RecordItemArgumentsCollectionEditor(ri);
            PropertyDescriptor propDesc = new RecordItemArgumentsPropertyDescriptor(ri);
            if (propDesc != null) {
                var argsServiceProvider = new RecordItemArgsServiceProvider(ri, propDesc);
                var newArgs = ri.Arguments;
                if (editor.EditValue(argsServiceProvider, argsServiceProvider, ri.Arguments) != newArgs) {//Ensures changes made during edit aren't overriden by old value if Ok is pressed
                    // A different collection object coming back from the editor means the
                    // arguments changed. The editors are then hidden and the list is rebuilt from
                    // the record table.
                    HideListViewItemEditors(false);
                    UpdateListFromRecordTable(true);
                }
            }
        }

        private void OnFileComboClick(object sender, String fileFilters)
        {
            // Forwards to the full overload with no action to run after the update.
            OnFileComboClick(sender, fileFilters, null);
        }

        private object CreateCustomCommandWrapper(IRecordItem ri, ListViewItem.ListViewSubItem subitem)
        {
            var ucri = ri as UserCodeRecordItem;
            if (ucri == null)
            {
                return null;
            }
            // The wrapper appears as a combo entry made of the resource text plus an ellipsis, and
            // the callback runs when that entry is chosen.
            return new VarComboBox.CustomCommandValueWraper(Ranorex.Controls.Properties.Resources.SelectFromLibrary + "…",
                () =>
                {
                    // If the user makes no selection, the item's current MethodInfo is used. When
                    // both are null, nothing changes.
                    var selectedInfo = GetMethodSelectionFromUser(false) ?? ucri.MethodInfo;

                    if(selectedInfo == null)
                    {
                        return;
                    }

                    // Looks up the editor currently placed on the sub-item captured when the
                    // wrapper was created. Nothing happens unless that editor is a ComboBoxExt.
                    var editorControlInfo = editorControls.Find(m => m.SubItem == subitem);
                    var combo = editorControlInfo.Ctrl as ComboBoxExt;

                    if (combo == null)
                    {
                        return;
                    }

                    // The method's ValueWrapper is added only if it is missing, which prevents
                    // duplicate entries. It is then selected by its string form.
                    if (!combo.ComboBox.Items.Contains(selectedInfo.ValueWrapper))
                    {
                        combo.ComboBox.Items.Add(selectedInfo.ValueWrapper);
                    }
                    combo.ComboBox.SelectComboItem(selectedInfo.ValueWrapper.ToString());
                });
        }

        private void OnFileComboClick(object sender, String fileFilters, Action<RecordItem> afterUpdateAction)
        {
            // The sender must be a Button whose Parent is the ComboBoxExt, otherwise the cast
            // throws.
            ComboBoxExt parent = (ComboBoxExt)((sender as System.Windows.Forms.Button).Parent);
            OpenFileDialog dialog = new OpenFileDialog
                                {
                                    RestoreDirectory = true,
                                    Filter = fileFilters, 
                                    FilterIndex = 0
                                };
            // Only OK writes the file name into the combo, pushes it into the selected record
            // item, and then runs the optional action.
            if (dialog.ShowDialog(this) == DialogResult.OK)
            {
                parent.ComboBox.Text = dialog.FileName;
                var tempLvItem = GetSelectedItem();
                if (tempLvItem != null)
                {
                    var selectedRecordItem = (RecordItem)tempLvItem.Tag;
                    UpdateValuesFromEditorControl(selectedRecordItem, parent);
                    if (afterUpdateAction != null)
                    {
                        afterUpdateAction.Invoke(selectedRecordItem);
                    }
                }
            }
        }

        private void labelExt_RepoItemSelector_Clicked(object sender, EventArgs e) {
            var tempLvItem = GetSelectedItem();
            if(tempLvItem == null)
                return;

            var repoLabel = (LabelExt)sender;
			// The label's Tag names the property being edited. The helper resolves it to an
			// IBindToRepository on the selected row, and a null result means the click is ignored.
			var ribtr = ItemRecorderUtil.GetIBindToRepositoryFromTagName(tempLvItem, (string)repoLabel.Tag);
            if(ribtr != null) {
                var selectedItem = ribtr.BindToRepository();
                var riditf = new RepositoryItemSelectorForm { 
                    Repository = CurrentRepository, 
                    SelectedItem = selectedItem,
                    Tag = sender
                };
                // The event handler stores the choice in repoSelectorSelectedItem, which is read
                // below after OK.
                riditf.RepositoryItemSelected += repoSelector_RepositoryItemSelected;
                repoLabel.ExtDialog = riditf;
                var retDiag = riditf.ShowDialog(this);
                if (retDiag == DialogResult.OK)
                {
                    // With no item chosen, the label shows "(No item)". The record item is updated
                    // from the label afterwards.
                    repoLabel.Label.Text = repoSelectorSelectedItem != null 
                                       ? repoSelectorSelectedItem.Name 
                                       : "(No item)";
                    UpdateValuesFromEditorControl((RecordItem) (tempLvItem.Tag), repoLabel);
                } else {
					// On cancel, the dialog's SelectedItem is reset to the binding that was
					// current before it opened.
					riditf.SelectedItem = selectedItem;
				}
            }
        }

        private void labelExt_ImageLocation_Clicked(object sender, EventArgs e)
        {
            var labelExt = (LabelExt)sender;
            var selectedItem = GetSelectedItem();

            if (selectedItem != null)
            {
                // The `as` cast passes null when the selected row is not an ElementRecordItem.
                var dialog = new ImageSelectionEditorForm(selectedItem.Tag as ElementRecordItem, Mode.ClickLocation);
                dialog.OkClicked += dialogExt_OkClicked;
                dialog.Tag = labelExt;
                labelExt.ExtDialog = dialog;
                var result = dialog.ShowDialog(this);
                if (result == DialogResult.OK) {
                    RxTelemetry.Client.Track(ImageValidationDialog.ImageReplaced(Mode.ClickLocation.ToString(), DialogOrigin.LocationPicker));
                }
                // The recording and the repository are flagged as changed whatever the dialog
                // result was.
                OnRecordingChanged(true);
				this.RepositoryEditor.RaiseRepositoryChanged(false, true);
			}
        }
        
        private void labelExt_ImageValidation_Clicked(object sender, EventArgs e) {
            var labelExt = (LabelExt)sender;

            var selectedItem = GetSelectedItem();
            // The type pattern also covers a missing selection, because ?. yields null and the
            // test then fails.
            if (selectedItem?.Tag is ValidationRecordItem) {
                var dialog = new ImageSelectionEditorForm((ValidationRecordItem)selectedItem.Tag, Mode.Validation);
                dialog.OkClicked += dialogExt_OkClicked;
                labelExt.ExtDialog = dialog;
                dialog.Tag = labelExt;
                var result = dialog.ShowDialog(this);
                if (result == DialogResult.OK) {
                    RxTelemetry.Client.Track(ImageValidationDialog.ImageReplaced(Mode.Validation.ToString(), DialogOrigin.LocationPicker));
                }
                OnRecordingChanged(true);
				this.RepositoryEditor.RaiseRepositoryChanged(false, true);
			}
        }

        /// <summary>
        /// Runs on OK in the image selection dialog. The dialog's Tag holds the label assigned by
        /// the click handlers, and the label takes the item's new screenshot name. The list, the
        /// editors, the recording state and the repository editor are refreshed even when no row is
        /// selected.
        /// </summary>
        private void dialogExt_OkClicked(object sender, EventArgs e) {
            var item = GetSelectedItem();
            if(item != null) {
                var dialog = (ImageSelectionEditorForm)sender;
                var labelExt = (LabelExt) dialog.Tag;
                labelExt.Label.Text = ((ElementRecordItem)item.Tag).ImageBasedLocation.ScreenshotName;
            }
            lvItems.UpdateAllItems();
            ShowListViewItemEditors(item);
            OnRecordingChanged(true);
			this.RepositoryEditor.UpdateContent();
		}

        private void repoSelector_RepositoryItemSelected(object sender, EventArgs e) {
            var repoSelector = (RepositoryItemSelectorForm) sender;
            // This stores the selection in the shared field that labelExt_RepoItemSelector_Clicked
            // reads after OK.
            repoSelectorSelectedItem = repoSelector.SelectedItem;
        }

        /// <summary>
        /// Serves both key assistants. The sender leads back to the owning combo, whose DropDown
        /// type decides whether the sequence or the keystroke text is copied. The drop-down closes
        /// first, and the value is then written into the selected item.
        /// </summary>
        private void ksa_OkClicked(object sender, EventArgs e) {
            var ownerControl =  (ComboBoxExt) ((IOwnableDropDown)sender).OwnerControl;
            ownerControl.CloseDropDown();
            var ksaTemp = ownerControl.DropDown as KeySequenceAssistant; 
            if(ksaTemp != null)
                ownerControl.ComboBox.Text = ksaTemp.CurrentSequence;

            var ksaTemp2 = ownerControl.DropDown as KeyStrokeAssistant; 
            if(ksaTemp2 != null)
                ownerControl.ComboBox.Text = ksaTemp2.CurrentValue;

            var item = GetSelectedItem();
            if(item != null)     
                UpdateValuesFromEditorControl((RecordItem)item.Tag, ownerControl);
        }

        /// <summary>
        /// A bare VarComboBox is checked before a ComboBoxExt wrapper, and any other control yields
        /// null.
        /// </summary>
        private CaseInsensitiveString GetSelectedVariableName(Control editorControl) {
            var vcb = editorControl as VarComboBox;
            if(vcb != null)
                return vcb.GetSelectedVariableName();

            var ctrl = editorControl as ComboBoxExt;
            if(ctrl != null)
                return ctrl.ComboBox.GetSelectedVariableName();
            return null;
        }
    }
}
