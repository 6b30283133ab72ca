/*
 * Single-method contract that takes an XML tree node and an absolute file path.
 */
using Ranorex.Common.Types;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;

namespace Ranorex.Tools.Services
{
	interface IOpenFileExternalService
	{
		void Open(Node<XmlNode> node, AbsoluteFilePath file);
	}
}
