using Ranorex.Common.Types;

namespace Ranorex.Dex.Common.Types;

/// <summary>
/// Marks a value type of the Dex model.
/// </summary>
public interface IValue
{
}

/// <summary>
/// Interface with a message content. A message content object is usually a data transfer object.
/// </summary>
public interface IHasValue<T> : IValue
{
  T Value { get; }
}

/// <summary>
/// An interface for user ids.
/// A user id comes in two parts:
/// <br/>
/// - netowrk name: This is a pattern of the form "DOMAIN\\user" wich
/// is obtained from the network credentials of the user login.
/// 
/// - display name: This a string that tries to resemble a real name
/// as desired by the user.
/// </summary>
public interface IUserId
{
  /// <summary>
  /// A human readable name of the user.
  /// </summary>
  Name DisplayName { get; }

  /// <summary>
  /// The network login name (in form DOMAIN\\user) of the user.
  /// </summary>
  Name NetworkName { get; }
}
