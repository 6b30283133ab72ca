/*
 * Tags a code item as referenced somewhere or not referenced.
 */
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.Text;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Plugin.Roslyn
{
	public enum CodeItemStatus
	{
		Used
	,	Unused
	}
}
