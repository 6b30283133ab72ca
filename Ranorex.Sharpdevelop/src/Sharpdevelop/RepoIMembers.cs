using ICSharpCode.SharpDevelop.Dom;
using System;
using System.Collections.Generic;

namespace Ranorex.Sharpdevelop
{
	/// <summary>
	/// Mapping between repo item guids and IMembers
	/// </summary>
	public class RepoIMembers : Dictionary<Guid, IMember>
	{
	}
}
