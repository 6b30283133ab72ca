using System;

namespace Ranorex.Sharpdevelop
{

    /// <summary>
    /// EventArgs for CodeGenerator.CodeGenCompletion event
    /// </summary>
    public class CodeGenCompleteArgs : EventArgs
    {
        public CodeGenCompleteArgs(int itemCount)
        {
            ItemCount = itemCount;
        }

        /// <summary>
        /// Number of items the CodeGenerator processed in the background since last completion.
        /// </summary>
        /// Each code generation request, e.g. Repository gets added to the code gen queue, counts as
        /// ONE item.
        public int ItemCount { get; private set;}
    }
}
