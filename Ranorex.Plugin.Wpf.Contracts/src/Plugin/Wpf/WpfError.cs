/*
 * Carries a remoting error code and its detail text. Check turns them into a WpfRemotingException
 * and never returns normally, because it throws for every code.
 */
namespace Ranorex.Plugin.Wpf
{
  /// Remoting error details.
  public struct WpfError
  {
    /// The actual error code.
    public WpfErrorCase Error { get; set; }

    /// Error details.
    public string Message { get; set; }

    /// Check the error and map it to an equivalent WpfRemotingException.
    public void Check()
    {
      // Each listed code gets a fixed sentence followed by Message; for example, UnknownHandle
      // with Message x gives "WPF remoting handle is invalid. x".
      switch (Error)
      {
        case WpfErrorCase.UnknownWindowsHandle:
          throw new WpfRemotingException("WPF application does not own the specified HWND. " + Message);

        case WpfErrorCase.UnknownHandle:
          throw new WpfRemotingException("WPF remoting handle is invalid. " + Message);

        case WpfErrorCase.UnknownProperty:
          throw new WpfRemotingException("Instance does not have the requested Property. " + Message);

        case WpfErrorCase.UnknownMethod:
          throw new WpfRemotingException("Instance does not have the requested Method. " + Message);

        case WpfErrorCase.NotAnInputElement:
          throw new WpfRemotingException("Target is not an input element. " + Message);

        case WpfErrorCase.NoElementFound:
          throw new WpfRemotingException("HitTest did not find any element. " + Message);

        case WpfErrorCase.InvalidApplicationState:
          throw new WpfRemotingException("WPF application is in an invalid state. " + Message);

        case WpfErrorCase.UnexpectedException:
          throw new WpfRemotingException("Unexpected exception during operation. " + Message);

        // Codes not listed above get the exception's default text, and Message is dropped.
        default:
          throw new WpfRemotingException();
      }
    }


    /// <summary>
    /// Error prints as its enum name, and a null Message prints as nothing.
    /// </summary>
    public override string ToString() => string.Format("Error {{ {0}. {1} }}", Error, Message);
  }
}
