/*
 * Read-only view of one test result: id, header, content, duration, nullable numeric status, test
 * case name and attached file paths.
 */
using System;
using System.Collections.Generic;
using Ranorex.Common.Types;

namespace Ranorex.Contracts.Integrations.Studio.Types
{
	interface IResult
	{
		SuperId Id { get; }
		string Header { get; }
		string Content { get; }
		TimeSpan Duration { get; }
		int? Status { get; }
		string TestCaseName { get; }
		IList<FilePath> Attachments { get; }
	}
}
