namespace Ranorex.Core.Remote
{
    /// <summary>
    /// Connection status of an endpoint; each endpoint kind derives its own states.
    /// </summary>
    public abstract class EndpointStatus
    {
        protected EndpointStatus(string name)
        {
            Name = name ?? string.Empty;
        }

        /// <summary>Gets the invariant name of the status (e.g. "connected").</summary>
        public string Name { get; }

        /// <summary>Gets whether the endpoint is in an error state.</summary>
        public virtual bool IsError => false;

        /// <summary>Gets the status text shown to the user.</summary>
        public abstract string ToLocalizedString();

        public override string ToString()
        {
            return Name;
        }
    }
}
