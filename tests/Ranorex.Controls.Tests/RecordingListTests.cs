/*
 * Builds a small recording with the core, saves it to a temporary folder, loads it back and checks
 * what the item list view shows. It then checks the errors reported for files that are not
 * recordings. The same core error text comes from RecordTable.CreateFromFile directly and is
 * wrapped inside the recorder's own message. The folder is deleted with everything in it on
 * dispose.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Ranorex.Controls.Infrastructure;
using Ranorex.Core.Recorder;
using Xunit;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// The recorder's item list over a recording module file that the test writes and the core loads.
    /// </summary>
    public class RecordingListTests : IDisposable
    {
        private readonly string directory = Path.Combine(Path.GetTempPath(), "rxrec-" + Guid.NewGuid().ToString("N"));

        public RecordingListTests()
        {
            Directory.CreateDirectory(directory);
        }

        public void Dispose()
        {
            Directory.Delete(directory, true);
        }

        /// <summary>
        /// Writes a recording of three items: a keyboard sequence bound to UserName (default
        /// "bob"), a separator and a 500 ms delay. SaveToFile must report success, and the method
        /// returns the written path.
        /// </summary>
        private string WriteRecording()
        {
            var table = new RecordTable("Login", new List<RecordItem>());
            table.VariableStore.AddVariable("UserName", "bob");
            var typing = new KeyboardSequenceRecordItem(Duration.FromMilliseconds(100), "alice", "type the user", table, null);
            // The binding is what makes the list show "$UserName" rather than the typed text
            // "alice".
            typing.Bind("KeySequence", "UserName");
            table.RecordedItems.Add(typing);
            table.RecordedItems.Add(new SeparatorRecordItem("then wait", table));
            table.RecordedItems.Add(new ExplicitDelayRecordItem(Duration.FromMilliseconds(500), "wait", table));
            table.FileName = Path.Combine(directory, "Login.rxrec");
            Assert.True(table.SaveToFile(false));
            return table.FileName;
        }

        [Fact]
        public void ShowsTheItemsOfARecordingFile()
        {
            var table = RecordTable.CreateFromFile(WriteRecording());

            // A freshly loaded table must not be dirty, and the variable's default must survive
            // the save and load.
            Assert.False(table.IsDirty);
            Assert.Equal("Login", table.Name);
            Assert.Equal("bob", table.VariableStore.GetDefaultValue("UserName"));
            using (var list = new RecordItemListView())
            {
                list.UpdateFromRecordTable(table, false);

                Assert.Equal(3, list.Items.Count);
                // Numbering skips the separator, so the delay after it is number 2 although it is
                // the third row.
                Assert.Equal("1", list.Items[0].Text);
                Assert.IsType<KeyboardSequenceRecordItem>(list.Items[0].Tag);
                Assert.Contains(list.Items[0].SubItems.Cast<System.Windows.Forms.ListViewItem.ListViewSubItem>(), s => s.Text == "$UserName");
                Assert.IsType<SeparatorRecordItem>(list.Items[1].Tag);
                Assert.Equal("2", list.Items[2].Text);
                Assert.Equal(Duration.FromMilliseconds(500), ((ExplicitDelayRecordItem)list.Items[2].Tag).Duration);
            }
        }

        [Fact]
        public void RefusesAFileThatIsNoRecording()
        {
            var file = Path.Combine(directory, "Broken.rxrec");
            // Well-formed XML whose root is a repository rather than a recording, so it is refused
            // with the recording format message.
            File.WriteAllText(file, "<repository name=\"Broken\" />");

            var ex = Assert.Throws<RanorexException>(() => RecordTable.CreateFromFile(file));
            Assert.Equal("Recording XML format is invalid.", ex.Message);
        }

        [Fact]
        public void TheRecorderRefusesARecordingItCannotReadWithItsMessage()
        {
            // The recorder as the recorder program's form sets it up; its repository editor is left out, since that
            // editor's constructor starts the element engine, which stops at the licence refusal here.
            var broken = Path.Combine(directory, "Broken.rxrec");
            File.WriteAllText(broken, "<repository name=\"Broken\" />");
            using (var form = new System.Windows.Forms.Form())
            using (var recorder = new ItemRecorder { UseFileWatching = false })
            {
                form.Controls.Add(recorder);
                recorder.HostWindowProvider = new HostWindowWinForms(form);
                recorder.HostMode = HostMode.StandAlone;

                // The recorder's message names the file first and carries the core's format
                // message inside it.
                var ex = Assert.Throws<RanorexException>(() => recorder.LoadRecordingFromFile(broken, true, false));
                Assert.StartsWith("An error occurred while loading recording file '" + broken + "'.", ex.Message);
                Assert.Contains("Recording XML format is invalid.", ex.Message);

                // A missing file gives a different leading message than an unreadable one.
                ex = Assert.Throws<RanorexException>(() => recorder.LoadRecordingFromFile(Path.Combine(directory, "Missing.rxrec"), true, false));
                Assert.StartsWith("Unable to load the recording.", ex.Message);
            }
        }
    }
}
