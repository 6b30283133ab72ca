using System;
using System.IO;
using System.Threading;
using Xunit;

namespace Ranorex.Tools.LicenseService.Tests
{
    public class LicenseServiceTests
    {
        [Fact]
        public void StartStopsAtTheLicensingSystemWithoutItsConfiguration()
        {
            // The service logs through the licensing system's configuration, which only a
            // vendor-signed assembly may provide; without it the start goes no further.
            Assert.Throws<NullReferenceException>(() => new LicenseService().Start(new[] { "0" }));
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
                for (var attempt = 0; attempt < 100 && (text == null || !text.Contains("LeaseTest")); attempt++)
                {
                    Thread.Sleep(200);
                    if (attempt % 10 == 9)
                        LicensingDataStore.CreateLeaseCsvDump(dump, 10);
                    if (File.Exists(dump))
                        text = File.ReadAllText(dump);
                }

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
