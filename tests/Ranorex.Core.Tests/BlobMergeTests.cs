/*
 * Writes three blob stores, base, theirs and mine, as files in a per-test temporary folder. It
 * merges them with BlobMerge.MergeBlobs into a target store and reads the target back as a map
 * from guid to text. The four guids are only distinct keys, named for the role each entry plays.
 * Each test compares the whole map, so an extra or missing key fails as surely as a wrong value.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ranorex.Core.Blob;
using Xunit;

namespace Ranorex.Core.Tests
{
    using Path = System.IO.Path;

    public class BlobMergeTests : IDisposable
    {
        private static readonly Guid Kept = new Guid("11111111-1111-1111-1111-111111111111");
        private static readonly Guid Dropped = new Guid("22222222-2222-2222-2222-222222222222");
        private static readonly Guid AddedByThem = new Guid("33333333-3333-3333-3333-333333333333");
        private static readonly Guid AddedByMe = new Guid("44444444-4444-4444-4444-444444444444");

        private readonly string dir = Path.Combine(Path.GetTempPath(), "blobmerge-" + Guid.NewGuid().ToString("N"));

        public BlobMergeTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        private string Store(string name, params (Guid key, string text)[] entries)
        {
            var file = Path.Combine(dir, name + ".rximg");
            // InitializeFile runs on the new store before any Put. The using block closes the
            // store before its path is handed to the merge.
            using (var store = new BlobStore(file, createIfNotFound: true))
            {
                store.InitializeFile();
                foreach (var entry in entries)
                    store.Put(entry.key, Encoding.UTF8.GetBytes(entry.text));
            }
            return file;
        }

        private Dictionary<Guid, string> Merge(string baseFile, string theirFile, string myFile)
        {
            var target = Path.Combine(dir, "target.rximg");
            // The last argument is true in both tests. The target is then reopened with
            // createIfNotFound false, so a merge that wrote no target fails here.
            BlobMerge.MergeBlobs(baseFile, theirFile, myFile, target, true);
            using (var store = new BlobStore(target, createIfNotFound: false))
                return store.GetAllGuids().ToDictionary(g => g, g => Encoding.UTF8.GetString(store.Get(g)));
        }

        [Fact]
        public void CleanMergeTakesAdditionsOfBothSidesAndDropsDeletions()
        {
            // Dropped is in base and theirs but not in mine, so it counts as deleted and is left
            // out. Each side's addition appears once.
            var merged = Merge(
                Store("base", (Kept, "k"), (Dropped, "d")),
                Store("their", (Kept, "k"), (Dropped, "d"), (AddedByThem, "t")),
                Store("mine", (Kept, "k"), (AddedByMe, "m")));

            Assert.Equal(new Dictionary<Guid, string> { { Kept, "k" }, { AddedByThem, "t" }, { AddedByMe, "m" } }, merged);
        }

        [Fact]
        public void EntryChangedOnBothSidesKeepsBaseElseMine()
        {
            // blobs are keyed by guid: one present in all three stores is taken from base,
            // one new on both sides from mine
            var merged = Merge(
                Store("base", (Kept, "base")),
                Store("their", (Kept, "their"), (AddedByMe, "their")),
                Store("mine", (Kept, "mine"), (AddedByMe, "mine")));

            Assert.Equal(new Dictionary<Guid, string> { { Kept, "base" }, { AddedByMe, "mine" } }, merged);
        }
    }
}
