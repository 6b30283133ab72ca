// Stands in for the tracing aspect that marks the recorder's methods; a marker only, nothing weaves it in here.
using System;

namespace Ranorex.Controls
{
    [AttributeUsage(AttributeTargets.Method)]
    internal sealed class TraceAttribute : Attribute
    {
        public string Category { get; set; }
    }
}
