using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    /// <summary>
    /// The files reachable from one root file through its links (solution -> projects -> recordings ...),
    /// as a tree of <see cref="TreeNode"/>s, together with the files among them that need an upgrade.
    /// </summary>
    internal sealed class FileGraph
    {
        private FileGraph(TreeNode rootNode, IList<AbsoluteFilePath> allLinkedFiles,
            IList<AbsoluteFilePath> filesToUpgrade, UpgraderResult messages)
        {
            RootNode = rootNode;
            AllLinkedFiles = allLinkedFiles;
            FilesToUpgrade = filesToUpgrade;
            Messages = messages;
        }

        /// <summary>The file the graph was built from.</summary>
        public AbsoluteFilePath Root
        {
            get { return RootNode.File; }
        }

        /// <summary>Tree of directly linked files, starting at <see cref="Root"/>.</summary>
        public TreeNode RootNode { get; }

        /// <summary>All files of the graph, linked and related ones, each once; the root comes first.</summary>
        public IEnumerable<AbsoluteFilePath> AllLinkedFiles { get; }

        /// <summary>The files that have a registered upgrader for their version, linked files before the files linking them.</summary>
        public IEnumerable<AbsoluteFilePath> FilesToUpgrade { get; }

        /// <summary>Messages collected while reading the links and versions.</summary>
        public UpgraderResult Messages { get; }

        /// <summary>
        /// Reads the links of <paramref name="root"/> and of every linked file (each file once, so cycles end).
        /// </summary>
        public static FileGraph Create(AbsoluteFilePath root)
        {
            if (root == null) throw new ArgumentNullException("root");

            var visited = new HashSet<AbsoluteFilePath>();
            var allFiles = new List<AbsoluteFilePath>();
            var messages = new List<Message>();
            var rootNode = new TreeNode(root, null);

            var queue = new Queue<TreeNode>();
            queue.Enqueue(rootNode);
            visited.Add(root);
            allFiles.Add(root);

            while (queue.Count > 0)
            {
                var node = queue.Dequeue();
                var extractor = LinkedFileExtractorFactory.Instance.GetExtractor(node.File);
                try
                {
                    foreach (var child in extractor.DirectlyLinkedFiles())
                    {
                        if (!visited.Add(child)) continue;
                        allFiles.Add(child);
                        var childNode = new TreeNode(child, node);
                        node.Children.Add(childNode);
                        queue.Enqueue(childNode);
                    }

                    foreach (var related in extractor.RelatedFiles())
                    {
                        if (visited.Add(related))
                            allFiles.Add(related);
                    }

                    messages.AddRange(extractor.Messages());
                }
                catch (Exception ex)
                {
                    messages.Add(new Message(Message.MessageLevel.Error, ex.Message, node.File));
                }
            }

            var filesToUpgrade = new List<AbsoluteFilePath>();
            foreach (var file in PostOrder(rootNode).Concat(allFiles).Distinct())
            {
                try
                {
                    var factory = UpgraderFactory.Instance;
                    if (!factory.GetHasRegisterdUpgrader(file)) continue;
                    factory.AssertAcceptsVersion(file);
                    if (!(factory.GetUpgrader(file) is NoOpUpgrader))
                        filesToUpgrade.Add(file);
                }
                catch (Exception ex)
                {
                    messages.Add(new Message(Message.MessageLevel.Error, ex.Message, file));
                }
            }

            return new FileGraph(rootNode, allFiles, filesToUpgrade,
                new UpgraderResult(messages: messages));
        }

        private static IEnumerable<AbsoluteFilePath> PostOrder(TreeNode node)
        {
            foreach (var child in node.Children)
                foreach (var file in PostOrder(child))
                    yield return file;
            yield return node.File;
        }
    }
}
