/*
 * Checks that a handler unsubscribing itself while the source raises does not make the source skip
 * the next subscriber.
 */
using System.ComponentModel;
using Xunit;

namespace Ranorex.Common.Tests
{
	public class WeakPropertyChangedEventSourceTests
	{
		private sealed class Listener
		{
			public int Calls;

			public void OnChanged(object sender, PropertyChangedEventArgs e) => Calls++;
		}

		private sealed class OneShotListener
		{
			public WeakPropertyChangedEventSource Source;

			/// <summary>
			/// Removes itself from the source from inside the raise, which is the case under test.
			/// </summary>
			public void OnChanged(object sender, PropertyChangedEventArgs e) => Source.Unsubscribe(OnChanged);
		}

		[Fact]
		public void AHandlerLeavingDuringRaiseSkipsNoOther()
		{
			var source = new WeakPropertyChangedEventSource();
			var oneShot = new OneShotListener { Source = source };
			var listener = new Listener();
			source.Subscribe(oneShot.OnChanged);
			source.Subscribe(listener.OnChanged);

			source.Raise(this, new PropertyChangedEventArgs("Name"));

			// The second subscriber, listed after the one that left, must still be called exactly
			// once.
			Assert.Equal(1, listener.Calls);
		}
	}
}
