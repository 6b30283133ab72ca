/*
 * Builds the view model for one side of an XML merge conflict; type defaults to Text, so
 * Structural or Tree must be passed explicitly.
 */
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.ViewModels.Implementations.Runtime;

namespace Ranorex.Tools.ViewModels.Interfaces.Factories
{
	interface IDiffPartVmFactory
	{
		IDiffPartVm CreateTextDiffPartVm(DiffSide diffSide, MergeConflict<XmlNode> conflict, AbsoluteFilePath filePath, DiffType type = DiffType.Text);
	}
}
