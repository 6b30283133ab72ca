using System;
using System.ComponentModel;
using System.Drawing.Design;
using Ranorex.Core.Data;
using Ranorex.Core.Repository;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Core.Recorder
{
  /// <summary>
  /// Represents an action argument.
  /// </summary>
  [TypeDescriptionProvider("Ranorex.Controls.RecordItemBindingsDescriptionProvider, Ranorex.Controls")]
  public class Argument : IBindToRepository
  {
    private string name;
    private Type valueType;
    private string stringValue;

    /// <summary>
    /// Initializes a new instance of the <see cref="Argument"/> class.
    /// </summary>
    /// <param name="owner">Owning argument list</param>
    /// <param name="node">Node to parse from</param>
    public Argument(Arguments owner, XmlNode node)
    {
      string id = node.Get<string>("id", Guid.NewGuid().ToString());
      var name = node["argname"];
      var value = node.Child("argvalue").InnerText;
      var variable = node.Get<string>("variable", null);
      XmlNode valueTypeNode;
      node.Child("argvaluetype", out valueTypeNode);
      var argTypeName = valueTypeNode != null ? valueTypeNode.InnerText : typeof(string).AssemblyQualifiedName;
      Type valueType = null;
      try
      {
        valueType = ValueConverter.FromString<Type>(argTypeName);
      }
      catch (Exception exc)
      {
        logger.Warn(() => "Failed to load type: " + argTypeName + " - " + exc?.ToString());
      }
      Initialize(owner, id, name, value, valueType, variable, ElementInfo.FromParentNode(node));
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Argument"/> class.
    /// </summary>
    /// <param name="owner">Owning argument list</param>
    /// <param name="name">Argument name</param>
    /// <param name="valueType">Type of the argument's value</param>
    public Argument(Arguments owner, string name, Type valueType)
      : this(owner, Guid.NewGuid().ToString(), name, ValueConverter.ToDefaultString(valueType ?? typeof(string)), valueType, null)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Argument"/> class.
    /// </summary>
    /// <param name="owner">Owning argument list</param>
    /// <param name="arg">Argument this one will copy or move the values from</param>
    /// <param name="name">Argument name</param>
    /// <param name="valueType">Type of the argument's value</param>
    public Argument(Arguments owner, Argument arg, string name, Type valueType)
      : this(owner, arg.Id, name, arg.Value, valueType, arg.BoundVariableName, arg.Info)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Argument"/> class.
    /// </summary>
    /// <param name="owner">Owning argument list</param>
    /// <param name="arg">Argument this one will copy or move the values from</param>
    public Argument(Arguments owner, Argument arg)
      : this(owner, arg.Id, arg.Name, arg.Value, arg.ValueType, arg.BoundVariableName, arg.Info)
    {
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="Argument"/> class from an action descriptor argument.
    /// </summary>
    public Argument(Arguments owner, ActionDescriptor.Argument descriptor)
      : this(owner, descriptor.Name, descriptor.Type)
    {
    }

    private Argument(Arguments owner, CaseInsensitiveString id, string name, string value, Type valueType, CaseInsensitiveString boundVariableName, ElementInfo info = null)
    {
      Initialize(owner, id, name, value, valueType, boundVariableName, info?.Clone());
    }

    /// <summary>
    /// Gets the unique id of the argument
    /// </summary>
    [Browsable(false)]
    public CaseInsensitiveString Id { get; private set; }

    /// <summary>
    /// Gets a value indicating whether the argument is bound to a data variable.
    /// </summary>
    [Browsable(false)]
    public bool IsBound
    {
      get { return BoundVariableName != null; }
    }

    /// <summary>
    /// Gets the name of the data variable bound to the argument
    /// </summary>
    [Browsable(false)]
    public CaseInsensitiveString BoundVariableName { get; private set; }

    /// <summary>
    ///   Gets or sets the argument name.
    /// </summary>
    public string Name
    {
      get { return name; }
      set
      {
        if (name != value)
        {
          var newName = value.Trim();

          // check if the name starts with a number or invalid characters exists
          if (newName.Length == 0 || Char.IsNumber(newName, 0) || StringTools2.FixName(newName, false, string.Empty) != newName)
          {
            throw new RanorexException(
              "The argument name is not valid.");
          }

          if (StringTools.IsVBNetOrCSharpKeyWord(newName))
          {
            throw new RanorexException(
              string.Format("The argument name is not valid, '{0}' is a reserved keyword.", newName));
          }

          // check if the name is unique in the list
          if (OwnerList.GetUniqueName(newName) != newName)
          {
            throw new RanorexException("The argument name must be unique.");
          }

          name = newName;
        }
      }
    }

    /// <summary>
    ///   Gets the owner list.
    /// </summary>
    [Browsable(false)]
    public Arguments OwnerList { get; private set; }

    /// <summary>
    /// Gets all type that this argument (or all arguments of the owner) can take.
    /// </summary>
    [Browsable(false)]
    public System.Collections.Generic.ICollection<Type> SupportedSelectableTypes
    {
      get { return OwnerList.Owner.SupportedTypes; }
    }

    /// <summary>
    /// Gets or sets repository information which is used to select the linked repository element.
    /// </summary>
    [Browsable(false)]
    public ElementInfo Info { get; set; }

    /// <summary>
    /// Returns if the bound-value holds a convertible value depending the current <see cref="ValueType"/>
    /// for this argument. Used while the recorded action executes
    /// </summary>
    [Browsable(false)]
    public bool CanConvertFromBoundValue
    {
      get { return IsBound && ValueConverter.TryFromString(BoundValue, ValueType, out _); }
    }

    /// <summary>
    /// Returns if the value holds a convertible value depending the current <see cref="ValueType"/>
    /// for this argument. Used while the recorded action executes
    /// </summary>
    [Browsable(false)]
    public bool CanConvertFromValue
    {
      get { return ValueConverter.TryFromString(Value, ValueType, out _); }
    }

    /// <summary>
    ///   Gets or sets the argument value type.
    /// </summary>
    [DisplayName(@"Type")]
    public Type ValueType
    {
      get { return valueType ?? typeof(string); }
      set
      {
        valueType = value ?? typeof(string);

        if (IsValueTypeOfRepoEntry)
        {
          stringValue = "";
          Unbind();
        }
        else
        {
          Info = null;
        }
      }
    }

    /// <summary>
    /// Gets the value of the bound variable. If the argument is unbound, its value will be null.
    /// </summary>
    [Browsable(false)]
    public string BoundValue
    {
      get
      {
        if (IsBound)
        {
          var defaultValueUnconverted = VariableStore.GetDefaultValue(BoundVariableName);
          if (TryGetConvertedOrDefaultStringValue(defaultValueUnconverted, out var defaultValue, "r"))
          {
            return defaultValue;
          }
          return defaultValueUnconverted;
        }
        return null;
      }
    }

    /// <summary>
    /// Gets the argument's value in its specified type.
    /// </summary>
    [Browsable(false)]
    public string DisplayValue
    {
      get
      {
        string value = null;

        if (IsValueTypeOfRepoEntry)
        {
          value = RepoItemInfo.ToString();
        }
        else if (IsBound)
        {
          var defaultValue = VariableStore.GetDefaultValue(BoundVariableName);
          if (!TryGetConvertedOrDefaultStringValue(defaultValue, out value, "G"))
          {
            value = defaultValue;
          }
        }
        else
        {
          if (!TryGetConvertedOrDefaultStringValue(stringValue, out value, "G"))
          {
            value = stringValue;
          }
        }

        return value;
      }
    }

    /// <summary>
    /// Gets or sets the weak typed value of the argument.
    /// Remembers the last raw value it got set to.
    /// </summary>
    public string Value
    {
      get => stringValue;
      set
      {
        if (TryGetConvertedOrDefaultStringValue(value, out string val))
        {   // Set value to a converted result of itself (eg 0123 -> 123).
            //Proper representation.
            stringValue = val;
          return;
        }
        // This way we retain eg. currency symbols. I.e. user can decide the format.
        stringValue = value;
      }
    }

    /// <summary>
    ///   Gets or sets the repository item information.
    /// </summary>
    [DisplayName(@"Repository item")]
    [Description("The repository item the action is linked to. Repository items are representations of UI elements.")]
    [Editor("Ranorex.Controls.RecorderRepositorySelectionEditor, Ranorex.Controls", typeof(UITypeEditor))]
    public RepositoryItemInfo RepoItemInfo
    {
      get
      {
        return new RepositoryItemInfo(BindToRepository(), IsRepoItemMissing);
      }
      set
      {
        Info = value == null || value.Entry == null
          ? null
          : new ElementInfo(
            null,
            value.Entry.AbsolutePath,
            null,
            "ItemRecorderEditor",
            value.Entry.Id
          );
      }
    }

    /// <summary>
    /// Gets a value indicating whether this instance's value is of a repository type.
    /// </summary>
    [Browsable(false)]
    public bool IsValueTypeOfRepoEntry
    {
      get { return typeof(Adapter).IsAssignableFrom(ValueType) || typeof(RepoItemInfo).IsAssignableFrom(ValueType); }
    }

    /// <summary>
    /// Gets the owning <see cref="ElementRepository"/>
    /// </summary>
    [Browsable(false)]
    public ElementRepository Repository
    {
      get { return OwnerList.Owner.Repository; }
    }

    [Browsable(false)]
    public bool IsRepoItemMissing
    {
      get { return Info != null && BindToRepository() == null; }
    }

    [Browsable(false)]
    internal VariableStore VariableStore
    {
      get { return OwnerList.VariableStore; }
    }

    /// <summary>
    /// Binds the argument to a data variable or unbinds it.
    /// </summary>
    /// <param name="value">Name of the bound data variable, or null to unbind</param>
    public void Bind(CaseInsensitiveString value)
    {
      if (value == (CaseInsensitiveString)"")
      {
        value = null;
      }

      if (BoundVariableName != value)
      {
        if (value != null)
        {
          VariableStore.EnsureVariableExists(value);
        }
        BoundVariableName = value;
      }
    }

    /// <summary>
    /// Renames the name of all bindings of this item that reference the old name <paramref name="oldName"/> to
    /// the new name <paramref name="newName"/>
    /// </summary>
    /// <param name="oldName">Variable name to rename</param>
    /// <param name="newName">New variable name</param>
    /// <returns>True if some binding had referenced the old name, otherwise false.</returns>
    public bool RenameArgumentVariableInBindings(CaseInsensitiveString oldName, CaseInsensitiveString newName)
    {
      if (IsBound && BoundVariableName == oldName)
      {
        BoundVariableName = newName;
        return true;
      }

      return false;
    }

    /// <summary>
    /// Unbinds the argument from its variable.
    /// </summary>
    public void Unbind()
    {
      BoundVariableName = null;
    }

    /// <summary>
    /// Returns a string representation of the argument.
    /// </summary>
    /// <returns>String representation</returns>
    public override string ToString()
    {
      if (IsBound)
      {
        return String.Format("Bound variable: '${0}' Default value:'{1}'", BoundVariableName, DisplayValue);
      }

      if (!IsValueTypeOfRepoEntry)
      {
        return String.Format("Value: '{0}'", DisplayValue);
      }

      return String.Format("Repository item: {0}", DisplayValue);
    }

    public bool ValuesEqual(Argument otherArg)
    {
      return otherArg != null
			       && BoundVariableName == otherArg.BoundVariableName
			       && Name == otherArg.Name
			       && Value == otherArg.Value
			       && ValueType == otherArg.ValueType
             && Equals(RepoItemInfo, otherArg.RepoItemInfo);
    }

    /// <summary>
    /// Returns the repository entry the argument is bound to.
    /// </summary>
    /// <returns>A <see cref="RepositoryEntry"/> the <see cref="Info"/> relates to, of in null there's no entry bound.</returns>
    public RepositoryEntry BindToRepository()
    {
      var repository = Repository;

      return repository != null
        ? BindToRepository(repository)
        : null;
    }

    /// <summary>
    /// Returns the repository entry the argument is bound to.
    /// </summary>
    /// <param name="repo">The repository to look in</param>
    /// <returns>A <see cref="RepositoryEntry"/> the <see cref="Info"/> relates to, if null there's no entry bound.</returns>
    public RepositoryEntry BindToRepository(ElementRepository repo)
    {
      return IsValueTypeOfRepoEntry && repo != null
        ? repo.GetEntryByInfo(Info, true)
        : null;
    }

    internal string RawValue
    {
      get => stringValue;
      set => stringValue = value;
    }

    /// <summary>
    /// Try to convert <paramref name="rawValue"/> from weakly typed value to the actual value depending
    /// on the <see cref="ValueType"/>, i.e. "123" => <see cref="int"/>, and the back to raw value.
    /// This way we can normalize the representation.
    /// </summary>
    /// <param name="rawValue">The input value to convert and normalize the formatting</param>
    /// <param name="returnVal">The formatted <paramref name="rawValue"/></param>
    /// <returns>True if value was actually converted</returns>
    internal bool TryGetConvertedOrDefaultStringValue(string rawValue, out string returnVal, string format = "r")
    {
      returnVal = rawValue;
      try
      {
        object val = ValueConverter.FromString(rawValue ?? ValueConverter.ToDefaultString(ValueType), ValueType);
        if (val == null) return false;
        returnVal = ValueConverter.ToString(val, format);
        return true;
      }
      catch (Exception)
      {
        return false;
      }
    }

    internal LongHash AppendChangeStateHash(LongHash hash)
    {
      hash.Add(IsBound)
          .Add(BoundVariableName)
          .Add(Name)
          .Add(Id)
          .Add(valueType)
          .Add(stringValue);

      Info?.AppendChangeStateHash(hash);

      return hash;
    }

    internal XmlNode CreateXmlNode(XmlNode parent)
    {
      var childNode = parent.CreateElement("argument");
      if (IsBound)
      {
        childNode["variable"] = BoundVariableName.ToString();
      }
      childNode["argname"] = Name;
      childNode["id"] = Id.ToString();
      childNode.AddElementChildWithText("argvaluetype", ValueConverter.ToString(ValueType));
      childNode.AddElementChildWithText("argvalue", Value);

      if (Info != null)
      {
        Info.AddToXmlNode(childNode);
      }

      return childNode;
    }

    private void Initialize(Arguments owner, CaseInsensitiveString id, string name, string value, Type valueType, CaseInsensitiveString boundVariableName, ElementInfo info)
    {
      Id = id;
      OwnerList = owner;
      this.name = name;
      ValueType = valueType;

      if (!IsValueTypeOfRepoEntry)
      {
        Value = value;
        BoundVariableName = boundVariableName;
      }
      else
      {
        Info = info;
      }
    }

    private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
  }
}
