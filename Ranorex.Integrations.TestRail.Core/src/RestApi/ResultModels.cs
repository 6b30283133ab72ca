using System.CodeDom.Compiler;
using Newtonsoft.Json;
using Ranorex.Common.Types;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class ResultRequest
	{
		[JsonProperty("assignedto_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Assignedto_id { get; set; }

		[JsonProperty("comment", NullValueHandling = NullValueHandling.Ignore)]
		public string Comment { get; set; }

		[JsonProperty("created_by", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_by { get; set; }

		[JsonProperty("created_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_on { get; set; }

		[JsonProperty("defects", NullValueHandling = NullValueHandling.Ignore)]
		public string Defects { get; set; }

		[JsonProperty("elapsed", NullValueHandling = NullValueHandling.Ignore)]
		public string Elapsed { get; set; }

		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("status_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Status_id { get; set; }

		[JsonProperty("case_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Case_id { get; set; }

		[JsonProperty("version", NullValueHandling = NullValueHandling.Ignore)]
		public string Version { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static ResultRequest FromJson(string data) {
			return JsonConvert.DeserializeObject<ResultRequest>(data);
		}

		[JsonExtensionData]
		public Dictionary<string, object> CustomRequiredFields { get; set; }

		[JsonIgnore]
		public IList<FilePath> Attachments { get; set; }
	}

	[GeneratedCode("NJsonSchema", "9.10.19.0 (Newtonsoft.Json v9.0.0.0)")]
	public class ResultResponse : IClientResponse
	{
		[JsonProperty("assignedto_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Assignedto_id { get; set; }

		[JsonProperty("comment", NullValueHandling = NullValueHandling.Ignore)]
		public string Comment { get; set; }

		[JsonProperty("created_by", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_by { get; set; }

		[JsonProperty("created_on", NullValueHandling = NullValueHandling.Ignore)]
		public int? Created_on { get; set; }

		[JsonProperty("defects", NullValueHandling = NullValueHandling.Ignore)]
		public string Defects { get; set; }

		[JsonProperty("elapsed", NullValueHandling = NullValueHandling.Ignore)]
		public string Elapsed { get; set; }

		[JsonProperty("id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Id { get; set; }

		[JsonProperty("status_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Status_id { get; set; }

		[JsonProperty("test_id", NullValueHandling = NullValueHandling.Ignore)]
		public int? Test_id { get; set; }
		
		[JsonProperty("version", NullValueHandling = NullValueHandling.Ignore)]
		public string Version { get; set; }
		
		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static ResultResponse FromJson(string data) {
			return JsonConvert.DeserializeObject<ResultResponse>(data);
		}

	}
	
	public class AddAttachmentResult : IClientResponse
	{
		
		[JsonProperty("attachment_id", NullValueHandling = NullValueHandling.Ignore)]
		public object Attachment_id { get; set; }
		

		public string ToJson() {
			return JsonConvert.SerializeObject(this);
		}

		public static AddAttachmentResult FromJson(string data) {
			return JsonConvert.DeserializeObject<AddAttachmentResult>(data);
		}
	}

}
