using Ranorex.Common.Types;
using Ranorex.Libs.LightInject;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Mvvm;
using Ranorex.Mvvm.Commands;
using Ranorex.Tools.Services;
using Ranorex.Tools.Utils.Services;
using Ranorex.Tools.ViewModels.Interfaces;

namespace Ranorex.Tools.Implementations.Xml
{
    /// <summary>
    /// One side of a conflict shown as the XML text of its node; a missing node (added or deleted on another side)
    /// shows no text.
    /// </summary>
    internal class TextDiffPartVm : ViewModel, IDiffPartVm
    {
        public TextDiffPartVm(Node<XmlNode> node, AbsoluteFilePath filePath)
        {
            Node = node;
            Name = node == null ? string.Empty : (node.Attributes.TryGetValue("name", out var name) ? name : node.Name);
            Text = node == null ? string.Empty : node.Render().ToXmlString();
            OpenFileCommand = CreateOpenFileCommand(node, filePath);
        }

        /// <summary>
        /// Opens the side's file at the node in the external editor; not available for a side without the node.
        /// </summary>
        public static DelegateCommand CreateOpenFileCommand(Node<XmlNode> node, AbsoluteFilePath filePath)
        {
            return new DelegateCommand(
                () => SvcContainer.Locator.GetInstance<IOpenFileExternalService>().Open(node, filePath),
                () => node != null && filePath != null);
        }

        public Node<XmlNode> Node { get; }

        public string Name { get; }

        public string Text { get; }

        public DelegateCommand OpenFileCommand { get; }
    }
}
