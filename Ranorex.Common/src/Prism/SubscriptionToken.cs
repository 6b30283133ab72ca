using System;

namespace Ranorex.Common.Prism
{
    /// <summary>
    /// A token returned when susbcribing to an event which can be used to unsubscribe later.
    /// </summary>
    public class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
    {
        /// <summary>
        /// A fresh Guid gives each subscription its own identity; two tokens are equal only when
        /// they share it.
        /// </summary>
        private readonly Guid token;
        private Action<SubscriptionToken> unsubscribeAction;

	    /// <summary>
	    /// Initializes a new instance of <see cref="SubscriptionToken"/> class.
	    /// </summary>
	    /// <param name="unsubscribeAction">The action to execute when the token is disposed.</param>
        public SubscriptionToken(Action<SubscriptionToken> unsubscribeAction)
        {
            this.unsubscribeAction = unsubscribeAction;
            token = Guid.NewGuid();
        }
		
        /// <summary>
        /// Indicates whether the current object is equal to another object of the same type.
        /// </summary>
        /// <returns>
        /// true if the current object is equal to the <paramref name="other"/> parameter; otherwise, false.
        /// </returns>
        /// <param name="other">An object to compare with this object.</param>
        public bool Equals(SubscriptionToken other)
        {
            // Only the Guids are compared; the unsubscribe action plays no part.
            return other != null && Equals(token, other.token);
        }
		
        /// <summary>
        /// Determines whether the specified <see cref="T:System.Object"/> is equal to the current <see cref="T:System.Object"/>.
        /// </summary>
        /// <returns>
        /// true if the specified object  is equal to the current object; otherwise, false.
        /// </returns>
        /// <param name="obj">The object to compare with the current object. </param><filterpriority>2</filterpriority>
        public override bool Equals(object obj)
        {
            bool result;
            // The class defines no == operator, so this is a reference-equality shortcut.
            if (this == obj)
            {
                result = true;
            }
            else
            {
                var subscriptionToken = obj as SubscriptionToken;
                result = (subscriptionToken != null && Equals(token, subscriptionToken.token));
            }
            return result;
        }
		
        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current <see cref="T:System.Object"/>.
        /// </returns>
        /// <filterpriority>2</filterpriority>
        public override int GetHashCode()
        {
            // The hash comes from the same Guid as Equals, so tokens work as dictionary keys.
            return token.GetHashCode();
        }

        /// <summary>
        /// Disposes the <see cref="SubscriptionToken"/> triggering unsubscription.
        /// </summary>
        public virtual void Dispose()
        {
            // The action runs at most once, because it is cleared after the call and later Dispose
            // calls do nothing. If the action throws, it stays set and a later Dispose runs it
            // again.
            if (unsubscribeAction != null)
            {
                unsubscribeAction(this);
                unsubscribeAction = null;
            }
            GC.SuppressFinalize(this);
        }
    }
}
