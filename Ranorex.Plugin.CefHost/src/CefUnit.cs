using System;

namespace Ranorex.Plugin.CefHost
{
    /// <summary>
    /// The value of a <see cref="CefResult{T}"/> of an operation that returns nothing.
    /// </summary>
    [Serializable]
    public struct CefUnit
    {
        public static readonly CefUnit Value = new CefUnit();
    }
}
