/*
 * Exception raised when an operation on a remote WPF object fails, with the usual four
 * constructors; the parameterless one supplies a generic message.
 */
namespace Ranorex.Plugin.Wpf
{
  using System;
  using System.Runtime.Serialization;

  /// Thrown when a remoting operation on a remote WPF object failed.
  [Serializable]
  public class WpfRemotingException : Exception
  {
    public WpfRemotingException() : base("Remoting operation on WPF object failed.")
    {
    }

    public WpfRemotingException(string message) : base(message)
    {
    }

    public WpfRemotingException(string message, Exception innerException) : base(message, innerException)
    {
    }

    /// <summary>
    /// Used by binary serialization to rebuild the exception from its stored data.
    /// </summary>
    protected WpfRemotingException(SerializationInfo info, StreamingContext context) : base(info, context)
    {
    }
  }
}
