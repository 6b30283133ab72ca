using System;

using Newtonsoft.Json;

using Ranorex.Dex.Common.Types;

namespace Ranorex.Dex.Common.Dto {
	/// <summary>
	/// A test job as it is stored by the agent and sent over the network.
	/// </summary>
	public class JobData {

		public int Id { get; set; }

		public JobState State { get; set; }

		public string DisplayName { get; set; }

		public string Issuer { get; set; }

		public string Agent { get; set; }

		/// <summary>
		/// The stored form of <see cref="CreationDate"/>.
		/// </summary>
		public long CreationDateUtcTicks { get; set; }

		public DateTimeOffset CreationDate {
			get => new DateTimeOffset(CreationDateUtcTicks, TimeSpan.Zero);
			set => CreationDateUtcTicks = value.UtcTicks;
		}

		public string TestArtifactLocation { get; set; }

		public string TestExecutionArguments { get; set; }

		public string ArtifactPatterns { get; set; }

		public Optimizations Optimizations { get; set; }

		public ResultData Result { get; set; }

		/// <summary>
		/// The stored form of <see cref="Result"/>.
		/// </summary>
		[JsonIgnore]
		public string ResultJson {
			get => Result == null ? null : JsonConvert.SerializeObject(Result);
			set => Result = value == null ? null : JsonConvert.DeserializeObject<ResultData>(value);
		}

		public override string ToString() => $"{Id} '{DisplayName}' ({State})";
	}
}
