/*
 * Bit flags that choose which parts a glue rule copy creates anew.
 */
using System;

namespace Ranorex.Core
{
    [Flags]
    internal enum GlueRuleCopyOptions
    {
        None = 0,
        /// <summary>
        /// Has the same value as None, so the two cannot be told apart at runtime.
        /// </summary>
        Shallow = 0,
        NewBucket = 1,
        NewRecentlyInserted = 2,
    }
}
