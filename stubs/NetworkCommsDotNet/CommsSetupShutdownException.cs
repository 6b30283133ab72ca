// Stands in for NetworkCommsDotNet.CommsSetupShutdownException (library not served).
using System;

namespace NetworkCommsDotNet
{
    public class CommsSetupShutdownException : Exception
    {
        public CommsSetupShutdownException(string message)
            : base(message)
        {
        }
    }
}
