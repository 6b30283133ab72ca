/*
 * Lists thirteen error kinds; UnknownError comes first, so it is the value of a default
 * WpfErrorCase.
 */
namespace Ranorex.Plugin.Wpf
{
  /// Remoting error codes.
  public enum WpfErrorCase
  {
    UnknownError,
    UnknownWindowsHandle,
    UnknownHandle,
    UnknownProperty,
    UnknownMethod,
    MissingMethod,
    NotAnInputElement,
    NoElementFound,
    InvalidApplicationState,
    UnexpectedException,
    DispatcherClosing,
    NotImplemented,
    NotSupported
  }
}
