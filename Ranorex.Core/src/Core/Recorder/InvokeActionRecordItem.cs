using System;
using System.Collections.Generic;
using System.ComponentModel;
using Ranorex.Core.Repository;
using Ranorex.Core.Validation;
using Ranorex.Libs.Xml;
using Ranorex.Libs;
using Argument = Ranorex.Core.Recorder.Argument;

namespace Ranorex.Core.Recorder
{
    /// <summary>
    /// This RecordItem may be used to invoke arbitrary actions,
    /// as for example @ref extadaptor "typed adaptor actions" or
    /// @ref extcustom "actions defined in user code".
    /// </summary>
    public sealed class InvokeActionRecordItem : ElementRecordItem, IArguments, IReturnVariable
    {
        private const string returnValueTarget = "ReturnVariable";
        private string actionName;
        private Arguments arguments;
        private ActionInfo actionInfo;

        InvokeActionRecordItem(InvokeActionRecordItem invokeActionRecordItem)
            : base(invokeActionRecordItem)
        {
            Initialize(invokeActionRecordItem.actionName,
                new Arguments(this, invokeActionRecordItem.arguments), invokeActionRecordItem.actionInfo);
        }

        /// <summary>
        /// Create a new InvokeActionRecordItem instance.
        /// </summary>
        /// <param name="duration">Duration of the span of the item.</param>
        /// <param name="info">Accompanying information for the repository item to which the action applies.</param>
        /// <param name="actionInfo">The action that should be invoked.</param>
        /// <param name="comment">A comment.</param>
        /// <param name="owner">The recordtable this item belongs to.</param>
        public InvokeActionRecordItem(Ranorex.Duration duration, ElementInfo info, ActionInfo actionInfo, string comment, RecordTable owner)
          : base(duration, info, comment, owner)
        {
            Arguments args = new Arguments(this);
            if (actionInfo != null)
            {
                foreach (ActionDescriptor.Argument arg in actionInfo.Descriptor.Arguments)
                    args.Add(new Argument(args, arg));
                Initialize(actionInfo.Name.ToString(), args, actionInfo);
            }
            else
                Initialize("", args, null);
        }

        internal InvokeActionRecordItem(XmlNode node, RecordTable owner)
            : base(node, owner)
        {
            Arguments args;
            if (node.HasChild("arguments"))
                args = new Arguments(this, node);
            else
            {
                //this is a legacy invokeactionrecorditem
                args = new Arguments(this);
                AddArgumentFromNode(node, args, 1);
                AddArgumentFromNode(node, args, 2);
                if (args.Count >= 2 && !args[0].IsBound && String.IsNullOrEmpty(args[0].Value) &&
                    !args[1].IsBound && String.IsNullOrEmpty(args[1].Value))
                    //legacy code passed null/none for both of the args, hence we dont add the args
                    args = new Arguments(this);
            }
            if (node.HasAttribute("varname"))
            {
                CaseInsensitiveString varname = node.Get<CaseInsensitiveString>("varname", string.Empty);
                Bind(returnValueTarget, varname);
            }

            Initialize(node["action"], args, null);
        }

        void AddArgumentFromNode(XmlNode node, Arguments args, int argNum)
        {
            if (node.HasChild("arg" + argNum))
            {
                Argument arg = args.CreateArgument();
                arg.Value = node.Child("arg" + argNum).InnerText;
                arg.Bind(GetBoundVariableName("Argument" + argNum));
                Unbind("Argument" + argNum);
                args.Add(arg);
            }
        }

        void Initialize(String actionName, Arguments args, ActionInfo actionInfo)
        {
            arguments = args;
            this.actionName = actionName ?? string.Empty;
            this.actionInfo = actionInfo;
            if (actionInfo == null)
            {
                if (Info?.Element != null)
                    Action = GetBestAction();
            }
        }

        /// <summary>
        /// Creates the xml node for this record item.
        /// </summary>
        /// <param name="parent">Parent node.</param>
        /// <param name="withBlobs">Must image blobs be included?</param>
        /// <returns></returns>
        public override XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
        {
            XmlNode node = base.CreateXmlNode(parent, withBlobs);
            node.Name = "invokeactionrecorditem";
            node["action"] = actionName;
            node.AddChild(arguments.CreateXmlNode(node));
            return node;
        }

        #region Invoke action properties

        /// <summary>
        /// Get/set the action of this InvokeActionRecordItem.
        /// </summary>
        [Browsable(false)]
        public ActionInfo Action
        {
            get
            {
                if (actionInfo == null)
                    Action = GetBestAction();
                return actionInfo;
            }
            set
            {
                if (value != null)
                {
                    actionName = value.Name.ToString();
                    Arguments args = new Arguments(this);
                    foreach (ActionDescriptor.Argument argument in value.Descriptor.Arguments)
                    {
                        int i = arguments.IndexOfName(argument.Name);
                        if (i >= 0)
                        {
                            //we have this argument, keep binding!
                            Argument old_arg = arguments[i];
                            old_arg.ValueType = argument.Type;
                            args.Add(old_arg);
                        }
                        else
                            args.Add(new Argument(args, argument));
                    }
                    this.actionInfo = value;
                    this.arguments = args;
                }
                else
                {
                    actionName = string.Empty;
                    arguments.Clear();
                }
            }
        }

        internal override LongHash AppendChangeStateHash(LongHash hash)
        {
            base.AppendChangeStateHash(hash).Add(actionName);
            return arguments.AppendChangeStateHash(hash);
        }

        internal ActionInfo GetBestAction()
        {
            ActionInfo retval = null;
            if (!string.IsNullOrEmpty(actionName))
            {
                List<ActionDescriptor.Argument> args = new List<ActionDescriptor.Argument>(arguments.Count);
                foreach (Argument arg in arguments)
                    args.Add(new ActionDescriptor.Argument(arg.Name, arg.ValueType, ""));
                retval = new ActionInfo(null, new ActionDescriptor(actionName, "", new ActionDescriptor.Argument("returns", typeof(object), ""), args));
                ActionInfo action = retval;
                IList<ActionInfo> actions = (Owner != null) ? Owner.GetFilteredActionsFromInfo(Info, false) : new List<ActionInfo>();
                foreach (ActionInfo act in actions)
                {
                    if (act.Name == actionName && act.ArgNames.Length == arguments.Count && action == act.ToString())
                    {
                        retval = act;
                        break;
                    }
                }
            }
            return retval;
        }

        /// <summary>
        /// Set the action name to be invoked.
        /// </summary>
        /// <remarks>The name may represent global packages method (e.g. a string method call) 
        /// or an action ("Click", "PressKey") to be invoked on a repository element.
        /// </remarks>
        [DisplayName("Action name")]
        public string ActionName
        {
            get { return actionName; }
            set
            {
                if (actionName != value)
                {
                    if ((value != null) && (!string.IsNullOrEmpty(value)))
                    {
                        String new_name = "";
                        int idx;
                        if ((idx = value.IndexOf('(')) != -1)
                        {
                            //remove arguments if any. we might get this when coming from 
                            //the action selection dialog
                            new_name = value.Substring(0, idx);
                        }
                        else
                        {
                            new_name = value;
                        }
                        if ((actionName != null && idx > 0 && Action != value) || actionName != new_name)
                        {
                            actionName = new_name.Trim();
                            Action = GetBestAction();
                        }
                    }
                    else
                        Action = null;
                }
            }
        }

        /// <inheritdoc/> 
        public override string ToString()
        {
            string retval = string.Format("(InvokeAction) ActionName:{0}", actionName);
            for (int i = 0; i < arguments.Count; i++)
            {
                Argument arg = arguments[i];
                retval += string.Format(" Arg{0}:{1}", i + 1, arg.IsBound ? arg.BoundValue : arg.Value);
            }
            CaseInsensitiveString rvarname = GetBoundVariableName(returnValueTarget);
            if (rvarname != null)
                retval += " Return value variable:" + rvarname.ToString();
            return retval;
        }

        /// <summary>
        /// Get this items invoke action type.
        /// </summary>
        [Browsable(false)]
        public InvokeActionType ActionType
        {
            get
            {
                if (actionInfo == null)
                    return InvokeActionType.Unknown;
                if (!actionInfo.IsTyped)
                    return InvokeActionType.Custom;
                return InvokeActionType.Adaptor;
            }
        }

        /// <summary>
        /// Name of the type of record item. User interfaces may display this 
        /// in record tables as the recordable type.
        /// </summary>
        [Browsable(false)]
        public override string DisplayName
        {
            get
            {
                // resolves the best matching action if none is set yet
                _ = this.Action;
                return "Invoke action";
            }
        }

        /// <summary>
        /// Gets the image based location of the base item; setting it has no effect.
        /// </summary>
        [Browsable(false)]
        public override ImageSearchProperties ImageBasedLocation
        {
            get { return base.ImageBasedLocation; }
            set { /* Not used */ }
        }
        #endregion

        /// <inheritdoc/> 
        public override RecordItem Clone()
        {
            return new InvokeActionRecordItem(this);
        }

        Core.Repository.RepositoryEntry RepoEntry
        {
            get
            {
                return BindToRepository(Owner.Repository);
            }
        }

        /// <summary>
        /// Returns the default message that describes this RecordItem.
        /// </summary>
        /// <returns>Message describing this recordable.</returns>
        public override string GetDefaultMessage()
        {
            List<String> args = new List<String>();
            foreach (Argument arg in arguments)
                args.Add(StringTools.MakeConstantOrVarExpr("variable ${0}", "'" + arg.Value + "'", arg.BoundVariableName));

            return string.Format("{0}Invoking {1}({2}) on item '{3}'.", GetCommentPrefixLine(),
                ActionName,
                ExpressionGenerator.MakeArgumentsExpr(args.ToArray()),
                this.RepoItemMsgName);
        }

        /// <summary>
        /// Enumerate possible renamable targets.
        /// </summary>
        /// <returns>The enumerator.</returns>
        /// <param name="targets">Targets.</param>
        public override void GetBindableTargetNames(IList<string> targets)
        {
            targets.Add(returnValueTarget);
        }

        /// <summary>
        /// Examines this recordable for direct (non-arbitrary expression) variable bindings to other variable names.
        /// </summary>
        /// <returns><c>true</c> if this instance has bindings; otherwise, <c>false</c>.</returns>
        public override bool HasBindings() { return RecordItemIArgumentsBindingHelper.HasBindings(this, base.HasBindings()); }

        /// <summary>
        /// Renames a variable in this Recordable instance.
        /// </summary>
        /// <returns><c>true</c> if this instance was modified, <c>false</c> otherwise.</returns>
        /// <param name="oldName">Old name.</param>
        /// <param name="newName">New name.</param>
        public override bool RenameVariableInBindings(CaseInsensitiveString oldName, CaseInsensitiveString newName) { return RecordItemIArgumentsBindingHelper.RenameVariableInBindings(this, oldName, newName, base.RenameVariableInBindings); }

        /// <summary>
        /// Gets the names of all bound variables for this instance.
        /// </summary>
        /// <returns>The bound variable names.</returns>
        public override System.Collections.Generic.ICollection<CaseInsensitiveString> GetBoundVariableNames()
        {
            return RecordItemIArgumentsBindingHelper.GetBoundVariableNames(this, base.GetBoundVariableNames());
        }

        Type IReturnVariable.ReturnType
        {
            get
            {
                return Action?.Descriptor?.Returns?.Type ?? typeof(void);
            }
        }

        CaseInsensitiveString IReturnVariable.ReturnVariable
        {
            get { return GetBoundVariableName(returnValueTarget) ?? string.Empty; }
            set { Bind(returnValueTarget, value); }
        }

        Arguments IArguments.Arguments
        {
            get { return arguments; }
        }

        int IArguments.ArgumentCount
        {
            get { return arguments.Count; }
        }

        bool IArguments.IsBrowsable
        {
            get
            {
                return !string.IsNullOrEmpty(actionName);
            }
        }

        bool IArguments.IsReadOnly
        {
            get { return false; }
        }

        bool IArguments.IsRenamable
        {
            get { return ActionType != InvokeActionType.Adaptor; }
        }

        string IArguments.PropertyName
        {
            get
            {
                if (Action != null)
                    return Action.ToString();
                else
                    return "NoAction";
            }
        }

        bool IArguments.SetArguments(Arguments args)
        {
            arguments = args;
            Action = GetBestAction();
            return true;
        }

        Repository.ElementRepository IArguments.Repository
        {
            get { return Repository; }
        }

        void IArguments.Refresh()
        {
            Action = GetBestAction();
        }

        System.Collections.Generic.ICollection<Type> IArguments.SupportedTypes
        {
            get { return RecordTable.SupportedInvokeArgumentTypes.Values; }
        }

        string IReturnVariable.ReturnValueTarget => returnValueTarget;

        /// <summary>
        /// Result of validata check. 
        /// May indicate that design time changes of values are required!
        /// </summary>
        /// <returns>A validation result.</returns>
        public override IValidationResult Validate()
        {
            var result = new CombinedValidationResult(base.Validate());
            if (this.Enabled)
            {
                if (String.IsNullOrEmpty(ActionName) || String.IsNullOrEmpty(ActionName.Trim()))
                    AppendValidationMessage(result, MessageLevel.Error, "Action name must not be empty", "Set the action name to be invoked");
                var rvarname = GetBoundVariableName(returnValueTarget);
                if (rvarname != null && !Owner.VariableStore.ContainsVariable(rvarname))
                    AppendValidationMessage(result, MessageLevel.Error, "The selected 'Return value variable' is missing", "Select a variable or (Unbound)");
            }
            result.Append(arguments.Validate());
            return result;
        }
    }
}
