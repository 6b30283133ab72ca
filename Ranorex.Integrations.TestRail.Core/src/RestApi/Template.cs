using System.CodeDom.Compiler;
using Newtonsoft.Json;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class Template {

		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("is_default", NullValueHandling = NullValueHandling.Ignore)]
		public bool? Is_default { get; set; }

		[JsonProperty("name", NullValueHandling = NullValueHandling.Ignore)]
		public string Name { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static Template FromJson(string data) {
			return JsonConvert.DeserializeObject<Template>(data);
		}

	}
}
