/*
 * Runs two checks against the licence service. The first calls the assembly's entry point on a
 * worker task and expects it to stop within 30 seconds with the licensing system's refusal. The
 * second writes a lease log entry to the data store, polls a CSV dump until that entry appears,
 * and always shuts the store down afterwards.
 */
using System;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using Xunit;

namespace Ranorex.Tools.LicenseService.Tests
{
    public class LicenseServiceTests
    {
        [Fact]
        public void StartStopsAtTheLicensingSystemsRefusal()
        {
            // The start initialises licensing as the product does; the licensing system hands out
            // its configuration and clock only from vendor-signed assemblies, so it goes no further.
            var start = typeof(LicenseService).Assembly.EntryPoint;
            var run = Task.Run(() => start.Invoke(null, new object[] { new[] { "0" } }));

            // Reflection wraps the thrown error in a TargetInvocationException, and Wait wraps
            // that in an AggregateException. GetBaseException unwraps down to the innermost
            // exception. If the start were still running at 30 seconds, Wait would return false
            // and Assert.Throws would fail.
            var refusal = Assert.Throws<AggregateException>(() => run.Wait(TimeSpan.FromSeconds(30))).InnerException.GetBaseException();
            Assert.IsType<InvalidOperationException>(refusal);
            Assert.Equal("LicensingSystem: clock tampered.", refusal.Message);
        }

        [Fact]
        public void LeaseLogIsStoredAndDumped()
        {
            var dump = Path.Combine(Path.GetTempPath(), "leases-" + Guid.NewGuid().ToString("N") + ".csv");
            LicensingDataStore.Initialize();
            try
            {
                var client = new Client("::ffff:127.0.0.1", "host1", 3);
                client.Info.UserName = "tester";
                LicensingDataStore.CreateLeaseLogEntry("LeaseTest", client, "r", null);

                string text = null;
                // Polls for up to 100 rounds of 200 ms, about 20 s. Only on rounds 9, 19, 29 and
                // so on is a fresh dump of the store requested, and each round re-reads whatever
                // file is there.
                for (var attempt = 0; attempt < 100 && (text == null || !text.Contains("LeaseTest")); attempt++)
                {
                    Thread.Sleep(200);
                    if (attempt % 10 == 9)
                        LicensingDataStore.CreateLeaseCsvDump(dump, 10);
                    if (File.Exists(dump))
                        text = File.ReadAllText(dump);
                }

                // The client address is written without its "::ffff:" prefix, and 3 is the value
                // passed to the Client constructor.
                Assert.Contains(";LeaseTest;NA;tester;host1;127.0.0.1;3;-1;-1;r;", text);
            }
            finally
            {
                LicensingDataStore.Shutdown();
                File.Delete(dump);
            }
        }
    }
}
