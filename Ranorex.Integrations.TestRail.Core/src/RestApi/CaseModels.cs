using System.CodeDom.Compiler;
using Newtonsoft.Json;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class Case
	{
		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("created_by", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_by { get; set; }

		[JsonProperty("created_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_on { get; set; }

		[JsonProperty("suite_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Suite_id { get; set; }

		[JsonProperty("section_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Section_id { get; set; }

		[JsonProperty("template_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Template_id { get; set; }

		[JsonProperty("updated_by", NullValueHandling = NullValueHandling.Ignore)]
		public int? Updated_by { get; set; }

		[JsonProperty("updated_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Updated_on { get; set; }

		[JsonProperty("estimate", NullValueHandling = NullValueHandling.Ignore)]
		public string Estimate { get; set; }

		[JsonProperty("estimate_forecast", NullValueHandling = NullValueHandling.Ignore)]
		public string Estimate_forecast { get; set; }

		[JsonProperty("milestone_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Milestone_id { get; set; }

		[JsonProperty("priority_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Priority_id { get; set; }

		[JsonProperty("refs", NullValueHandling = NullValueHandling.Ignore)]
		public string Refs { get; set; }

		[JsonProperty("title", NullValueHandling = NullValueHandling.Ignore)]
		public string Title { get; set; }

		[JsonProperty("type_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Type_id { get; set; }

		[JsonProperty("custom_automation_type", NullValueHandling = NullValueHandling.Ignore)]
		public int? Custom_automation_type { get; set; }

		[JsonProperty("custom_steps", NullValueHandling = NullValueHandling.Ignore)]
		public string Custom_steps { get; set; }
	
		[JsonExtensionData]
		public Dictionary<string, object> CustomRequiredFields { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static Case FromJson(string data) {
			return JsonConvert.DeserializeObject<Case>(data);
		}
	}

	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class CaseType
	{
		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("is_default", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Is_default { get; set; }

		[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static CaseType FromJson(string data) {
			return JsonConvert.DeserializeObject<CaseType>(data);
		}
	}

}
