/*
 * Writes values edited in the recorder's per-row editor controls back into record items, then
 * refreshes the list view and the editors. UpdateValuesFromEditorControl reads the control's Tag
 * as a field key and, depending on the control type, a bound variable name, the text and the
 * selected item. It then runs a chain of type checks on the record item, and each check handles
 * the keys its type understands, either binding the property to the variable or converting and
 * assigning the text. Invalid input shows a warning and sets the editor action to Nothing, so the
 * editors are left as they are. After that, the selected row decides whether editors are rebuilt
 * or closed, while smaller helpers end editing, read converter values and attributes, and keep a
 * SetValue item's date-time parts in step with its stored date-time string.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Ranorex;
using Ranorex.Controls.Infrastructure;
using Ranorex.Core;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using ExceptionHelper = Ranorex.Libs.ExceptionHelper;

namespace Ranorex.Controls;
using DateTime = System.DateTime;

/// <summary>
/// ItemRecorder Control.
/// </summary>
public partial class ItemRecorder : UserControl, IEntriesSelectable, IReadOnlyCapable, IHasPropertyContent
{
    /// <summary>
    /// Updates all <see cref="IArguments"/>.
    /// </summary>
    /// <remarks>Is a client method.</remarks>
    public void UpdateIArgumentsItems()
    {
        // In read-only mode argument items are left untouched, so neither Refresh nor the row
        // update runs.
        if (IsReadOnly)
        {
            return;
        }

        foreach (ListViewItem item in lvItems.Items)
        {
            // Only rows whose Tag holds a record item that also implements IArguments are
            // refreshed; other rows, including rows with no Tag, are skipped.
            if (item.Tag is RecordItem ri
                && ri is IArguments iri)
            {
                iri.Refresh();
                // The row is redrawn right after Refresh so it shows the refreshed argument
                // values.
                lvItems.UpdateSingleItem(item, ri);
            }
        }
    }

    /// <summary>
    /// Selects and focusses the item at the given index.
    /// </summary>
    /// <param name="index">The index of the item to focus and select.</param>
    /// <remarks>Is a client method.</remarks>
    internal void FocusAndSelectRecordingItem(int index)
    {
        // The control itself is selected before the list view takes focus, so focus lands inside
        // this control; the index is then passed on as a one-element collection.
        Select();
        lvItems.Focus();
        SelectRecordingItems([index]);
    }

    /// <summary>
    /// Returns the currently selected item or <c>null</c> if no item is selected.
    /// </summary>
    /// <remarks>Is a client method.</remarks>
    internal ListViewItem? GetSelectedItem()
    {
        // With several rows selected, only the first selected item is returned.
        return (lvItems.SelectedItems.Count > 0) ? lvItems.SelectedItems[0] : null;
    }

    /// <summary>
    /// Updates the values of the given RecordItem <paramref name="ri"/> according
    /// to the <paramref name="editorControl"/> properties.
    /// </summary>
    /// <param name="ri">The RecordItem to update.</param>
    /// <param name="editorControl">Used as source control in which RecordItem values are updated.</param>
    /// <remarks>Is a client method.</remarks>
    internal bool UpdateValuesFromEditorControl(RecordItem ri, Control editorControl)
    {
        // Defaults to UpdateEditors, so after the update the editors for the selected row are
        // rebuilt.
        return UpdateValuesFromEditorControl(ri, editorControl, EditorAction.UpdateEditors);
    }

    /// <summary>
    /// Updates the values of the given RecordItem <paramref name="ri"/> according
    /// to the <paramref name="editorControl"/> properties.
    /// </summary>
    /// <param name="ri">The RecordItem to update.</param>
    /// <param name="editorControl">Used as source control in which RecordItem values are updated.</param>
    /// <param name="editorAction">Determines the action for editors (close editors or update editors).</param>
    /// <remarks>Is a client method.</remarks>
    internal bool UpdateValuesFromEditorControl(RecordItem ri, Control editorControl, EditorAction editorAction)
    {
        // Stays false unless a branch below accepts the edit; it is returned to the caller and
        // gates the row refresh and the recording-changed notification at the end.
        var changed = false;

        try
        {
            // The Tag is the field key matched against the literal keys below, such as "time" or
            // "action"; a Tag of another type throws InvalidCastException, which the outer catch
            // only logs, and a null Tag matches none of the literal keys.
            var tag = (string)editorControl.Tag!;
            // A non-null varName means the user picked a variable instead of typing a literal, and
            // the branches below then bind the property to that variable rather than parsing text.
            CaseInsensitiveString? varName = null;
            object? selectedItem = null;
            string? text = null;

            // save selected var name, if a combobox variable function is selected
            if (editorControl is VarComboBox varComboBox)
            {
                // VarComboBox and ComboBoxExt both supply a variable name, text and selected item;
                // a plain TextBox supplies only text, and any other control leaves all three null.
                varName = varComboBox.GetSelectedVariableName();
                text = editorControl.Text;
                selectedItem = varComboBox.SelectedItem;
            }
            else if (editorControl is ComboBoxExt combo)
            {
                varName = combo.ComboBox.GetSelectedVariableName();
                text = combo.ComboBox.Text;
                selectedItem = combo.ComboBox.SelectedItem;
            }
            else if (editorControl is TextBox)
            {
                text = editorControl.Text;
            }

            // parse record items
            /////////////////////////////////////////////////////////////               
            // HOOK: non arguments properties
            /////////////////////////////////////////////////////////////               

            // DelayRecordItem
            if (ri is DelayRecordItem delayDri && tag == "time")
            {
                // A literal duration goes through TrySetDuration; on failure a warning is shown
                // and editorAction becomes Nothing, so the list view is not refreshed and the
                // editors are neither rebuilt nor closed.
                if (varName == null)
                {
                    if (delayDri.TrySetDuration(text!))
                    {
                        changed = true;
                    }
                    else
                    {
                        MessageBox.Show("The string '" + text + "' is not a valid duration.", "Invalid Duration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        editorAction = EditorAction.Nothing;
                    }
                }
                else
                {
                    // Binding replaces the literal duration with the chosen variable.
                    ri.Bind("Duration", varName);
                    changed = true;
                }
            }

            // ElementRecordItem
            if (ri is ElementRecordItem elementRi && tag == "repoitemname" && ((LabelExt)editorControl).ExtDialog != null)
            {
                // The repository element editor is a LabelExt whose ExtDialog is the selector
                // form; SelectedItem is the chosen entry, and NoItemItemSelected means the user
                // explicitly chose no element.
                var ri_selector = (RepositoryItemSelectorForm)((LabelExt)editorControl).ExtDialog!;
                var entry = ri_selector.SelectedItem;
                if (entry != null)
                {
                    var newPath = entry.AbsolutePath;
                    if (newPath == null)
                    {
                        // for cases where it seems to be somehow possible that happens.
                        throw new RanorexException("Invalid repo entry selected.");
                    }
                    // Choosing the same entry id again changes nothing. A different id replaces
                    // the id and path and clears the cached element and the helper screenshot,
                    // including the image shown in the navigator, since they belong to the old
                    // element.
                    if (elementRi.Info != null)
                    {
                        if (elementRi.Info.Id != entry.Id)
                        {
                            elementRi.Info.Id = entry.Id;
                            elementRi.Info.Path = newPath;
                            elementRi.Info.Element = null;
                            elementRi.HelperScreenshot = null;
                            helperScreenshotNavigator.Image = null;
                            changed = true;
                        }

                    }
                    else
                    {
                        // An item without element info gets a new ElementInfo built only from the
                        // entry's path and id.
                        elementRi.Info = new ElementInfo(null!, newPath, null!, "ItemRecorderEditor", entry.Id);
                        changed = true;
                    }
                }
                else if (ri_selector.NoItemItemSelected)
                {
                    // Choosing no element removes the whole Info; if neither an entry nor the
                    // no-item choice was made, nothing changes.
                    elementRi.Info = null;
                    changed = true;
                }
            }

            // Mouse
            if (ri is MouseRecordItem mouseRi)
            {
                // Action and button are converted from the control's own Text, which is read even
                // for controls that left text null above.
                if (tag == "action")
                {
                    mouseRi.Action = ValueConverter.FromString<MouseAction>(editorControl.Text);
                    changed = true;
                }
                else if (tag == "button")
                {
                    mouseRi.Button = ValueConverter.FromString<MouseButtons>(editorControl.Text);
                    changed = true;
                }
                else if (tag == "location")
                {
                    // Empty location text is ignored and leaves changed false.
                    if (varName == null)
                    {
                        if (!string.IsNullOrEmpty(text))
                        {
                            try
                            {
                                // With element info the parsed location is stored relative to the
                                // element; without it only its fixed part is stored as a screen
                                // location. In both cases any variable binding on ElementLocation
                                // is removed afterwards.
                                var loc = Ranorex.Location.Parse(text);
                                if (mouseRi.Info != null)
                                    mouseRi.ElementLocation = loc;
                                else
                                    mouseRi.ScreenLocation = loc.FixedLocation;
                                ri.Unbind("ElementLocation");
                                changed = true;
                            }
                            catch (Exception)
                            {
                                // Any parse or assignment failure is reported as a setting not
                                // allowed here, and editorAction Nothing leaves the editors as
                                // they are.
                                MessageBox.Show("The setting '" + text + "' is not allowed in this context.", "Invalid Action Spot", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                editorAction = EditorAction.Nothing;
                            }
                        }
                    }
                    else
                    {
                        // Binding a variable skips parsing entirely.
                        ri.Bind("ElementLocation", varName);
                        changed = true;
                    }
                }
            }

            // MouseWheel
            if (ri is MouseWheelRecordItem mouseWheelRi)
            {
                if (tag == "orientation")
                {
                    // Orientation is taken from the control's own Text, like the mouse action and
                    // button.
                    mouseWheelRi.Orientation = ValueConverter.FromString<Orientation>(editorControl.Text);
                    changed = true;
                }
                else if (tag == "delta")
                {
                    if (varName == null)
                    {
                        // This branch has no local error handling; an exception here goes to the
                        // outer catch, which logs it, after which the selected row's editors are
                        // still handled with the current editorAction.
                        mouseWheelRi.Delta = ValueConverter.FromString<int>(text!);
                        ri.Unbind("Delta");
                        changed = true;
                    }
                    else
                    {
                        ri.Bind("Delta", varName);
                        changed = true;
                    }
                }
            }

            // KeyboardRecordItem
            if (ri is KeyboardRecordItem keyboardRi)
            {
                if (tag == "action")
                {
                    // The keyboard action is converted from the text read above, so it needs a
                    // control that supplied text.
                    keyboardRi.Action = ValueConverter.FromString<KeyAction>(text!);
                    changed = true;
                }
                else if (tag == "keycode")
                {
                    if (varName == null)
                    {
                        // A literal key code is taken from the KeyStrokeAssistant drop-down's
                        // CurrentKey rather than from the text, so the editor must be a
                        // ComboBoxExt with that drop-down.
                        keyboardRi.KeyData = ((KeyStrokeAssistant)((ComboBoxExt)editorControl).DropDown!).CurrentKey;
                        ri.Unbind("KeyData");
                        changed = true;
                    }
                    else
                    {
                        ri.Bind("KeyData", varName);
                        changed = true;
                    }
                }
            }

            // KeyboardSequenceRecordItem
            if (ri is KeyboardSequenceRecordItem keyboardSeqRi && tag == "KeySequence")
            {
                if (varName == null)
                {
                    // As with key codes, a literal sequence comes from the KeySequenceAssistant
                    // drop-down's CurrentSequence, not from the typed text.
                    keyboardSeqRi.KeySequence = ((KeySequenceAssistant)((ComboBoxExt)editorControl).DropDown!).CurrentSequence;
                    ri.Unbind("KeySequence");
                    changed = true;
                }
                else
                {
                    ri.Bind("KeySequence", varName);
                    changed = true;
                }
            }

            // ValidationRecordItem
            if (ri is ValidationRecordItem validationRi)
            {
                // The action is set first so the check below can decide whether the match fields
                // still apply to it.
                if (tag == "action")
                {
                    // set Action
                    validationRi.Action = ValueConverter.FromString<ValidationAction>(text!);

                    // Reset properties according to new action
                    if (validationRi.Action is not (ValidationAction.AttributeNotContains or ValidationAction.AttributeEqual or ValidationAction.AttributeRegex or ValidationAction.AttributeNotEqual or ValidationAction.AttributeContains))
                    {
                        // Only the five attribute actions use MatchName and MatchValue; for any
                        // other action the variable bindings on both are dropped, while their
                        // literal values stay.
                        ri.Unbind("MatchValue");
                        ri.Unbind("MatchName");
                    }

                    changed = true;
                }
                else if (tag == "matchname")
                {
                    if (varName == null)
                    {
                        // The attribute name is trimmed, so " Text " is stored as "Text".
                        validationRi.MatchName = text!.Trim();
                        ri.Unbind("MatchName");
                        changed = true;
                        // When element info exists, the current value of the named attribute is
                        // read from the element and prefilled as MatchValue; any failure in this
                        // lookup is swallowed, so the name change still counts.
                        try
                        {
                            if (validationRi.Info != null)
                            {
                                var value = validationRi.Info.Element.GetAttributeValue(validationRi.MatchName);
                                if (value != null)
                                    validationRi.MatchValue = ValueConverter.ToString(value);
                            }
                        }
                        catch { }
                    }
                    else
                    {
                        ri.Bind("MatchName", varName);
                        changed = true;
                    }
                }
                else if (tag == "matchvalue")
                {
                    if (varName == null)
                    {
                        try
                        {
                            // A NullValueWrapper selection stores null instead of the displayed
                            // text; an exception from the setter is reported as an invalid regular
                            // expression and leaves the editors as they are.
                            validationRi.MatchValue = selectedItem is NullValueWrapper ? null : text;
                            ri.Unbind("MatchValue");
                            changed = true;
                        }
                        catch (Exception e)
                        {
                            MessageBox.Show("The string '" + text + "' is not a valid regular expression." + Environment.NewLine + ExceptionHelper.GetExceptionFullMessage(e), "Invalid Regular Expression", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                            editorAction = EditorAction.Nothing;
                        }
                    }
                    else
                    {
                        ri.Bind("MatchValue", varName);
                        changed = true;
                    }
                }
            }

            // GetValueRecordItem
            if (ri is GetValueRecordItem getValueRi)
            {
                if (tag == "attrname")
                {
                    // The attribute name is stored exactly as typed, without trimming.
                    getValueRi.AttributeName = text!;
                    changed = true;
                }
                else if (tag == "varname")
                {
                    // The variable name text goes through VarNameConverter before it is stored.
                    getValueRi.VariableName = ItemRecorderUtil.VarNameConverter.FromString(text!);
                    changed = true;
                }
                else if (tag == "captureregex")
                {
                    try
                    {
                        // If setting CaptureRegex throws, the full exception message is shown and
                        // editorAction Nothing leaves the editors as they are.
                        getValueRi.CaptureRegex = text!;
                        changed = true;
                    }
                    catch (Exception e)
                    {
                        MessageBox.Show("The string '" + text + "' is not a valid regular expression." + Environment.NewLine + ExceptionHelper.GetExceptionFullMessage(e), "Invalid Regular Expression", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        editorAction = EditorAction.Nothing;
                    }
                }
            }

            // SetValueRecordItem
            if (ri is SetValueRecordItem setValueRi)
            {
                if (tag == "attrname")
                {
                    // After a new attribute name is set on an item holding a date-time value, the
                    // attribute value is reloaded from the stored date-time, unless the attribute
                    // type is DateTime itself. For example, a stored value with month 5 and
                    // attribute Month sets AttributeValue to "5".
                    setValueRi.AttributeName = text!;
                    changed = true;
                    if (setValueRi.DateTimeValue != null && !setValueRi.AttributeType.Name.Equals("DateTime", StringComparison.CurrentCultureIgnoreCase))
                        UpdateDateTimeNamesInEditorControl(setValueRi);
                }
                else if (tag == "AttributeValue")
                {
                    if (varName == null)
                    {
                        // As with MatchValue, a NullValueWrapper selection stores null.
                        setValueRi.AttributeValue = selectedItem is NullValueWrapper ? null : text;

                        ri.Unbind("AttributeValue");

                        // Writing the edited part, such as Day, back into the stored date-time
                        // keeps both values in step.
                        if (setValueRi.DateTimeValue != null)
                            UpdateDateTimeValuesInEditorControl(setValueRi);
                    }
                    else
                    {
                        ri.Bind("AttributeValue", varName);
                    }
                    // changed is set whether the value was bound or entered as a literal.
                    changed = true;
                }
            }

            // InvokeActionRecordItem
            if (ri is InvokeActionRecordItem invokeActionRi && tag == "actionname")
            {
                // A picked ActionInfo sets the full action; otherwise typed text sets only the
                // name, and with neither nothing changes.
                if (selectedItem is ActionInfo ai)
                {
                    invokeActionRi.Action = ai;
                    changed = true;
                }
                else if (text != null)
                {
                    invokeActionRi.ActionName = text;
                    changed = true;
                }
            }

            // LoggingRecordItem
            if (ri is LoggingRecordItem loggingRi)
            {
                if (tag == "action")
                {
                    loggingRi.Action = ValueConverter.FromString<ReportAction>(text!);
                    changed = true;
                }
                else if (tag == "message")
                {
                    if (varName == null)
                    {
                        // The message is read from the control's own Text and trimmed.
                        loggingRi.Message = editorControl.Text.Trim();
                        ri.Unbind("Message");
                    }
                    else
                    {
                        ri.Bind("Message", varName);
                    }
                    changed = true;
                }
                else if (tag == "level")
                {
                    try
                    {
                        // A selected list entry is cast to ReportLevel; with no selection the
                        // typed text is parsed, in the form "Custom; 123" shown in the warning.
                        // Any failure shows that warning.
                        if (selectedItem != null)
                        {
                            loggingRi.ReportLevel = (ReportLevel)selectedItem;
                            changed = true;
                        }
                        else
                        {
                            loggingRi.ReportLevel = ReportLevel.Parse(editorControl.Text);
                            changed = true;
                        }
                    }
                    catch (Exception)
                    {
                        MessageBox.Show("The string '" + text + "' is not a valid custom report level (e.g. \"Custom; 123\").", "Invalid report level", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        editorAction = EditorAction.Nothing;
                    }
                }
            }

            /////////////////////////////////////////////////////////////               
            // Arguments
            /////////////////////////////////////////////////////////////               

            // ActionBaseRecordItems
            if (ri is IArguments namedArgsRi)
            {
                // The tag is mapped to one of the item's named arguments; if none matches, this
                // block only resets validation when an earlier branch already set changed.
                var selectedArg = ItemRecorderUtil.GetArgFromTagName(tag, namedArgsRi);
                if (selectedArg != null)
                {
                    // Stays null on success; any message assigned below marks a failure that is
                    // shown after the try block.
                    string errorMessage = null!;

                    try
                    {
                        // Repository-typed arguments are edited through the selector dialog like
                        // the element field above, but here a missing selection and the no-item
                        // choice both clear Info.
                        if (selectedArg.IsValueTypeOfRepoEntry && ((LabelExt)editorControl).ExtDialog != null)
                        {
                            var ri_selector = (RepositoryItemSelectorForm)((LabelExt)editorControl).ExtDialog!;
                            if (ri_selector.NoItemItemSelected || ri_selector.SelectedItem == null)
                            {
                                selectedArg.Info = null;
                            }
                            else
                            {
                                var entry = ri_selector.SelectedItem;
                                var newPath = entry.AbsolutePath;
                                if (newPath == null)
                                {
                                    // for cases where it seems to be somehow possible that happens.
                                    throw new RanorexException("Invalid repo entry selected.");
                                }
                                selectedArg.Info = new ElementInfo(null!, newPath, null!, "ItemRecorderEditor", entry.Id);
                            }
                            // changed follows whether the dialog reports any selection at all, not
                            // whether the value differs.
                            changed = !ri_selector.NothingSelected;
                        }
                        else
                        {
                            // The placeholders hold the kind of value, the value itself, the
                            // argument name and the target type name.
                            string text_fail = "The {0} {1} for argument '{2}' is not recognized as a valid '{3}'";
                            if (varName != null)
                            {
                                // a non null variable always binds
                                if (selectedArg.BoundVariableName != varName)
                                {
                                    // Binding is kept even when the variable's current value
                                    // cannot convert to the argument type; in that case only an
                                    // information box is shown.
                                    selectedArg.Bind(varName);
                                    var statementWithBinding = string.Format(text_fail, string.Format("bound value of '{0}'", selectedArg.BoundVariableName), string.Format("('{0}')", selectedArg.BoundValue), selectedArg.Name, selectedArg.ValueType.Name);
                                    if (!selectedArg.CanConvertFromBoundValue)
                                    {
                                        MessageBox.Show(statementWithBinding, "Warning", MessageBoxButtons.OK, MessageBoxIcon.Information);
                                    }
                                    changed = true;
                                }
                                else
                                {
                                    // no rebinding needed
                                    changed = false;
                                }

                            }
                            else
                            {
                                // Literal text is only checked for convertibility, and the text
                                // itself is stored, not the converted value. It is written only if
                                // the argument was bound or differs, yet changed is true even when
                                // equal.
                                if (ValueConverter.TryFromString(text!, selectedArg.ValueType, out object? _))
                                {
                                    if (selectedArg.IsBound || selectedArg.Value != text)
                                    {
                                        selectedArg.Value = text!;
                                        selectedArg.Unbind();
                                    }
                                    changed = true;
                                }
                                else
                                {
                                    // A failed conversion leaves the argument untouched and
                                    // reports, for example, "The value 'abc' for argument 'x' is
                                    // not recognized as a valid 'Int32'".
                                    errorMessage = string.Format(text_fail, "value", string.Format("'{0}'", text), selectedArg.Name, selectedArg.ValueType.Name);
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        // Exceptions from the dialog path or from binding are shown as their full
                        // message through the same error box.
                        errorMessage = ExceptionHelper.GetExceptionFullMessage(e);
                    }

                    if (errorMessage != null)
                    {
                        // One error box covers both conversion failures and exceptions, and
                        // editorAction Nothing leaves the editors as they are.
                        MessageBox.Show(errorMessage, "Error", MessageBoxButtons.OK, MessageBoxIcon.Information);
                        editorAction = EditorAction.Nothing;
                    }
                }

                // Any accepted argument change resets validation.
                if (changed)
                    ResetValidation();
            }

            // SeparatorRecordItem
            if (ri is SeparatorRecordItem separatorRI)
            {
                // The separator comment is stored untrimmed for any tag, unlike the general
                // comment below, which is trimmed and needs the comment tag.
                separatorRI.Comment = editorControl.Text;
                changed = true;
            }

            // IReturnVariable
            if (ri is IReturnVariable returnVariableRi && tag == returnField)
            {
                // The text, the current return target and varName are handed to the helper, and
                // validation is reset because the return target may have changed.
                RecordItemHelpers.UpdateRecordItemProperty<RecordItem, string>(ri, text, returnVariableRi.ReturnValueTarget, varName,
                    (RecordItem o, string v) => { }); // never set, because we bind or expr !!! and not take the given text.
                changed = true;
                ResetValidation();
            }

            // ViewModel RecordItems
            if (ri is IRecordItem viewModelRi)
            {
                // View-model items handle their own keys; if they reject the edit and no earlier
                // branch accepted it, editorAction becomes Nothing.
                if (viewModelRi.UpdateValuesFromEditorControl(tag, text, selectedItem, varName))
                {
                    changed = true;
                }
                else if (!changed)
                {
                    editorAction = EditorAction.Nothing;
                }
            }

            // The comment key applies to every record item type and runs after all the type
            // branches.
            if (tag == "comment")
            {
                ri.Comment = editorControl.Text.Trim();
                changed = true;
            }

            // update item on ListView
            if (editorAction != EditorAction.Nothing)
                lvItems.UpdateAllItems();
        }
        catch (Exception e)
        {
            // An exception not handled above is only logged, and the method then continues with
            // the current changed and editorAction values.
            logger.Warn(() => "UpdateValuesFromEditorControl failed: " + e);
        }

        // The editor handling below needs a selected row; without one only the changed flag is
        // returned.
        ListViewItem? item = GetSelectedItem();

        // Selection empty => nothing more to do
        if (item == null)
        {
            return changed;
        }

        if (editorAction == EditorAction.UpdateEditors)
        {
            // Existing editors are hidden with false, and ShowListViewItemEditors then rebuilds
            // them for the same row.
            HideListViewItemEditorsInternal(false);
            // Only an accepted change raises OnRecordingChanged and refreshes the row, the column
            // headers and the data-binding pad.
            if (changed)
            {
                // Update changed item
                OnRecordingChanged(true);
                lvItems.UpdateSingleItem(item, ri);
                lvItems.UpdateColumnHeaders();
                UpdateDataBindingPadView();
            }

            // Show editors for current record item
            ShowListViewItemEditors(item);
        }
        else if (editorAction == EditorAction.CloseEditors)
        {
            // Simply remove selection, which will result in closing editors controls
            item.Selected = false;
        }

        return changed;
    }

    /// <summary>
    /// Ends editing with commit set to true.
    /// </summary>
    internal void EndEditItem()
    {
        EndEditItem(true);
    }

    internal void EndEditItem(bool commit)
    {
        // Passes commit to HideListViewItemEditors, then clears the list view's saved selection
        // and rebuilds the list from the record table.
        HideListViewItemEditors(commit);
        lvItems.ClearSavedSelection(true);
        UpdateListFromRecordTable(false);
    }

    /// <summary>
    /// Returns a type's standard values as strings through its TypeDescriptor converter, each
    /// formatted with ValueConverter.ToString and "G"; a missing converter or null standard values
    /// give an empty list.
    /// </summary>
    private static List<string> GetStandardStringValues(Type targetType)
    {
        var retval = new List<string>();
        var typeConverter = TypeDescriptor.GetConverter(targetType);
        if (typeConverter == null)
        {
            return retval;
        }

        var standardValues = typeConverter.GetStandardValues();
        if (standardValues == null)
        {
            return retval;
        }

        foreach (var enumValue in standardValues)
        {
            retval.Add(ValueConverter.ToString(enumValue, "G"));
        }

        return retval;
    }

    /// <summary>
    /// Looks up T on the named public property of the instance's runtime type, including inherited
    /// attributes. A missing property throws inside the try, is logged and gives false, as does a
    /// missing attribute; only the first match is returned.
    /// </summary>
    private static bool TryGetPropertyAttribute<T>(object instance, string propertyName, out T? attribute) where T : System.Attribute
    {
        attribute = null;
        try
        {
            var attributes = instance.GetType().GetProperty(propertyName)!.GetCustomAttributes(typeof(T), true);
            if (attributes.Length == 0)
                return false;
            attribute = attributes[0] as T;
            return attribute != null;
        }
        catch (Exception ex)
        {
            logger.Warn(string.Format("Failed to get {0} from property '{1}': {2}", typeof(T).Name, instance.GetType().Name + "." + propertyName, ex));
        }
        return false;
    }

    /// <summary>
    /// Close handler for the assistant drop-downs: the sender's owner control is the ComboBoxExt
    /// whose drop-down is then closed.
    /// </summary>
    private static void ksa_CloseClicked(object? sender, EventArgs? e)
    {
        ((ComboBoxExt)((IOwnableDropDown)sender!).OwnerControl).CloseDropDown();
    }

    /// <summary>
    /// Parses the stored date-time with round-trip kind, replaces the part named by AttributeName
    /// with the integer AttributeValue, and writes the result back with its offset. For example, an
    /// attribute value of 9 for Day changes only the day, and any other name stores the raw
    /// attribute value as the date-time.
    /// </summary>
    private void UpdateDateTimeValuesInEditorControl(SetValueRecordItem svri)
    {
        var newDateTime = DateTime.Parse(svri.DateTimeValue!, null, DateTimeStyles.RoundtripKind);
        var newValue = 0;

        // The integer is read only when the attribute type name contains "Int"; otherwise newValue
        // stays 0.
        if (svri.AttributeType.Name.Contains("Int"))
            newValue = Convert.ToInt32(svri.AttributeValue);

        switch (svri.AttributeName)
        {
            case "Day":
                // Only year through second are passed to the constructor, so fractional seconds
                // are not carried over into the new value.
                svri.DateTimeValue = new DateTime(newDateTime.Year, newDateTime.Month, newValue, newDateTime.Hour, newDateTime.Minute, newDateTime.Second).ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
                break;
            case "Month":
                svri.DateTimeValue = new DateTime(newDateTime.Year, newValue, newDateTime.Day, newDateTime.Hour, newDateTime.Minute, newDateTime.Second).ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
                break;
            case "Year":
                svri.DateTimeValue = new DateTime(newValue, newDateTime.Month, newDateTime.Day, newDateTime.Hour, newDateTime.Minute, newDateTime.Second).ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
                break;
            case "Hour":
                svri.DateTimeValue = new DateTime(newDateTime.Year, newDateTime.Month, newDateTime.Day, newValue, newDateTime.Minute, newDateTime.Second).ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
                break;
            case "Minute":
                svri.DateTimeValue = new DateTime(newDateTime.Year, newDateTime.Month, newDateTime.Day, newDateTime.Hour, newValue, newDateTime.Second).ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
                break;
            case "Second":
                svri.DateTimeValue = new DateTime(newDateTime.Year, newDateTime.Month, newDateTime.Day, newDateTime.Hour, newDateTime.Minute, newValue).ToString("yyyy-MM-ddTHH:mm:ss.fffffffzzz");
                break;
            default:
                svri.DateTimeValue = svri.AttributeValue;
                break;
        }
    }

    /// <summary>
    /// Works in the reverse direction: copies the named part of the stored date-time into
    /// AttributeValue as text, and any other name leaves AttributeValue unchanged.
    /// </summary>
    private void UpdateDateTimeNamesInEditorControl(SetValueRecordItem svri)
    {
        var newDateTime = DateTime.Parse(svri.DateTimeValue!, null, DateTimeStyles.RoundtripKind);
        switch (svri.AttributeName)
        {
            case "Day":
                svri.AttributeValue = newDateTime.Day.ToString();
                break;
            case "Month":
                svri.AttributeValue = newDateTime.Month.ToString();
                break;
            case "Year":
                svri.AttributeValue = newDateTime.Year.ToString();
                break;
            case "Hour":
                svri.AttributeValue = newDateTime.Hour.ToString();
                break;
            case "Minute":
                svri.AttributeValue = newDateTime.Minute.ToString();
                break;
            case "Second":
                svri.AttributeValue = newDateTime.Second.ToString();
                break;
        }
    }

    /// <summary>
    /// These are the six part names recognized by the two date-time methods above, in the same
    /// order as their switch cases.
    /// </summary>
    private List<CaseInsensitiveString> GetDateTimeList()
    {
        return new List<CaseInsensitiveString>()
        {
            "Day",
            "Month",
            "Year",
            "Hour",
            "Minute",
            "Second"
        };
    }
}
