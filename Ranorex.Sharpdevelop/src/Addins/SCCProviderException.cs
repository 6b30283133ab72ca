using System;

namespace Ranorex.Addins
{
  /// <summary>
  /// Denotes an exception thrown by the source code control provider.
  /// </summary>
  internal class SCCProviderException : RanorexException
  {
    internal SCCProviderException(int errorCode, string message, string methodName)
    {
      ErrorCode = errorCode;
      ErrorMessage = message;
    }

    /// <summary>
    /// Gets the error code returned by the source code control provider.
    /// </summary>
    public int ErrorCode
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets the source code control provider's error message.
    /// </summary>
    public String ErrorMessage
    {
      get;
      private set;
    }

    /// <summary>
    /// Gets a message that describes the current exception.
    /// </summary>
    public override string Message
    {
      get
      {
        return ErrorMessage;
      }
    }
  }
}
