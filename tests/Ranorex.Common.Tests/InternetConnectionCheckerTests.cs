/*
 * Checks that the multi-probe connection checker answers a plain false, not a faulted task, when
 * one probe says no and another fails with a ping error.
 */
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;
using Ranorex.Common.Network;
using Xunit;

namespace Ranorex.Common.Tests
{
	public class InternetConnectionCheckerTests
	{
		/// <summary>
		/// Scripted checker that hands back the task it was given, so a test can supply a ready
		/// result or a fault.
		/// </summary>
		private sealed class Probe : IInternetConnectionChecker
		{
			private readonly Task<bool> answer;

			public Probe(Task<bool> answer)
			{
				this.answer = answer;
			}

			public Task<bool> HasInternetConnectionAsync() => answer;

			public void Dispose()
			{
			}
		}

		[Fact]
		public void AFailedProbeAmongNoReplyGivesFalse()
		{
			var checker = new MultiPingInternetConnectionChecker(new IInternetConnectionChecker[] {
				new Probe(Task.FromResult(false)),
				new Probe(Task.FromException<bool>(new PingException("host unknown")))
			});

			var answer = checker.HasInternetConnectionAsync();

			// Wait returns false if the combined task has not finished within ten seconds, so a
			// hang fails the test instead of blocking it.
			Assert.True(answer.Wait(TimeSpan.FromSeconds(10)));
			Assert.False(answer.Result);
		}
	}
}
