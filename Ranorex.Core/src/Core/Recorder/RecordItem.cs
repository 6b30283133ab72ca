using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using Ranorex.Core.Data;
using Ranorex.Core.Repository;
using Ranorex.Core.Validation;
using Ranorex.Libs;
using Ranorex.Libs.Util;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
  /// <summary>
  /// Represents a recorded action.
  /// </summary>
  [TypeDescriptionProvider("Ranorex.Controls.RecordItemBindingsDescriptionProvider, Ranorex.Controls")]
  public abstract class RecordItem : IValidationResultProvider
  {
    private readonly Dictionary<string, CaseInsensitiveString> dataBindings = new Dictionary<string, CaseInsensitiveString>(4);
    private bool enabled = true;
    private bool optional;
    private RecordTable owner;
    private string comment;

    /// <summary>
    /// This constructor is internally used to recreate a recorder item from XML.
    /// </summary>
    /// <param name="node"></param>
    /// <param name="owner"></param>
    internal RecordItem(XmlNode node, RecordTable owner)
    {
      Owner = owner;
      Comment = node.HasChild("comment") ? node.Child("comment").InnerText : "";
      Enabled = node.Get<bool>("enabled", true);
      Optional = node.Get<bool>("optional", false);

      // migrate from the outdated exceptionOnFail attribute
      if (node.HasAttribute("exceptiononfail"))
      {
        Optional = !node.Get<bool>("exceptiononfail");
      }

      if (node.HasChild("bindings"))
      {
        foreach (XmlNode b in node.Child("bindings").GetChildren("binding"))
        {
          dataBindings.Add(b["target"], (CaseInsensitiveString)b["variable"]);
        }
      }
    }

    /// <summary>
    /// Clones the specified action
    /// </summary>
    /// <param name="recordItem">Action to clone</param>
    protected RecordItem(RecordItem recordItem)
    {
      dataBindings = new Dictionary<string, CaseInsensitiveString>(recordItem.dataBindings);
      owner = recordItem.owner;
      comment = recordItem.comment;
      enabled = recordItem.enabled;
      optional = recordItem.optional;
    }

    /// <summary>
    /// Used to create record item that was not yet assigned to a <see cref="RecordTable"/>.
    /// </summary>
    /// <param name="comment"></param>
    protected RecordItem(string comment, RecordTable owner)
    {
      Owner = owner;
      Comment = comment;
    }

    /// <summary>
    /// Used to create record item that was not yet assigned to a <see cref="RecordTable"/>.
    /// </summary>
    protected RecordItem(RecordTable owner) : this(string.Empty, owner)
    {
    }

    /// <summary>
    /// Get or sets a comment for the action that will appear in the actions
    /// table and the report.
    /// </summary>
    [Editor("Ranorex.Controls.RxSimpleMultilineEditor, Ranorex.Controls", typeof(UITypeEditor))]
    [Description("Adds a comment that will appear in the actions table and the report.")]
    public string Comment
    {
      get
      {
        return comment;
      }
      set
      {
        comment = value.Trim();
      }
    }

    /// <summary>
    /// Obtains or sets a boolean value that indicates if the action
    /// is enabled or disabled.
    /// </summary>
    [Description("Set to 'True' (default) to enable the action. This means it will be executed as part of the test run. " +
                  "Set to 'False' to disable it. In the actions table, you can also select\u00A0an action and press\u00A0Ctrl\u00A0+\u00A0E to\u00A0enable or disable it.")]
    public bool Enabled
    {
      get
      {
        return enabled;
      }
      set
      {
        enabled = value;
      }
    }

    /// <summary>
    /// Defines if this item can fail without losing validity.
    /// </summary>
    [DisplayName(@"Continue on fail")]
    [Description("Set to 'False' (default) to abort test execution if this action fails. Set to 'True' to continue with the next action if this action fails.")]
    public bool Optional
    {
      get { return optional; }
      set { optional = value; }
    }

    /// <summary>
    /// Gets the name of the action.
    /// </summary>
    [Browsable(false)]
    public abstract string DisplayName { get; }

    /// <summary>
    /// Fills the specified list with the names of the targets of this action that can be bound to variables.
    /// </summary>
    /// <param name="targets">List receiving the target names</param>
    public abstract void GetBindableTargetNames(IList<string> targets);

    /// <summary>
    /// Creates a clone of the action.
    /// </summary>
    /// <returns>Clone of the recorder item</returns>
    public abstract RecordItem Clone();

    /// <summary>
    /// Validates the action.
    /// </summary>
    /// <returns>The validation result</returns>
    public abstract IValidationResult Validate();

    /// <summary>
    /// Gets a value indicating whether the action is a remote recItemControl
    /// or not.
    /// </summary>
    [Browsable(false)]
    public virtual bool IsRemote
    {
      get { return false; }
    }

    /// <summary>
    /// The <see cref="RecordTable"/> owning this <see cref="RecordItem"/>
    /// </summary>
    [Browsable(false)]
    public RecordTable Owner
    {
      get { return owner; }
      set { owner = value; }
    }

    /// <summary>
    /// This property allows a record item to prevent being converted to user code.
    /// </summary>
    [Browsable(false)]
    public virtual bool IsUserCodeConvertable
    {
      get { return true; }
    }

    /// <summary>
    /// This property allows a record item to prevent being merged to user code.
    /// </summary>
    [Browsable(false)]
    public virtual bool IsUserCodeMergeable
    {
      get { return IsUserCodeConvertable; }
    }

    /// <summary>
    /// Gets a value indicating whether validation warnings are enabled.
    /// </summary>
    [Browsable(false)]
    internal static bool ValidationWarningsEnabled
    {
      get { return Configuration.Current.Recorder.EnableValidationWarnings; }
    }

    /// <summary>
    /// Creates an XML representation of the action.
    /// </summary>
    /// <param name="parent">Parent node for the new node</param>
    /// <param name="withBlobs"></param>
    /// <returns>Resulting XML node</returns>
    public virtual XmlNode CreateXmlNode(XmlNode parent, bool withBlobs)
    {
      XmlNode childNode = parent.CreateElement("recitem");
      childNode.AddElementChildWithText("comment", Comment);
      childNode["enabled"] = ValueConverter.ToString(enabled);
      childNode["optional"] = ValueConverter.ToString(optional);

      //save bindings
      XmlNode bindingsNode = childNode.CreateElement("bindings");
      childNode.AddChild(bindingsNode);
      foreach (var target in dataBindings.Keys)
      {
        XmlNode bindingNode = childNode.CreateElement("binding");
        bindingNode["target"] = target;
        bindingNode["variable"] = dataBindings[target].ToString();
        bindingsNode.AddChild(bindingNode);
      }

      return childNode;
    }

    /// <summary>
    /// Creates an XML representation of the action.
    /// </summary>
    /// <param name="parent">Parent node for the new node</param>
    /// <param name="withBlobs"></param>
    /// <param name="includeCodeCache"></param>
    /// <returns>Resulting XML node</returns>
    public virtual XmlNode CreateXmlNode(XmlNode parent, bool withBlobs, bool includeCodeCache)
    {
      return CreateXmlNode(parent, withBlobs);
    }

    /// <summary>
    /// Binds the specified data variable to the specified target attribute
    /// of this recorder item.
    /// </summary>
    /// <param name="targetName">Target attribute name</param>
    /// <param name="variableName">Data variable name</param>
    public void Bind(string targetName, CaseInsensitiveString variableName)
    {
      if (variableName == null)
      {
        throw new ArgumentNullException("variableName");
      }

      if (variableName.ToString() == string.Empty)
      {
        return;
      }

      dataBindings[targetName] = variableName;

      owner.VariableStore.EnsureVariableExists(variableName);
    }

    /// <summary>
    /// Unbinds all target attribute bindings from this recorder item.
    /// </summary>
    public void UnbindAll()
    {
      dataBindings.Clear();
    }

    /// <summary>
    /// Unbinds the target from its current binding.
    /// </summary>
    /// <param name="targetName">Target attribute name</param>
    /// <returns>True if target had binding before unbinding it, false otherwise</returns>
    public bool Unbind(string targetName)
    {
      return dataBindings.Remove(targetName);
    }

    /// <summary>
    /// Obtains the name of the data variable bound to the specified target
    /// attribute of this recorder item.
    /// </summary>
    /// <param name="targetName">Target attribute name</param>
    /// <returns>Name of the data variable or null if the specified target attribute is unbound</returns>
    public CaseInsensitiveString GetBoundVariableName(string targetName)
    {
      dataBindings.TryGetValue(targetName, out var val);
      return val;
    }

    /// <summary>
    /// Obtains the default value of the data variable bound to the specified target
    /// attribute of this recorder item.
    /// </summary>
    /// <param name="targetName">Target attribute name</param>
    /// <returns>Value of the referenced variable or <c>null</c> if the specified target attribute is unbound</returns>
    public string GetBoundVariableDefaultValue(string targetName)
    {
      return Owner.VariableStore.GetDefaultValue(GetBoundVariableName(targetName));
    }

    /// <summary>
    /// Returns whether or not the specified target is bound to a variable.
    /// </summary>
    /// <param name="targetName">Target attribute name</param>
    /// <returns>True if the specified target attribute is bound, otherwise false</returns>
    public bool IsBound(string targetName)
    {
      return GetBoundVariableName(targetName) != null;
    }

    /// <summary>
    /// Returns whether or not some of this item's targets are bound to variables.
    /// </summary>
    /// <returns>True if some of the item targets are bound, otherwise false</returns>
    public virtual bool HasBindings()
    {
      return dataBindings.Count > 0;
    }

    /// <summary>
    /// Renames the name of the variable in all bindings of this item
    /// </summary>
    /// <param name="oldName">Variable name to rename</param>
    /// <param name="newName">New variable name</param>
    /// <returns>True if some binding had referenced the old name, otherwise false.</returns>
    public virtual bool RenameVariableInBindings(CaseInsensitiveString oldName, CaseInsensitiveString newName)
    {
      var targetsToRename = new List<string>();
      foreach (var pair in dataBindings)
      {
        if (pair.Value == oldName)
        {
          targetsToRename.Add(pair.Key);
        }
      }

      foreach (var target in targetsToRename)
      {
        dataBindings[target] = newName;
      }

      return targetsToRename.Count > 0;
    }

    /// <summary>
    /// Returns all variable names bound to targets in this item.
    /// </summary>
    /// <returns>The bound variable names</returns>
    public virtual ICollection<CaseInsensitiveString> GetBoundVariableNames()
    {
      return dataBindings.Values;
    }

    /// <summary>
    /// Creates a deep clone of the action including child actions (if any).
    /// Use this method to include all data, including blobs. The clone() method
    /// omits blob data for storage efficiency.
    /// </summary>
    /// <returns>Deep clone of recorder item</returns>
    public virtual RecordItem CloneWithBlobs()
    {
      return Clone();
    }

    internal virtual LongHash AppendChangeStateHash(LongHash hash)
    {
      // the 'Type' of this item has not to be taken into account,
      // since it will always be different
      hash.Add(Comment).Add(enabled).Add(optional);

      foreach (var target in dataBindings.Keys)
      {
        hash.Add(target);
        hash.Add(dataBindings[target].ToString());
      }

      return hash;
    }

    internal string GetCommentPrefixLine()
    {
      if (!String.IsNullOrEmpty(Comment))
      {
        return Comment + "\r\n";
      }

      return String.Empty;
    }
    internal void AppendValidationMessage(IValidationResult result, MessageLevel messageLevel, string errorMessage, string resolveMessage)
    {
      if (messageLevel == MessageLevel.Error
      || (Enabled && ValidationWarningsEnabled))
      {
        var message = new RecordItemValidationMessage(messageLevel, this, errorMessage, resolveMessage);
        result.Append(message);
      }
    }

    protected void ValidateBoundValue<T>(IValidationResult result, string targetName)
    {
      if (!Enabled || !ValidationWarningsEnabled)
      {
        return;
      }
      var isBound = IsBound(targetName);
      if (isBound)
      {
        if (!ValueConverter.TryFromString<T>(GetBoundVariableDefaultValue(targetName), out _))
        {
          var errorMsg = $"The default value bound to '{targetName}' is not recognized as a valid '{typeof(T).Name}'";
          AppendValidationMessage(result, MessageLevel.Warning, errorMsg, "Provide a valid value");
        }
      }
    }

    protected void ValidateMustBeBoundVariable(IValidationResult result, string targetName)
    {
      if (!Enabled)
      {
        return;
      }

      var isBound = IsBound(targetName);

      if (isBound)
      {
        return;
      }

      var errorMsg = $"There is no variable bound to '{targetName}'";
      AppendValidationMessage(result, MessageLevel.Error, errorMsg, "Provide a variable");
    }


    protected void ValidateArgument(string bindingTarget, string argumentDisplayName, bool value, ref IValidationResult result)
    {
      if (!IsBound(bindingTarget))
      {
        return;
      }
      var isArgSet = bool.TryParse(GetBoundVariableDefaultValue(bindingTarget), out _);
      if (isArgSet)
      {
        return;
      }
      AppendValidationMessage(MessageLevel.Error, argumentDisplayName, typeof(bool), ref result);
    }

    protected void ValidateArgument(string bindingTarget, string argumentDisplayName, string value, ref IValidationResult result)
    {
      string val = null;
      MessageLevel msgLevel;
      if (IsBound(bindingTarget))
      {
        msgLevel = MessageLevel.Warning;
        val = GetBoundVariableDefaultValue(bindingTarget);
      }
      else
      {
        msgLevel = MessageLevel.Error;
        val = value;
      }
      if (string.IsNullOrEmpty(val) || string.IsNullOrEmpty(val.Trim()))
      {
        AppendValidationMessage(msgLevel, argumentDisplayName, typeof(string), ref result);
      }
    }

    protected void AppendValidationMessage(MessageLevel msgLevel, string argumentDisplayName, Type expectedType, ref IValidationResult result)
    {
      var errorMsg = string.Format("The '{0} Argument' value is invalid", argumentDisplayName);
      var resolveMsg = string.Format("Provide a valid value of type {1} for the '{0} Argument'", argumentDisplayName, expectedType);
      AppendValidationMessage(result, msgLevel, errorMsg, resolveMsg);
    }
  }
}
