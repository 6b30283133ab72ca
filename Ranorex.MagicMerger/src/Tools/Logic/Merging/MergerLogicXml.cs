/*
 * Performs the three-way merge of XML files. The three files are parsed, classified by the base
 * document's root, and built into trees with a type-specific adapter. The trees are pre-processed
 * per type and diffed in Left mode. The conflict count is estimated and the diff is applied onto
 * the right tree with the resolvers. The result is post-processed and wrapped for saving. Test
 * suites also get an automatic resolver ahead of the caller's callback.
 */
using System;
using System.Collections.Generic;
using System.IO;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;
using Ranorex.Libs.Xml;
using Ranorex.Tools.Logic.Extensions;
using Ranorex.Tools.Resources;
using Ranorex.Tools.Utils.Input;

namespace Ranorex.Tools.Logic.Merging
{
    internal sealed class MergerLogicXml : MergerLogic<XmlNode>
    {
        public MergerLogicXml(IFileSystemService fileService)
            : base(fileService)
        {
        }

        //-------------------------------------------
        /// <summary>
        /// Merges whole <see cref="AppInput.LeftFile"/> with changes from <see cref="AppInput.RightFile"/> w.r.t. <see cref="AppInput.BaseFile"/>
        /// to generate new version of <see cref="AppInput.LeftFile"/>. 
        /// </summary>
        public override MergeResult<XmlNode> MergeFiles(
            AppInput input,
            MergeConflictResolverDelegate<XmlNode> userResolveCallback,
            Action<int> conflictCountEstimatedCallback,
            Action<FileType> fileTypeResolveCallback)
        {
            MergerInput<XmlNode> filesAsInput = GetMergerInputFromFiles(input.BaseFile, input.LeftFile, input.RightFile);
            // The file type is reported through the callback right after parsing, before any
            // pre-processing runs.
            fileTypeResolveCallback.Invoke(filesAsInput.FileType);

            PrePostProcess processor = GetProcessor(filesAsInput.FileType);
            filesAsInput = processor.Preprocess(filesAsInput);

            // The diff is built from the pre-processed trees, so pre-processing affects what
            // counts as a change.
            IList<DiffItem<XmlNode>> diff = CreateDiff(filesAsInput, DiffMode.Left);

            // Estimation gets only the automatic resolvers (the test-suite resolver or none) and
            // never the user callback.
            int conflictCount = TreeDiff<XmlNode>.EstimateConflictCount(filesAsInput.RightTree, diff, GetEstimationResolvers(filesAsInput));
            conflictCountEstimatedCallback.Invoke(conflictCount);

            // Changes are applied onto the right tree; post-processing then runs on the merged
            // result only, not on the input trees.
            Tree<XmlNode> result = ApplyChanges(filesAsInput.RightTree, diff, GetAllResolvers(filesAsInput, userResolveCallback));
            result = processor.PostProcess(result);

            return XmlMergeResult.Merged(filesAsInput.FileType, fileSystem, input, result);
        }

        //-------------------------------------------
        protected override MergerInput<XmlNode> GetMergerInputFromFiles(AbsoluteFilePath baseFile, AbsoluteFilePath leftFile, AbsoluteFilePath rightFile)
        {
            // Each file is read whole with File.ReadAllText rather than through the injected file
            // system, and a parse failure propagates out of MergeFiles.
            XmlDoc docBase = XmlDoc.CreateFromString(File.ReadAllText(baseFile.Value), false);
            XmlDoc docLeft = XmlDoc.CreateFromString(File.ReadAllText(leftFile.Value), false);
            XmlDoc docRight = XmlDoc.CreateFromString(File.ReadAllText(rightFile.Value), false);

            // The type comes from the base document alone, and the left and right documents are
            // built with the same adapter whatever their roots are.
            FileType fileType = GetFileType(docBase);
            ITreeAdapter<XmlNode> adapter = GetAdapter(fileType);
            // Only FileType.Unknown yields no adapter, so the error message names the base
            // document's root element.
            if (adapter == null)
            {
                throw new InvalidOperationException(string.Format(MagicMergerLocalization.UnknownInputFileFormat1A, docBase.Root.Name));
            }

            TreeBuilder<XmlNode> treeBuilder = new TreeBuilder<XmlNode>(adapter);

            Tree<XmlNode> baseTree = treeBuilder.Build(docBase);
            Tree<XmlNode> leftTree = treeBuilder.Build(docLeft);
            Tree<XmlNode> rightTree = treeBuilder.Build(docRight);

            return new MergerInput<XmlNode>(baseTree, leftTree, rightTree, fileType);
        }

        //-------------------------------------------
        static MergeConflictResolverDelegate<XmlNode>[] GetEstimationResolvers(MergerInput<XmlNode> input)
        {
            // Test suites get a new TestSuiteAutoResolver; other types get an empty array, so no
            // automatic resolution takes part in estimation.
            if (input.FileType == FileType.TestSuite)
            {
                return new MergeConflictResolverDelegate<XmlNode>[] { new TestSuiteAutoResolver() };
            }
            else
            {
                return new MergeConflictResolverDelegate<XmlNode>[0];
            }
        }

        //-------------------------------------------
        static MergeConflictResolverDelegate<XmlNode> GetAllResolvers(
            MergerInput<XmlNode> input,
            MergeConflictResolverDelegate<XmlNode> userResolveCallback)
        {
            // For test suites the automatic resolver and the user callback are chained in that
            // order; other types use the user callback alone.
            if (input.FileType == FileType.TestSuite)
            {
                return new MergeConflictResolverChain<XmlNode>(new TestSuiteAutoResolver(), userResolveCallback);
            }

            return userResolveCallback;
        }

        //-------------------------------------------
        static FileType GetFileType(XmlDoc docBase)
        {
            // A root with a null name is treated as a missing merge base. Otherwise the first
            // matching check wins, in the order test suite, repository, MSBuild project.
            if (docBase.Root.Name == null)
            {
                throw new InvalidOperationException(MagicMergerLocalization.NoMergeBaseAvailable);
            }

            if (docBase.IsTestSuite())
            {
                return FileType.TestSuite;
            }

            if (docBase.IsRepository())
            {
                return FileType.Repository;
            }

            if (docBase.IsMsbuildProject())
            {
                return FileType.MsBuildProj;
            }

            return FileType.Unknown;
        }

        //-------------------------------------------
        static ITreeAdapter<XmlNode> GetAdapter(FileType fileType)
        {
            // A new adapter is created on each call. Unknown yields null, which
            // GetMergerInputFromFiles turns into an exception.
            switch (fileType)
            {
                case FileType.TestSuite:
                    return new TestSuiteXmlTreeAdapter();
                case FileType.Repository:
                    return new RepositoryXmlTreeAdapter();
                case FileType.MsBuildProj:
                    return new MsBuildProjectXmlTreeAdapter();
                default:
                    return null;
            }
        }

        //-------------------------------------------
        static PrePostProcess GetProcessor(FileType ft)
        {
            // MsBuildProj and Unknown have no entry, so they get NoProcess, which passes trees
            // through unchanged.
            if (!processors.TryGetValue(ft, out PrePostProcess processor))
                return PrePostProcess.NoProcess;
            else
                return processor;
        }
        /// <summary>
        /// A static table shared by all instances; only test suites and repositories have
        /// processors.
        /// </summary>
        static readonly IReadOnlyDictionary<FileType, PrePostProcess> processors = new Dictionary<FileType, PrePostProcess>
        {
            { FileType.TestSuite, new PrePostProcess(TestSuiteProcessor.ProcessBeforeMerge, TestSuiteProcessor.ProcessAfterMerge) },
            { FileType.Repository, new PrePostProcess(RepositoryProcessor.ProcessBeforeMerge, RepositoryProcessor.ProcessAfterMerge) }
        };

        //-------------------------------------------
        private class PrePostProcess
        {
            /// <summary>
            /// Both functions are required; a null one fails the CheckNotNull validation at
            /// construction.
            /// </summary>
            public PrePostProcess(Func<Tree<XmlNode>, Tree<XmlNode>> preProcess, Func<Tree<XmlNode>, Tree<XmlNode>> postProcess)
            {
                this.preProcess = preProcess.CheckNotNull(nameof(preProcess));
                this.postProcess = postProcess.CheckNotNull(nameof(postProcess));
            }
            /// <summary>
            /// Pre-processing runs on all three input trees, while PostProcess below runs only on
            /// the merged tree.
            /// </summary>
            public MergerInput<XmlNode> Preprocess(MergerInput<XmlNode> input)
            {
                return input.WithTransformApplied(preProcess);
            }

            public Tree<XmlNode> PostProcess(Tree<XmlNode> result)
            {
                return (postProcess(result));
            }

            /// <summary>
            /// Identity functions, so NoProcess returns each tree exactly as given.
            /// </summary>
            public static readonly Func<Tree<XmlNode>, Tree<XmlNode>> NoPreProcess = x => x;
            public static readonly Func<Tree<XmlNode>, Tree<XmlNode>> NoPostProcess = x => x;
            public static readonly PrePostProcess NoProcess = new PrePostProcess(NoPreProcess, NoPostProcess);
            private readonly Func<Tree<XmlNode>, Tree<XmlNode>> preProcess;
            private readonly Func<Tree<XmlNode>, Tree<XmlNode>> postProcess;
        }
    }
}
