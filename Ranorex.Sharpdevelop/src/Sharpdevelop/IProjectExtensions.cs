/*
 * Extension methods that turn a SharpDevelop project into the values other code needs: a data
 * record of its name, directory and assembly name, its test suite file items found by file
 * extension, and an id built from its project guid. Each method only reads the project and keeps
 * no state.
 */
using System.Collections.Generic;
using System.IO;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Dom;
using ICSharpCode.SharpDevelop.Project;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Editor;
using ICSharpCode.SharpDevelop.Internal.Templates;
using ICSharpCode.SharpDevelop.Widgets;
using System.CodeDom;
using System.CodeDom.Compiler;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Core;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Controls;

namespace Ranorex.Sharpdevelop
{
	internal static class IProjectExtensions
	{
		public static ProjectData ToData(this IProject p)
		{
			return new ProjectData(p.Name, p.Directory, p.AssemblyName);
		}

		/// <summary>The test suite files of the project.</summary>
		public static IList<FileProjectItem> GetTestSuites(this IProject project)
		{
			// A dot is prepended to the test suite extension constant, and the result is wrapped
			// as a CaseInsensitiveString before the project's file items are filtered by it.
			return ProjectUtil.GetFileProjectItemsByExtension(new CaseInsensitiveString("." + FileExtensions.TestSuiteExtension), project);
		}

		/// <summary>The integrations' id of the project: its project guid.</summary>
		public static Ranorex.Contracts.Integrations.Studio.Types.SuperId GetSuperId(this IProject project)
		{
			// The project's IdGuid is handed to the Guid constructor, so a value it cannot parse
			// throws rather than yielding an id.
			return Ranorex.Contracts.Integrations.Studio.Types.SuperId.NewRootId(new System.Guid(project.IdGuid));
		}
	} 
}
