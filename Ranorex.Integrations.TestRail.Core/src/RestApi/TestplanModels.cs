using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class TestRun
	{
		[JsonProperty("assignedto_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Assignedto_id { get; set; }

		[JsonProperty("case_ids", NullValueHandling = NullValueHandling.Ignore)]
		public ObservableCollection<int> Case_ids { get; set; }

		[JsonProperty("completed_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Completed_on { get; set; }

		[JsonProperty("config", NullValueHandling = NullValueHandling.Ignore)]
		public string Config { get; set; }

		[JsonProperty("config_ids", NullValueHandling = NullValueHandling.Ignore)]
		public ObservableCollection<int> Config_ids { get; set; }

		[JsonProperty("created_by", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_by { get; set; }

		[JsonProperty("created_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_on { get; set; }

		[JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
		public string Description { get; set; }

		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("include_all", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Include_all { get; set; }

		[JsonProperty("is_completed", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Is_completed { get; set; }

		[JsonProperty("milestone_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Milestone_id { get; set; }

		[JsonProperty("plan_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Plan_id { get; set; }

		[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }

		[JsonProperty("project_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Project_id { get; set; }

		[JsonProperty("suite_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Suite_id { get; set; }

		[JsonProperty("url", NullValueHandling = NullValueHandling.Ignore)]
		public string Url { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static TestRun FromJson(string data) {
			return JsonConvert.DeserializeObject<TestRun>(data);
		}
	}

	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class TestplanBase
	{
		[JsonProperty("assignedto_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Assignedto_id { get; set; }

		[JsonProperty("completed_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Completed_on { get; set; }

		[JsonProperty("created_by", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_by { get; set; }

		[JsonProperty("created_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_on { get; set; }

		[JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
		public string Description { get; set; }

		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("is_completed", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Is_completed { get; set; }

		[JsonProperty("milestone_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Milestone_id { get; set; }

		[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }

		[JsonProperty("project_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Project_id { get; set; }

		[JsonProperty("url", NullValueHandling = NullValueHandling.Ignore)]
		public string Url { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static TestplanBase FromJson(string data) {
			return JsonConvert.DeserializeObject<TestplanBase>(data);
		}
	}

	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class TestplanDetailInfo : TestplanBase
	{
		[JsonProperty("entries", NullValueHandling = NullValueHandling.Ignore)]
		public ObservableCollection<TestrunEntryInfo> Entries { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static TestplanDetailInfo FromJson(string data) {
			return JsonConvert.DeserializeObject<TestplanDetailInfo>(data);
		}

	}
}
