using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core
{
    /// <summary>
    /// Whether a sequence has no element, one, or more.
    /// </summary>
    internal enum CountType
    {
        Zero,
        One,
        Many
    }
}
