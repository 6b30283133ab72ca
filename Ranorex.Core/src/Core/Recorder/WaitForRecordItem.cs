/*
 * Models a recorded wait step on a repository element. It either waits for the element to exist or
 * not exist within a timeout, or waits for one of its attributes to equal, not equal, contain or
 * not contain a value. The WaitAction splits every member into two modes: the Exists/NotExists
 * mode uses WaitTimeout, and the four attribute modes also use MatchName and MatchValue. XML
 * storage, grid cells, column headers, bindable targets, hashing and generated code all switch on
 * that split through IsWaitForActionExists. A null MatchValue is kept distinct from an empty
 * string in XML, in the grid and in generated code, and EnsureMatchValueCorrect decides whether a
 * null survives a change of action.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ranorex.Core.Controls;
using Ranorex.Core.Validation;
using Ranorex.Libs.Xml;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Libs;
using System.Collections;

namespace Ranorex.Core.Recorder
{
    internal class WaitForRecordItem : RecordItemWithPropertyFilter
    {
        /// <summary>
        /// Exists and NotExists check only whether the element is present. The four Attribute
        /// members compare the attribute named by MatchName with MatchValue.
        /// </summary>
        public enum WaitForAction
        {
            NotExists,
            Exists,
            AttributeEqual,
            AttributeNotEqual,
            AttributeContains,
            AttributeNotContains
        }

        public WaitForRecordItem(Ranorex.Duration duration, Ranorex.Duration waitTimeout, WaitForAction action, ElementInfo info, string comment, RecordTable owner)
            : base(duration, info, comment, owner, null, Rectangle.Empty)
        {
            WaitTimeout = waitTimeout;
            WaitAction = action;
            // Attribute actions start with an empty match name and the "yourValue" placeholder as
            // value. Presence actions leave both null.
            if (!IsWaitForActionExists(WaitAction))
            {
                MatchName = string.Empty;
                MatchValue = defaultMatchName;
            }
        }

        internal WaitForRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            WaitTimeout = node.Get<Ranorex.Duration>(WaitTimeoutTag);
            // A missing wait action attribute falls back to NotExists.
            WaitAction = node.Get<WaitForAction>(WaitActionTag, WaitForAction.NotExists);
            // Match fields are read only for attribute actions, mirroring CreateXmlNode. A missing
            // matchvalue attribute loads as null, which is how a stored null survives a round
            // trip.
            if (!IsWaitForActionExists(WaitAction))
            {
                MatchName = node.Get<string>(MatchNameTag, string.Empty);
                MatchValue = node.Get<string>(MatchValueTag, null);
            }
        }

        protected WaitForRecordItem(WaitForRecordItem waitForNotExistsRecordItem)
            : base(waitForNotExistsRecordItem)
        {
            // Match fields are copied whatever the action, so a clone keeps them even while they
            // are unused.
            WaitTimeout = waitForNotExistsRecordItem.WaitTimeout;
            WaitAction = waitForNotExistsRecordItem.WaitAction;
            MatchName = waitForNotExistsRecordItem.MatchName;
            MatchValue = waitForNotExistsRecordItem.MatchValue;
        }

        [DisplayName("Wait timeout")]
        public Ranorex.Duration WaitTimeout { get; set; }

        [DisplayName("Wait action")]
        public WaitForAction WaitAction { get; set; }

        [Browsable(false)]
        public override string DisplayName
        {
            get { return "Wait for"; }
        }

        [Browsable(false)]
        public override ImageSearchProperties ImageBasedLocation
        {
            get { return base.ImageBasedLocation; }
            // Assignments are discarded, so the getter always reports the base value.
            set { }
        }

        public string MatchName { get; set; }
        public string MatchValue { get; set; }

        internal static readonly string Tag = "WaitForRecordItem";

        const string WaitTimeoutTag = "waittimeout";
        const string WaitActionTag = "waitaction";
        const string MatchNameTag = "matchname";
        const string MatchValueTag = "matchvalue";
        /// <summary>
        /// Placeholder match value used by the constructor and by EnsureMatchValueCorrect.
        /// </summary>
        const string defaultMatchName = "yourValue";

        public const string WaitTimeoutTarget = "WaitTimeout";
        public const string MatchNameTarget = "MatchName";
        public const string MatchValueTarget = "MatchValue";

        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            var xmlNode = base.CreateXmlNode(parent, withBlobs);
            xmlNode.Name = WaitForRecordItem.Tag;

            xmlNode.Set(WaitTimeoutTag, WaitTimeout);
            xmlNode.Set(WaitActionTag, WaitAction);
            // Match data is written only for attribute actions.
            if (!IsWaitForActionExists(WaitAction))
            {
                // A null match name is stored as an empty string. A null match value is left out
                // entirely, so loading restores null.
                xmlNode.Set(MatchNameTag, MatchName == null ? string.Empty : MatchName);
                if (MatchValue != null)
                {
                    xmlNode.Set(MatchValueTag, MatchValue);
                }
            }
            return xmlNode;
        }

        public override string ToString()
        {
            // Argument 1 is printed before argument 0, so the action comes first, for example
            // "(WaitFor) Exists Timeout:" followed by the timeout.
            return string.Format("(WaitFor) {1} Timeout:{0}", WaitTimeout, WaitAction);
        }

        public override RecordItem Clone()
        {
            return new WaitForRecordItem(this);
        }

        public override string GetDefaultMessage()
        {
            // Each fragment is the constant text, or the bound variable name when that target is
            // bound.
            var duration = StringTools.MakeConstantOrVarExpr(
                    this,
                    WaitForRecordItem.WaitTimeoutTarget,
                    "(time in variable ${0})",
                    WaitTimeout.ToString());

            string updmsg = StringTools.MakeConstantOrVarExpr(
                this,
                MatchNameTarget,
                "${0}",
                "'"+ MatchName + "'");

            // A null match value is shown as the Validate null text in quotes, not as an empty
            // pair of quotes.
            string updattrval = StringTools.MakeConstantOrVarExpr(
                this,
                MatchValueTarget,
                "${0}",
                "'"+ (MatchValue ?? Ranorex.Validate.NullString) + "'");
            
            // Presence actions ignore the name and value fragments.
            string reportmsg = GenerateReportMessage(WaitAction, updmsg, updattrval);
         
            // For AttributeEqual with name Text and value OK, the message reads "Waiting <timeout>
            // for the attribute 'Text' to equal the specified value 'OK'." followed by the item
            // name. The timeout fragment appears for both kinds of action.
            return $"{GetCommentPrefixLine()}Waiting {duration} {reportmsg}. Associated repository item: '{this.RepoItemMsgName}'";      
        }

        public override void GetBindableTargetNames(IList<string> targets)
        {
            // Only the values used by the current mode are offered for binding: the timeout for
            // presence actions, and name and value for attribute actions.
            if (IsWaitForActionExists(WaitAction))
            {
                targets.Add(WaitTimeoutTarget);
            }
            else
            {
                targets.Add(MatchNameTarget);
                targets.Add(MatchValueTarget);
            }
        }

        public GeneratedLinesResult BuildRecordItemLines(List<string[]> itemLines, CodeGenLanguage language, ICodeGenerationUtils utils)
        {
            var itemExpr = utils.MakeItemInfoExpr(this);
            // Code generation needs a linked repository item and throws when there is none.
            if (itemExpr == null)
            {
                throw new RanorexException("Cannot generate WaitForNotExists action code because no repository item is linked to the action.");
            }

            // A bound timeout is parsed with Duration.Parse at run time; otherwise the duration
            // literal from MakeDurationExpr is used.
            var durationExpr = utils
                .MakeConstantOrVarExpr(
                    this,
                    WaitForRecordItem.WaitTimeoutTarget,
                    "Duration.Parse({0})",
                    utils.MakeDurationExpr(WaitTimeout));

            if (IsWaitForActionExists(WaitAction))
            {
                // Presence actions report the item with an ActionTimeout built from the duration,
                // then call WaitForExists or WaitForNotExists on the item with the duration.
                var actionArgs = utils.MakeArgumentsExpr(
                    itemExpr,
                    utils.MakeNewInstanceExpr("ActionTimeout(" + durationExpr + ")"));

                utils.AddReportLine(
                   this,
                   itemLines,
                   StringTools.MakeStringLiteral("Wait", language),
                   actionArgs);

                itemLines.Add(new string[]
                        {
                            itemExpr,
                            "WaitFor" + WaitAction.ToString(),
                            durationExpr
                        });
            }
            else
            {
                // Attribute actions report only the item, then call, for example,
                // WaitForAttributeEqual with duration, attribute name and value, in that order.
                var actionArgs = utils.MakeArgumentsExpr(
                    itemExpr);

                utils.AddReportLine(
                   this,
                   itemLines,
                   StringTools.MakeStringLiteral("Wait", language),
                   actionArgs);

                var actionArgsList = new List<object>();
                actionArgsList.Add(durationExpr);

                var attributeNameExpr = ExpressionGenerator.MakeConstantOrVarExpr(this, MatchNameTarget, StringTools.MakeStringLiteral(MatchName,language));
                actionArgsList.Add(attributeNameExpr);


                // A null match value is emitted as a null literal cast to string, so the generated
                // argument has a string type.
                var attributeValueExpr = MatchValue == null
                    ? StringTools.MakeCast(language, typeof (string), StringTools.MakeNullLiteral(language))
                    : MatchValue == null ? StringTools.MakeStringLiteral("", language) : StringTools.MakeStringLiteral(MatchValue, language);

                // A bound variable replaces the literal in either case.
                attributeValueExpr = ExpressionGenerator.MakeConstantOrVarExpr(this, MatchValueTarget, attributeValueExpr);
                actionArgsList.Add(attributeValueExpr);

                itemLines.Add(new string[]
                        {
                            itemExpr,
                            "WaitFor" + WaitAction.ToString(),                           
                            ExpressionGenerator.MakeArgumentsExpr(actionArgsList.ToArray())
                        });
                
            }
            // The report and call lines were already added to itemLines above, not collected for
            // automatic appending.
            return GeneratedLinesResult.ManualGeneratedCodeLines(true);
        }

        #region Editor support

        public Control CreateEditorControl(
            string fieldName,
            ListViewItem.ListViewSubItem subItem,
            IEditorControlFactory controlFactory,
            out bool isDefaultControl, ExtendedCreateControlArgs extendedArgs)
        {
            isDefaultControl = false;
            // The timeout combo offers the standard duration values and accepts a variable.
            if (fieldName == WaitTimeoutTag)
            {
                var variableName = this.GetBoundVariableName(WaitTimeoutTarget);
                return controlFactory.CreateEditComboBox(this.WaitTimeout.ToString("G"), variableName, subItem.Bounds, Duration.DurationConverter.CustomStandardValues, true, false);
            }
            else if (fieldName == WaitActionTag)
            {
                // The action combo lists every enum name, takes no variable and is flagged as a
                // default control.
                isDefaultControl = true;
                return controlFactory.CreateEditComboBox(WaitAction.ToString(), null, subItem.Bounds, Enum.GetNames(typeof(WaitForAction)), false, true);                
            }

            else if (fieldName == MatchNameTag)
            {
                // Four common state attributes are merged with the attribute names known for the
                // element and sorted. "(Choose)" is shown when no name is set.
                var instanceComboValues = new List<CaseInsensitiveString>();
                instanceComboValues.AddRange(new CaseInsensitiveString[] { "Enabled", "HasFocus", "Valid", "Visible" });
                instanceComboValues.AddRange(Owner.GetAttributeNamesFromInfo(Info, false, true));
                instanceComboValues.Sort();
                var variableName = this.GetBoundVariableName(MatchNameTarget);

                return controlFactory.CreateEditComboBox(this.MatchName ?? "(Choose)", variableName, subItem.Bounds, instanceComboValues, true, false);
            } 
            else if (fieldName == MatchValueTag)
            {
                var variableName = this.GetBoundVariableName(MatchValueTarget);
                // A null entry is offered only for AttributeEqual and AttributeNotEqual, the only
                // pair of actions between which EnsureMatchValueCorrect keeps a null value.
                return controlFactory.CreateEditComboBox(this.MatchValue ?? ValidationRecordItem.NullValueString, variableName, subItem.Bounds, IsWaitForActionEqual(WaitAction) ? new object[] { new NullValueWrapper() } : null , true, false);
            }        
            return null;
        }

        public RecordItemCells FillRecordItem(System.Windows.Forms.ListViewItem owner, Color variableColor)
        {
            RecordItemCells result;
            // The cell layout matches GetColumnHeaders: action and timeout for presence actions,
            // and action, name and value for attribute actions.
            if (IsWaitForActionExists(WaitAction))
            {
                result = new RecordItemCells
                {
                    FreeCell0 = RecordItemHelpers.CreateSubItem(owner, WaitActionTag, WaitAction.ToString(), "WaitAction", this, variableColor),
                    FreeCell1 = RecordItemHelpers.CreateSubItem(owner, WaitTimeoutTag, WaitTimeout.ToString(), WaitTimeoutTarget, this, variableColor)
                };
            }
            else
            {
                result = new RecordItemCells
                {
                    FreeCell0 = RecordItemHelpers.CreateSubItem(owner, WaitActionTag, WaitAction.ToString(), "WaitAction", this, variableColor),
                    FreeCell1 = RecordItemHelpers.CreateSubItem(owner, MatchNameTag, MatchName ?? "(Choose)", MatchNameTarget, this, variableColor),
                    FreeCell2 = RecordItemHelpers.CreateSubItem(owner, MatchValueTag, MatchValue ?? Ranorex.Validate.NullString, MatchValueTarget, this, variableColor)
                };
                // An unbound null value is drawn light gray, so it reads as the null marker rather
                // than typed text.
                if (MatchValue == null && !IsBound(MatchValueTarget))
                {
                    result.FreeCell2.ForeColor = Color.LightGray;
                }
            }
            return result;
        }

        public bool UpdateValuesFromEditorControl(string fieldName, string editorText, object selectedItem, CaseInsensitiveString selectedVariable)
        {
            if (fieldName == WaitTimeoutTag)
            {
                try
                {
                    // Any exception while parsing or binding shows a warning, and the edit is
                    // reported as not accepted.
                    RecordItemHelpers.UpdateRecordItemProperty(this, editorText, WaitTimeoutTarget, selectedVariable, (WaitForRecordItem o, Ranorex.Duration v) => o.WaitTimeout = v);
                }
                catch (Exception)
                {
                    MessageBox.Show("The string '" + editorText + "' is not a valid duration.", "Invalid Duration", MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                return true;
            }
            else if(fieldName == WaitActionTag)
            {
                var oldAction = this.WaitAction;
                // The null binding target means the action itself cannot be bound to a variable.
                RecordItemHelpers.UpdateRecordItemProperty(this, editorText, null, selectedVariable, (WaitForRecordItem o, WaitForAction v) => o.WaitAction = v);
                var newWaitForAction = this.WaitAction;
                // This runs after the new action is stored, so a null value can be replaced by the
                // placeholder when the action moves away from Equal/NotEqual.
                EnsureMatchValueCorrect(oldAction, newWaitForAction);
                return true;
            }
            else if(fieldName == MatchNameTag)
            {
                // Picking a name reads that attribute from the live element, when one is
                // available. Its current value becomes the match value before the name itself is
                // stored.
                var val = Info?.Element?.GetAttributeValue(editorText);
                if (val != null)
                {
                    MatchValue = ValueConverter.ToString(val);
                    RecordItemHelpers.UpdateRecordItemProperty(this, MatchValue, MatchValueTarget, selectedVariable, (WaitForRecordItem o, string v) => o.MatchValue = v);
                }
                RecordItemHelpers.UpdateRecordItemProperty(this, editorText, MatchNameTarget, selectedVariable, (WaitForRecordItem o, string v) => o.MatchName = v);
                return true;
            }
            else if(fieldName == MatchValueTag)
            {
                // Choosing the null entry stores null instead of the displayed text.
                RecordItemHelpers.UpdateRecordItemProperty(this, selectedItem is NullValueWrapper ? null : editorText, MatchValueTarget, selectedVariable, (WaitForRecordItem o, string v) => o.MatchValue = v);
                return true;
            }
            return false;
        }

        public ColumnHeaders GetColumnHeaders()
        {
            // Headers follow the FillRecordItem layout, and the first column header stays blank.
            if (!IsWaitForActionExists(WaitAction))
            {
                return new ColumnHeaders(string.Empty, "Match name", "Match value");
            }
            return new ColumnHeaders(string.Empty, "Timeout", string.Empty);
        }

        #endregion

        public override IValidationResult Validate()
        {
            var result = new CombinedValidationResult(base.Validate());
            // The timeout binding is checked even for disabled items and for attribute actions.
            ValidateBoundValue<Ranorex.Duration>(result, WaitTimeoutTarget);
            if (this.Enabled)
            {
                // All four attribute actions need a non-blank match name.
                if (IsWaitForActionEqual(this.WaitAction) || IsWaitForActionContains(this.WaitAction))
                {
                    string defaultValue = null;
                    MessageLevel level;
                    string errText = null;
                    // When the name is bound, the variable's default value is tested and a blank
                    // one gives only a warning. A blank unbound name is an error.
                    if (IsBound(WaitForRecordItem.MatchNameTarget))
                    {
                        level = MessageLevel.Warning;
                        errText = "The default value of the variable bound to 'Match name' is empty";
                        defaultValue = this.GetBoundVariableDefaultValue(WaitForRecordItem.MatchNameTarget);
                    }
                    else
                    {
                        level = MessageLevel.Error;
                        errText = "Match name must not be empty";
                        defaultValue = this.MatchName;
                    }

                    // Whitespace-only names count as empty; for example, "  " trims to "" and
                    // fails.
                    if (string.IsNullOrEmpty(defaultValue) || string.IsNullOrEmpty(defaultValue.Trim()))
                    {
                        string hintText = "Set the attribute name to be validated";
                        AppendValidationMessage(result, level, errText, hintText);
                    }
                }
            }

            return result;
        }

        internal static string GenerateReportMessage(WaitForAction action, string attributeName, string attributeValue)
        {
            switch (action)
            {
                case WaitForAction.Exists:
                    return "to exist";
                case WaitForAction.NotExists:
                    return "to not exist";
                case WaitForAction.AttributeContains:
                    return "for the attribute " + attributeName + " to contain the specified value " + attributeValue;
                case WaitForAction.AttributeNotContains:
                    return "for the attribute " + attributeName + " to not contain the specified value " + attributeValue;
                case WaitForAction.AttributeEqual:
                    return "for the attribute " + attributeName + " to equal the specified value " + attributeValue;
                case WaitForAction.AttributeNotEqual:
                    return "for the attribute " + attributeName + " to not equal the specified value " + attributeValue;
                default:
                    // Reached only for values outside the six declared members, which are printed
                    // through the enum's own ToString.
                    return action.ToString();
            }
        }

        internal override Libs.LongHash AppendChangeStateHash(Libs.LongHash hash)
        {
            base.AppendChangeStateHash(hash)
                .Add(this.WaitTimeout)
                .Add(this.WaitAction);
            // Match name and value join the hash only for attribute actions, so edits to them
            // under a presence action do not enter the hash.
            if (!IsWaitForActionExists(WaitAction))
            {
                hash.Add(this.MatchName);
                hash.Add(this.MatchValue);
            }
            return hash;
        }

        protected override Func<PropertyDescriptor, bool>[] GetPropertyFilterExpressions()
        {
            // The predicate matches the MatchName and MatchValue properties only while a presence
            // action is selected, the mode in which neither is used.
            return RecordItemWithPropertyFilter.ToArray(
                    p => IsWaitForActionExists(WaitAction) && (p.Name == WaitForRecordItem.MatchNameTarget || p.Name == WaitForRecordItem.MatchValueTarget)
            );
        }

        private static bool IsWaitForActionEqual(WaitForAction action)
        {
            return action == WaitForAction.AttributeEqual || action == WaitForAction.AttributeNotEqual;
        }

        private static bool IsWaitForActionExists(WaitForAction action)
        {
            return action == WaitForAction.Exists || action == WaitForAction.NotExists;
        }

        private static bool IsWaitForActionContains(WaitForAction action)
        {
            return action == WaitForAction.AttributeContains || action == WaitForAction.AttributeNotContains;
        }

        private void EnsureMatchValueCorrect(WaitForAction oldAction, WaitForAction newAction)
        {
            // Only a null value is adjusted; a non-null value is kept across any change of action.
            if (this.MatchValue == null)
            {
                // A move between AttributeEqual and AttributeNotEqual keeps null, because both
                // offer a null entry. Any other move, such as AttributeEqual to AttributeContains
                // or Exists to AttributeEqual, gets the "yourValue" placeholder.
                if (IsWaitForActionEqual(oldAction) && IsWaitForActionEqual(newAction))
                {
                    MatchValue = null;
                }
                else
                {
                    MatchValue = defaultMatchName;
                }                
            }
        }
    }
}
