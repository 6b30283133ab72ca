using Ranorex.Common.Types;
using Ranorex.Contracts.Integrations.Studio.Types;
using System;
using System.Collections.Generic;

namespace Ranorex.Integrations.TestRail.Core.RestApi
{
	/// <summary>
	/// Represents a test execution result that aggregates the results of a given number of tests (could be just one)
	/// </summary>
	internal sealed class AggregateResult : IResult
	{
		public SuperId Id { get; set; }
		/// <summary>
		/// Null means no status has been set.
		/// </summary>
		public int? Status { get; set; }
		public string Header { get; set; } = string.Empty;
		public string Content { get; set; } = string.Empty;
		/// <summary>
		/// Unlike the other members, this has no default and can be null.
		/// </summary>
		public IList<FilePath> Attachments { get; set; }
		public TimeSpan Duration { get; set; } = TimeSpan.Zero;
		public string TestCaseName { get; set; } = string.Empty;
	}
}
