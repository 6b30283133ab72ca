/*
 * Turns Jira field metadata plus a stored value into editable view models, one subclass per Jira
 * schema type. Field.Create picks the subclass from the type name. Each constructor parses the
 * stored value (a dictionary with a name or id, a string, a number or an array) and throws
 * FieldNonParsableException when the shape is unknown; Create turns that into a disabled
 * NonParsableValueField. Callers then read HasValue and call either GetBodyTemplate, for a request
 * body, or GetUrlTemplate, for URL text. Disabled fields either throw from these methods or pass
 * their input through unchanged, so the settings view models here check Enabled before asking for
 * templates.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

using Ranorex.Contracts.Integrations.Jira;
using Ranorex.Contracts.Integrations.Jira.JiraModel;
using Ranorex.Mvvm.Commands;

namespace Ranorex.Integrations.Jira.ViewModels
{
    abstract class Field : Mvvm.ViewModel
    {
        public MetadataField FieldInfo { get; }
        public Common.Types.Name Name => FieldInfo.Name;

        /// <summary>
        /// Uses the type name from the metadata; the second overload lets the array case dispatch
        /// again on the item type while keeping the same metadata.
        /// </summary>
        public static Field Create(MetadataField info, object value)
        {
            return Create(info, info.TypeName, value);
        }

        public static Field Create(MetadataField info, Common.Types.Name typeName, object value)
        {
            // Constructor failures are absorbed here. FieldNonParsableException means a known type
            // whose value has an unexpected shape. Any other exception, such as a failed cast or
            // lookup inside a constructor, yields TypeNotSupportedField. So Create does not throw
            // for either kind.
            try
            {
                switch (typeName.Value)
                {
                    case "string": return new StringField(info, value);
                    case "priority": return new PriorityField(info, value);
                    case "issuetype": return new IssueTypeField(info, value);
                    case "user": return new UserField(info, value);
                    case "number": return new NumberField(info, value);
                    // Attachment and project values are kept exactly as read and are not edited.
                    case "attachment":
                    case "project": return new IgnoredField(info, value);
                    case "option": return new OptionField(info, value);
                    case "array":
                        // The item type comes from the schema's items entry. A field of that type
                        // is built with no value only to test whether it would be ignored, and is
                        // then discarded.
                        var itemType = (string)DictUtils.SubDict(info.Data, "schema")["items"];
                        var basicTypeField = Create(info, new Common.Types.Name(itemType), null);
                        if (basicTypeField is IgnoredField)
                            return new IgnoredField(info, value);

                        // Only arrays of strings get an editable list. For example, items "string"
                        // gives ArrayField, while items "user" gives TypeNotSupportedField even
                        // though UserField exists.
                        Field finalField = itemType == "string" ? (Field)new ArrayField(info, value)
                            : new TypeNotSupportedField(info);
                        return finalField;
                    default: return new TypeNotSupportedField(info);
                }
            }
            catch (FieldNonParsableException)
            {
                return new NonParsableValueField(info);
            }
            catch (System.Exception)
            {
                return new TypeNotSupportedField(info);
            }
        }

        protected Field(MetadataField info)
        {
            FieldInfo = info;
        }

        /// <summary>
        /// Decides whether a field is stored or dropped: the settings view models remove the stored
        /// entry when this is false, and the required-fields check reports any field where it is
        /// false.
        /// </summary>
        public abstract bool HasValue { get; }

        /// <summary>
        /// Starts true; the issue-type, unsupported, unparsable and ignored fields set it false in
        /// their constructors, and the save loops skip disabled fields.
        /// </summary>
        public bool Enabled { get; set; } = true;

        public abstract object GetBodyTemplate();
        public abstract object GetUrlTemplate();
    }

    class StringField : Field
    {
        public StringField(MetadataField info, object value)
            : base(info)
        {
            // Null stays null; any other object is stored as its ToString text.
            Value = value != null ? value.ToString() : null;
        }

        string value;
        public string Value
        {
            get { return value; }
            set { SetProperty(ref this.value, value, nameof(Value)); }
        }

        /// <summary>
        /// Whitespace-only text counts as no value.
        /// </summary>
        public override bool HasValue => !string.IsNullOrWhiteSpace(Value);

        public override object GetBodyTemplate() => Value;
        public override object GetUrlTemplate() => Value;
    }

    class IssueTypeField : Field
    {
        public IssueTypeField(MetadataField info, object value)
            : base(info)
        {
            // Shown but not editable. HasValue is always true, so a required issue type never
            // fails validation. Both template methods throw, so the field must stay disabled to be
            // skipped on save.
            Enabled = false;
            // Accepts a dictionary with a name entry or a Name; null leaves Value null, and
            // anything else is unparsable.
            if (value is Dictionary<string, object> dict && dict.TryGetValue("name", out var val))
                Value = val.ToString();
            else if (value is Common.Types.Name typeName)
                Value = typeName.Value;
            else if (value != null)
                throw new FieldNonParsableException();
        }

        string value;
        public string Value { get { return value; } set { SetProperty(ref this.value, value, nameof(Value)); } }
        public override bool HasValue => true;
        public override object GetBodyTemplate() => throw new System.NotSupportedException();
        public override object GetUrlTemplate() => throw new System.NotSupportedException();
    }

    class UserField : Field
    {
        public UserField(MetadataField info, object value)
            : base(info)
        {
            // Accepts a dictionary holding name, the body-template form, or a plain string, the
            // URL form; null leaves no user.
            if (value is Dictionary<string, object> dict && dict.TryGetValue("name", out var val))
                UserName = val.ToString();
            else if (value is string username)
                UserName = username;
            else if (value != null)
                throw new FieldNonParsableException();
        }

        string userName;
        public string UserName { get { return userName; } set { SetProperty(ref userName, value, nameof(UserName)); } }

        /// <summary>
        /// Unlike StringField, a whitespace-only user name counts as a value.
        /// </summary>
        public override bool HasValue => !string.IsNullOrEmpty(UserName);

        public override object GetBodyTemplate()
        {
            if (!HasValue)
                return null;
            // Wrapping the name lets the stored value come back through the dictionary branch of
            // the constructor.
            return new Dictionary<string, object> { ["name"] = UserName };
        }

        public override object GetUrlTemplate()
        {
            return UserName;
        }
    }

    class PriorityField : Field
    {
        public PriorityField(MetadataField info, object value)
            : base(info)
        {
            // The metadata must hold allowedValues as an object array of dictionaries with a name
            // entry; otherwise the cast or lookup throws and Create returns TypeNotSupportedField.
            // The list only offers choices, and Selected is not checked against it.
            AllowedValues = ((object[])info.Data["allowedValues"]).Cast<Dictionary<string, object>>().Select(dict => dict["name"].ToString()).ToList();

            // A null value keeps the empty-string default of selected, so HasValue is false.
            if (value is Dictionary<string, object> dictValue && dictValue.TryGetValue("name", out var val))
                selected = val.ToString();
            else if (value is string username)
                selected = username;
            else if (value != null)
                throw new FieldNonParsableException();

            // Clearing sets Selected to null, which HasValue also treats as no value.
            CommandClear = new DelegateCommand(() => Selected = null);
        }

        public List<string> AllowedValues { get; } = new List<string>();

        string selected = string.Empty;
        public string Selected { get { return selected; } set { SetProperty(ref this.selected, value, nameof(Selected)); } }

        public override bool HasValue => !string.IsNullOrWhiteSpace(Selected);

        public System.Windows.Input.ICommand CommandClear { get; }

        public override object GetBodyTemplate()
        {
            if (!HasValue)
                return null;
            return new Dictionary<string, object> { ["name"] = Selected };
        }

        public override object GetUrlTemplate()
        {
            return Selected;
        }
    }

    class ArrayField : Field
    {
        readonly string itemType;
        /// <summary>
        /// Separator between items in URL form, built from the field name. The same string both
        /// splits stored text and joins it back. For example, if the name formats as labels,
        /// "a&amp;labels=b" becomes items a and b and joins back to the same text.
        /// </summary>
        readonly string urlListDelim;

        public ArrayField(MetadataField field, object values) : base(field)
        {
            itemType = (string)DictUtils.SubDict(field.Data, "schema")["items"];
            urlListDelim = $"&{field.Name}=";

            // An empty string still yields one empty item, because Split returns a single element;
            // the array then has a value even though that item does not.
            if (values is string stringValue)
            {
                foreach (var item in stringValue.Split(new string[] { urlListDelim }, System.StringSplitOptions.None))
                    Fields.Add(Create(field, new Common.Types.Name(itemType), item));
            }
            else if (values is object[] items)
            {
                foreach (var item in items)
                    Fields.Add(Create(field, new Common.Types.Name(itemType), item));
            }
            else if (values != null)
            {
                throw new FieldNonParsableException();
            }

            CommandAddItem = new DelegateCommand<Field>(AddItem);
            CommandDeleteItem = new DelegateCommand<Field>(DeleteItem);
        }

        /// <summary>
        /// Factory for new list entries; each one is built through Create with the placeholder text
        /// new item.
        /// </summary>
        public System.Func<object> CreateNewItem => () => Create(FieldInfo, new Common.Types.Name(itemType), "new item");

        readonly ObservableCollection<Field> fields = new ObservableCollection<Field>();
        public ObservableCollection<Field> Fields => fields;

        public System.Windows.Input.ICommand CommandAddItem { get; }
        public System.Windows.Input.ICommand CommandDeleteItem { get; }

        internal void AddItem(Field sf)
        {
            fields.Add(sf);
            // The name is not a real property. The notification only tells listeners that the list
            // changed; JiraSettingsFieldsViewModel forwards it like any other non-validation
            // change.
            OnPropertyChanged("Propagate fields change");
        }

        void DeleteItem(Field sf)
        {
            fields.Remove(sf);
            OnPropertyChanged("Propagate fields change");
        }

        /// <summary>
        /// True for any item, even blank ones.
        /// </summary>
        public override bool HasValue => Fields.Any();

        public override object GetBodyTemplate()
        {
            if (!HasValue)
                return null;
            // Each item contributes its own body template, so string items give a string array.
            return Fields.Select(f => f.GetBodyTemplate()).ToArray();
        }

        public override object GetUrlTemplate()
        {
            if (!HasValue)
                return null;
            return string.Join(urlListDelim, Fields.Select(f => f.GetUrlTemplate()));
        }
    }

    class OptionField : Field
    {
        /// <summary>
        /// Sentinel option offered only for optional fields; selecting it counts as no value.
        /// </summary>
        internal const string NoneSelectedId = "-1";
        internal const string NoneSelectedValue = "None";

        public OptionField(MetadataField info, object value)
            : base(info)
        {
            InitializeOptions(info);
            InitializeValue(info, value);
        }

        string value;
        public string Value { get { return value; } set { SetProperty(ref this.value, value, nameof(Value)); } }

        public override bool HasValue => !string.IsNullOrWhiteSpace(Value) && Value != NoneSelectedId;

        IReadOnlyCollection<Option> options;
        public IReadOnlyCollection<Option> Options => options;

        public override object GetBodyTemplate()
        {
            if (!HasValue)
                return null;
            // Options are sent by id, not by their display value.
            return new Dictionary<string, object>() { ["id"] = Value };
        }

        public override object GetUrlTemplate()
        {
            return Value;
        }

        void InitializeValue(MetadataField info, object value)
        {
            // A dictionary carries the id, and the backing field is set directly, so no change
            // notification is raised.
            if (value is Dictionary<string, object> dictValue)
            {
                this.value = dictValue["id"].ToString();
                return;
            }

            if (value != null)
            {
                // Any other non-null value, such as URL text, is taken as the id text.
                Value = value.ToString();
                return;
            }

            // With no stored value, optional fields start on the sentinel. Required fields stay
            // null, so HasValue is false and the required-fields check reports them.
            if (!info.Required)
                this.value = NoneSelectedId;
        }

        void InitializeOptions(MetadataField info)
        {
            // allowedValues must be an object array of dictionaries with id and value entries. If
            // it is not an object array, as yields null, Cast throws, and Create turns that into
            // TypeNotSupportedField.
            var options = (info.Data["allowedValues"] as object[])
                .Cast<IDictionary<string, object>>()
                .Select(x => new Option(x["id"].ToString(), x["value"]))
                .ToList();

            // The sentinel is inserted first so it heads the option list.
            if (!info.Required)
                options.Insert(0, new Option(NoneSelectedId, NoneSelectedValue));

            this.options = options;
        }

        internal class Option
        {
            public Option(string id, object value)
            {
                Id = id;
                Value = value;
            }

            public string Id { get; }
            public object Value { get; }

            /// <summary>
            /// Equal only when the runtime types match and both Id and Value compare equal.
            /// </summary>
            public override bool Equals(object obj)
            {
                if (obj == null || GetType() != obj.GetType())
                    return false;

                var other = (Option)obj;
                return Id.Equals(other.Id) && Value.Equals(other.Value);
            }

            /// <summary>
            /// Mixes the two member hashes by multiplying the running value and xoring in each
            /// hash, letting overflow wrap under unchecked. A null member adds 0, so options with
            /// equal Id and Value get equal hashes.
            /// </summary>
            public override int GetHashCode()
            {
                unchecked
                {
                    const int offset = (int)2166136261;
                    const int prime = 16777619;

                    var hash = offset;
                    hash = hash * prime ^ (Id != null ? Id.GetHashCode() : 0);
                    hash = hash * prime ^ (Value != null ? Value.GetHashCode() : 0);

                    return hash;
                }
            }
        }
    }

    sealed class TypeNotSupportedField : Field
    {
        public TypeNotSupportedField(MetadataField info)
            : base(info)
        {
            Enabled = false;
        }

        /// <summary>
        /// Names the unsupported type through the metadata's DisplayType in a localised message.
        /// </summary>
        public string Message => string.Format(Ranorex.Integrations.Jira.Resources.JiraIntegrationResources.JsdFieldNotSupported1A, FieldInfo.DisplayType);

        /// <summary>
        /// Never has a value, so a required field of an unsupported type always triggers the
        /// required-fields message.
        /// </summary>
        public override bool HasValue => false;

        public override object GetBodyTemplate() => throw new System.NotSupportedException();
        public override object GetUrlTemplate() => throw new System.NotSupportedException();
    }

    sealed class NonParsableValueField : Field
    {
        public NonParsableValueField(MetadataField info) : base(info)
        {
            Enabled = false;
        }

        public string Message => Ranorex.Integrations.Jira.Resources.JiraIntegrationResources.JsdFieldNotParsable;

        /// <summary>
        /// Never has a value, so a required field with an unparsable stored value always triggers
        /// the required-fields message.
        /// </summary>
        public override bool HasValue => false;

        public override object GetBodyTemplate() => throw new System.NotSupportedException();
        public override object GetUrlTemplate() => throw new System.NotSupportedException();
    }

    sealed class IgnoredField : Field
    {
        /// <summary>
        /// Raw input, returned unchanged by both template methods.
        /// </summary>
        readonly object value;

        public IgnoredField(MetadataField info, object value) : base(info)
        {
            this.value = value;
            Enabled = false;
        }

        /// <summary>
        /// Always reports a value, so it never fails the required-fields check.
        /// </summary>
        public override bool HasValue => true;

        public override object GetBodyTemplate() => value;

        public override object GetUrlTemplate() => value;
    }

    class NumberField : Field
    {
        public NumberField(MetadataField info, object fieldValue)
            : base(info)
        {
            // Accepts text, the URL form, or a double or long from a parsed body; anything else is
            // unparsable.
            if (fieldValue is string stringValue)
                Value = stringValue;
            else if (fieldValue is double doubleValue)
                Value = doubleValue.ToString();
            else if (fieldValue is long intValue)
                Value = intValue.ToString();
            else if (fieldValue != null)
                throw new FieldNonParsableException();

            // The message appears only when the text is non-empty and does not parse as a double;
            // for example, empty text gives no message and 12x gives one.
            AddValidation(nameof(Value), () => IsNonEmptyNumber(Value) ? Ranorex.Integrations.Jira.Resources.JiraIntegrationResources.JsdFieldNumberValidation : null);
        }

        string value;
        public string Value { get { return value; } set { SetProperty(ref this.value, value, nameof(Value)); } }
        /// <summary>
        /// double.TryParse here uses the current culture, so whether text such as 1,5 counts as a
        /// number depends on the locale.
        /// </summary>
        public override bool HasValue => double.TryParse(Value, out _);

        public override object GetBodyTemplate()
        {
            bool valueParsingOk = double.TryParse(Value, out var parsedValue);
            // The conditional has type double, so an unparsable or empty value becomes 0.0 rather
            // than null.
            return valueParsingOk ? parsedValue : 0;
        }

        public override object GetUrlTemplate()
        {
            if (!HasValue)
                return null;

            return Value;
        }

        internal static bool IsNonEmptyNumber(string str)
        {
            // True means the text is in error: something was typed but it does not parse; null or
            // empty returns false.
            return !string.IsNullOrEmpty(str) && !double.TryParse(str, out _);
        }
    }

    /// <summary>
    /// Signals a value whose shape a field constructor does not accept; Field.Create catches it.
    /// </summary>
    class FieldNonParsableException : System.Exception
    {
        public FieldNonParsableException()
        {
        }
    }
}
