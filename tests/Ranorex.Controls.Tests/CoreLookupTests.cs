/*
 * Checks that property grids reach the editors and the read-only state that the core attaches to
 * its types. The type descriptor yields the flags editor for preprocessing flags and the multiline
 * editor for a record item's comment. Setting IsReadOnly on a suite or a repository makes every
 * listed property read-only. Each test instance gets its own temporary folder, which is removed
 * with its contents on dispose.
 */
using System;
using System.ComponentModel;
using System.Drawing.Design;
using System.IO;
using System.Linq;
using Ranorex.Core.Recorder;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Xunit;

namespace Ranorex.Controls.Tests
{
    using Path = System.IO.Path;

    /// <summary>
    /// The core names editors and description providers of the controls by string; property grids get them
    /// through the type descriptor.
    /// </summary>
    public class CoreLookupTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), "rxctl-" + Guid.NewGuid().ToString("N"));

        public CoreLookupTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        [Fact]
        public void PropertyGridFindsTheEditorsTheCoreNames()
        {
            var preprocessingEditor = TypeDescriptor.GetEditor(typeof(Imaging.Preprocessings), typeof(UITypeEditor));
            Assert.IsType<FlagsEnumUIEditor>(preprocessingEditor);

            var comment = TypeDescriptor.GetProperties(typeof(RecordItem))["Comment"];
            Assert.IsType<RxSimpleMultilineEditor>(comment.GetEditor(typeof(UITypeEditor)));
        }

        [Fact]
        public void ReadOnlySuiteShowsItsPropertiesReadOnly()
        {
            var suite = new TestSuite("Suite");
            // At least one writable property is checked first, so the later all-read-only check
            // shows a change rather than a type with nothing writable.
            Assert.Contains(TypeDescriptor.GetProperties(suite).Cast<PropertyDescriptor>(), p => !p.IsReadOnly);

            suite.IsReadOnly = true;

            Assert.All(TypeDescriptor.GetProperties(suite).Cast<PropertyDescriptor>(), p => Assert.True(p.IsReadOnly, p.Name));
        }

        [Fact]
        public void EntriesOfReadOnlyRepositoryShowTheirPropertiesReadOnly()
        {
            var file = Path.Combine(dir, "Plain.rxrep");
            // The fixture from the output's Files folder is copied into the temporary folder and
            // loaded from there, and it must hold exactly one item for Single to succeed.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Files", "Plain.rxrep"), file);
            var repo = ElementRepository.CreateFromFile(file);
            var item = repo.AllItems.Single();
            Assert.Contains(TypeDescriptor.GetProperties(item).Cast<PropertyDescriptor>(), p => !p.IsReadOnly);

            // The flag is set on the repository, not on the item, yet the item's properties must
            // follow it.
            repo.IsReadOnly = true;

            Assert.All(TypeDescriptor.GetProperties(item).Cast<PropertyDescriptor>(), p => Assert.True(p.IsReadOnly, p.Name));
        }
    }
}
