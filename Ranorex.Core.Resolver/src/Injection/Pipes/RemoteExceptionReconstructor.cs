#pragma warning disable 1591 // XML Comments
using System;

namespace Ranorex.Core.Injection.Pipes
{
    /// <summary>
    /// Turns the error text of the pipe server ("TypeName: message") back into an exception.
    /// </summary>
    internal static class RemoteExceptionReconstructor
    {
        /// <summary>The error text for an exception: "AssemblyQualifiedTypeName: message" (read by <see cref="Reconstruct"/>).</summary>
        internal static string Encode(Exception exception)
        {
            return exception == null ? null : exception.GetType().AssemblyQualifiedName + ": " + exception.Message;
        }

        internal static Exception Reconstruct(string remoteError, string message)
        {
            var separator = remoteError == null ? -1 : remoteError.IndexOf(": ", StringComparison.Ordinal);
            if (separator > 0)
            {
                var type = Type.GetType(remoteError.Substring(0, separator), false);
                if (type != null && typeof(Exception).IsAssignableFrom(type) && type.GetConstructor(new[] { typeof(string) }) != null)
                    return (Exception)Activator.CreateInstance(type, remoteError.Substring(separator + 2));
            }
            return new InvalidOperationException(message);
        }
    }
}
