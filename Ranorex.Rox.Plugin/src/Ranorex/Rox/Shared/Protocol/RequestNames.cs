/*
 * Route names for the protocol requests; handlers and endpoints are bound to these values through
 * their attributes, so changing a string changes the route.
 */
namespace Ranorex.Rox.Shared.Protocol
{
	public static class RequestNames
	{
		public const string AutoComplete		= "/autocomplete";
		public const string GetUnusedRepoItems	= "/unusedrepoitems";
		public const string GetUsedRepoItems	= "/usedrepoitems";
		public const string UpdateBuffer		= "/updatebuffer";
		public const string FilesChanged		= "/filesChanged";
		public const string SetupHostWatcher	= "/setuphostwatcher";
		public const string Rename				= "/rename";
		public const string SignatureHelp		= "/signatureHelp";
		public const string FindUsages			= "/findusages";
		public const string GoToDefinition		= "/gotodefinition";
	}
}
