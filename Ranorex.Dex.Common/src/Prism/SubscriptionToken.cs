using System;
using System.Diagnostics.CodeAnalysis;

namespace Ranorex.Dex.Common.Prism
{
  /// <summary>
  /// A handle identifying a subscription returned by an event. 
  /// </summary>
  public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
  {
    /// <summary>
    /// The internal token value.
    /// </summary>
    private readonly Guid _token;

    /// <summary>
    /// The action to invoke when this token needs to be unsubscribed with.
    /// </summary>
    [SuppressMessage("Microsoft.Usage", "CA2213:DisposableFieldsShouldBeDisposed", Justification = "The Dispose method is invoked as part of the Unsubscribe call.")]
    private Action<SubscriptionToken> _unsubscribeAction;

    /// <summary>
    /// Initializes a new instance of the <see cref="SubscriptionToken"/> class.
    /// </summary>
    /// <param name="unsubscribeAction">The unsubscribe action.</param>
    public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
    {
      // A null action is accepted; Dispose then only suppresses finalization.
      _unsubscribeAction = unsubscribeAction;
      // Each token gets its own Guid, so separate tokens never compare equal, even when they share
      // the same unsubscribe action.
      _token = Guid.NewGuid();
    }

    /// <summary>
    /// Implements the IEquatable contract.
    /// </summary>
    public bool Equals(SubscriptionToken other)
    {
      if (other == null)
      {
        return false;
      }

      return Equals(_token, other._token);
    }

    /// <summary>
    /// Determines whether the given object is a token equal to this instance.
    /// </summary>
    /// <returns>
    /// True if <paramref name="obj"/> is the same instance or a token with the same value; otherwise false.
    /// </returns>
    /// <param name="obj">An object to compare with this instance.</param>
    public override bool Equals(object obj)
    {
      if (ReferenceEquals(this, obj))
      {
        return true;
      }

      return Equals(obj as SubscriptionToken);
    }

    /// <summary>
    /// Serves as a hash function for a particular type. 
    /// </summary>
    /// <returns>
    /// A hash code for the current <see cref="T:System.Object"/>.
    /// </returns>
    public override int GetHashCode()
    {
      return _token.GetHashCode();
    }

    /// <summary>
    /// Invokes the unsubscribe action and cleans up the subscription resources. 
    /// </summary>
    public virtual void Dispose()
    {
      if (_unsubscribeAction != null)
      {
        // The action runs before the field is cleared, so if it throws, a later Dispose calls it
        // again. Once it returns, further Dispose calls do nothing.
        _unsubscribeAction.Invoke(this);
        _unsubscribeAction = null;
      }
      GC.SuppressFinalize(this);
    }
  }
}
