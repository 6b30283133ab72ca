/*
 * Writes a 40 MiB random blob and a three-byte blob into a freshly initialised store and closes
 * it. It then reopens the file without creating it and reads both blobs back by key. This checks
 * that a blob larger than a new store's doubled bitmap is still stored whole.
 */
using System;
using System.IO;
using System.Linq;
using Ranorex.Core.Blob;
using Xunit;

namespace Ranorex.Core.Tests
{
    using Path = System.IO.Path;

    public class BlobStoreTests : IDisposable
    {
        private readonly string file = Path.Combine(Path.GetTempPath(), "blobstore-" + Guid.NewGuid().ToString("N") + ".rximg");

        public void Dispose()
        {
            File.Delete(file);
        }

        [Fact]
        public void BlobLargerThanTheDoubledBitmapOfAFreshStoreIsStoredAndReadBack()
        {
            // The blob is 41,943,040 bytes. Seed 1 makes the content the same on every run, and
            // SequenceEqual compares every byte.
            var large = new byte[40 * 1024 * 1024];
            new Random(1).NextBytes(large);
            var small = new byte[] { 1, 2, 3 };
            var largeKey = Guid.NewGuid();
            var smallKey = Guid.NewGuid();

            using (var store = new BlobStore(file, createIfNotFound: true))
            {
                store.InitializeFile();
                store.Put(largeKey, large);
                store.Put(smallKey, small);
            }

            using (var store = new BlobStore(file, createIfNotFound: false))
            {
                Assert.True(large.SequenceEqual(store.Get(largeKey)));
                Assert.Equal(small, store.Get(smallKey));
            }
        }
    }
}
