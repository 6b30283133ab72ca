namespace Ranorex.Controls
{
    /// <summary>
    /// Where a run started from an editor goes: on this machine or on the active endpoint, with or
    /// without the debugger. At most one of the three flags is set.
    /// </summary>
    public sealed class RunContextInformation
    {
        public RunContextInformation(bool onEndpoint, bool withDebugger)
        {
            LocalWithDebugger = !onEndpoint && withDebugger;
            Endpoint = onEndpoint && !withDebugger;
            EndpointWithDebugger = onEndpoint && withDebugger;
        }

        public bool LocalWithDebugger { get; }

        public bool Endpoint { get; }

        public bool EndpointWithDebugger { get; }
    }
}
