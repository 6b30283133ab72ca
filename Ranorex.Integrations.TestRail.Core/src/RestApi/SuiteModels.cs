using System.CodeDom.Compiler;
using System.Collections.ObjectModel;
using Newtonsoft.Json;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class Project
	{
		[JsonProperty("announcement", NullValueHandling = NullValueHandling.Ignore)]
		public string Announcement { get; set; }

		[JsonProperty("priority", NullValueHandling = NullValueHandling.Ignore)]
		public int? Priority { get; set; }

		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("is_completed", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Is_completed { get; set; }

		[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }

		[JsonProperty("show_announcement", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Show_announcement { get; set; }

		[JsonProperty("suite_mode", NullValueHandling = NullValueHandling.Ignore)]
		public int? Suite_mode { get; set; }

		[JsonProperty("url", NullValueHandling = NullValueHandling.Ignore)]
		public string Url { get; set; }
		

		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static Project FromJson(string data) {
			return JsonConvert.DeserializeObject<Project>(data);
		}

	}

	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class Suite
	{
		[JsonProperty("completed_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Completed_on { get; set; }

		[JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
		public string Description { get; set; }

		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("is_baseline", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Is_baseline { get; set; }

		[JsonProperty("is_completed", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Is_completed { get; set; }

		[JsonProperty("is_master", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Is_master { get; set; }

		[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }

		[JsonProperty("project_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Project_id { get; set; }

		[JsonProperty("url", NullValueHandling = NullValueHandling.Ignore)]
		public string Url { get; set; }

		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static Suite FromJson(string data) {
			return JsonConvert.DeserializeObject<Suite>(data);
		}

	}

	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class Suites
	{
		[JsonProperty("suites", NullValueHandling = NullValueHandling.Ignore)]
		public ObservableCollection<Suite> Suites1 { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static Suites FromJson(string data) {
			return JsonConvert.DeserializeObject<Suites>(data);
		}
	}
}
