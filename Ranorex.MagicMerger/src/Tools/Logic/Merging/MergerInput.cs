/*
 * Holds the three trees of a three-way merge (base, left and right) together with the detected
 * file type. WithTransformApplied builds a new input by running one transform over each tree while
 * keeping the file type; MergerLogicXml uses it for pre-processing.
 */
using System;
using Ranorex.Libs.SourceControl.Logic.Merging.TreeMerge;

namespace Ranorex.Tools.Logic.Merging
{
    internal sealed class MergerInput<T>
    {
        public MergerInput(Tree<T> baseTree, Tree<T> leftTree, Tree<T> rightTree, FileType fileType)
        {
            this.BaseTree = baseTree;
            this.LeftTree = leftTree;
            this.RightTree = rightTree;
            this.FileType = fileType;
        }

        //-------------------------------------------
        /// <summary>
        /// Apply a transformation onto the <see cref="MergerInput{T}"/>.
        /// </summary>
        /// <returns>The transformed <see cref="MergerInput{T}"/></returns>
        public MergerInput<T> WithTransformApplied(Func<Tree<T>, Tree<T>> transform)
        {
            // The transform runs on base, left and right in that order, and this instance's
            // properties are left unassigned.
            return new MergerInput<T>
                (
                transform(BaseTree),
                transform(LeftTree),
                transform(RightTree),
                this.FileType
                );
        }

        //-------------------------------------------
        public Libs.SourceControl.Logic.Merging.TreeMerge.Tree<T> BaseTree { get; private set; }

        public Libs.SourceControl.Logic.Merging.TreeMerge.Tree<T> LeftTree { get; private set; }

        public Libs.SourceControl.Logic.Merging.TreeMerge.Tree<T> RightTree { get; private set; }

        public FileType FileType { get; }
    }
}
