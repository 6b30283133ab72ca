namespace Ranorex.Integrations.TestRail.Core.RestApi {
    using System.Collections.Generic;
    
    /// <summary>
    /// A test run which has already entries.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class TestrunEntryBase
    {
        /// <summary>
        /// The test run entry's Id.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id { get; set; }
        
        /// <summary>
        /// The test run entry's name (the provided name, if any; otherwise either
        /// the suite name or the milestone name, whatever is applicable).
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
        
        /// <summary>
        /// The configurations that apply to the test run entry.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("config_ids", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<int> Config_ids { get; set; }
        
        /// <summary>
        /// The ID of the test suite for the test run.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("suite_id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Suite_id { get; set; }
        
        /// <summary>
        /// The ID of the user the test run should be assigned to.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("assignedto_id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Assignedto_id { get; set; }
        
        /// <summary>
        /// True for including all test cases of the test suite and false for a
        /// custom case selection (default: true).
        /// </summary>
        [Newtonsoft.Json.JsonProperty("include_all", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Include_all { get; set; }
        
        /// <summary>
        /// An array of case IDs for the custom case selection.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("case_ids", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<int> Case_ids { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static TestrunEntryBase FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<TestrunEntryBase>(data);
        }
    }
    
    /// <summary>
    /// A single test run entry with its associated (already existing) runs.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class TestrunEntryInfo : TestrunEntryBase
    {
        /// <summary>
        /// The runs, if any, already present in the test run entry.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("runs", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<System.Collections.Generic.Dictionary<string, object>> Runs { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static TestrunEntryInfo FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<TestrunEntryInfo>(data);
        }
    }
    
    /// <summary>
    /// A (test case) field definition.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class FieldDefinition
    {
        /// <summary>
        /// The description of the field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("description", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Description { get; set; }
        
        /// <summary>
        /// The display order of the field on the UI.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("display_order", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Display_order { get; set; }
        
        /// <summary>
        /// The Id of the field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }
        
        /// <summary>
        /// True if this new field applies to all test case types in the
        /// associated projects, else false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("include_all", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Include_all { get; set; }
        
        /// <summary>
        /// True if this field is active, false if it was deactivated.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_active", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Is_active { get; set; }
        
        /// <summary>
        /// The label of the field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("label", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Label { get; set; }
        
        /// <summary>
        /// The name of the field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
        
        /// <summary>
        /// The system name of the field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("system_name", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string System_name { get; set; }
        
        /// <summary>
        /// The Id of the field type:
        /// 
        ///     1 String
        ///     2 Integer
        ///     3 Text (multiline)
        ///     4 URL
        ///     5 Checkbox
        ///     6 Dropdown
        ///     7 User
        ///     8 Date
        ///     9 Milestone
        /// </summary>
        [Newtonsoft.Json.JsonProperty("type_id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Type_id { get; set; }
        
        /// <summary>
        /// An array of IDs identifying the case templates that this field is
        /// linked to, if any (default is an empty array).
        /// </summary>
        [Newtonsoft.Json.JsonProperty("template_ids", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<int> Template_ids { get; set; }
        
        /// <summary>
        /// An array of configuration details for the field.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("configs", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<Ranorex.Integrations.TestRail.Core.RestApi.FieldDefinitionConfig> Configs { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static FieldDefinition FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<FieldDefinition>(data);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class FieldDefinitionConfig
    {
        [Newtonsoft.Json.JsonProperty("context", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public Ranorex.Integrations.TestRail.Core.RestApi.Context Context { get; set; }
        
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Id { get; set; }
        
        [Newtonsoft.Json.JsonProperty("options", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.Generic.Dictionary<string, object> Options { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static FieldDefinitionConfig FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<FieldDefinitionConfig>(data);
        }
    }
    
    /// <summary>
    /// A user.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class User
    {
        /// <summary>
        /// The unique user ID.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }
        
        /// <summary>
        /// The full name of the user.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
        
        /// <summary>
        /// True if the user is active or false if the account has been
        /// deactivated.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_active", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Is_active { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static User FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<User>(data);
        }
    }
    
    /// <summary>
    /// A project milestone.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class Milestone
    {
        /// <summary>
        /// The unique milestone ID.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Id { get; set; }
        
        /// <summary>
        /// The name of the milestone.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("name", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Name { get; set; }
        
        /// <summary>
        /// True if the start date has passed.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_started", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Is_started { get; set; }
        
        /// <summary>
        /// True if the milestone has been completed, else false.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_completed", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Is_completed { get; set; }
        
        /// <summary>
        /// The Id of the project the milestone belongs to.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("project_id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Project_id { get; set; }
        
        /// <summary>
        /// The Id of the parent milestone, if any (for sub-milestones).
        /// </summary>
        [Newtonsoft.Json.JsonProperty("parent_id", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public int? Parent_id { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static Milestone FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Milestone>(data);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class Error
    {
        [Newtonsoft.Json.JsonProperty("error", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string Error1 { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static Error FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Error>(data);
        }
    }
    
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class Results
    {
        [Newtonsoft.Json.JsonProperty("results", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<Ranorex.Integrations.TestRail.Core.RestApi.ResultRequest> Results1 { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static Results FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Results>(data);
        }
    }
    
    /// <summary>
    /// Details about the context for field configurations.
    /// </summary>
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
    public class Context
    {
        /// <summary>
        /// True if the field configurations for the context apply to all projects.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("is_global", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public bool? Is_global { get; set; }
        
        /// <summary>
        /// Id of projects the field applies to. Ignored if is_global is true.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("project_ids", Required = Newtonsoft.Json.Required.AllowNull, NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public System.Collections.ObjectModel.ObservableCollection<int> Project_ids { get; set; }

        public string ToJson() {
            return Newtonsoft.Json.JsonConvert.SerializeObject(this);
        }
        
        public static Context FromJson(string data) {
            return Newtonsoft.Json.JsonConvert.DeserializeObject<Context>(data);
        }
    }
}
