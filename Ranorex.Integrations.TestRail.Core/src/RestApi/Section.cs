using System.CodeDom.Compiler;
using Newtonsoft.Json;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class Section {
		[JsonProperty("description", NullValueHandling = NullValueHandling.Ignore)]
		public string Description { get; set; }

		[JsonProperty("display_order", NullValueHandling = NullValueHandling.Ignore)]
		public int? Display_order { get; set; }

		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("parent_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Parent_id { get; set; }

		[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }

		[JsonProperty("suite_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Suite_id { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static Section FromJson(string data) {
			return JsonConvert.DeserializeObject<Section>(data);
		}
	}
}
