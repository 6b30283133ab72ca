/*
 * Drives the flags editor over the preprocessing flags. It finds items by their displayed text and
 * reads back the combined value and the count of change events.
 */
using System.Windows.Forms;
using Xunit;
using Preprocessings = Ranorex.Imaging.Preprocessings;

namespace Ranorex.Controls.Tests
{
    /// <summary>
    /// The settings dialog edits the image search preprocessing flags with the flags editor.
    /// </summary>
    public class FlagsEnumEditorTests
    {
        [Fact]
        public void CheckingAndUncheckingFlagsChangesTheValue()
        {
            // With ShowZeroFlag off, the list holds only the five non-zero flags that Checks
            // compares against.
            using (var editor = new FlagsEnumEditor { ShowZeroFlag = false })
            {
                var changes = 0;
                editor.ValueChanged += (s, e) => changes++;
                editor.Value = Preprocessings.Grayscale;
                Assert.Equal(new[] { true, false, false, false, false }, Checks(editor));

                editor.SetItemChecked(IndexOf(editor, Preprocessings.Downsize), true);
                // Checking an unrelated flag ORs it into the current value.
                Assert.Equal(Preprocessings.Grayscale | Preprocessings.Downsize, editor.Value);

                // a flag that includes another (edges include grayscale) keeps it when checked
                editor.SetItemChecked(IndexOf(editor, Preprocessings.Edges), true);
                Assert.Equal(Preprocessings.Edges | Preprocessings.Downsize, editor.Value);

                // unchecking the included flag takes the including one with it
                editor.SetItemChecked(IndexOf(editor, Preprocessings.Grayscale), false);
                Assert.Equal(Preprocessings.Downsize, editor.Value);
                Assert.Equal(3, changes);
            }
        }

        /// <summary>
        /// Finds an item by comparing its display text with the flag's enum name, and returns -1
        /// when none matches.
        /// </summary>
        private static int IndexOf(FlagsEnumEditor editor, Preprocessings flag)
        {
            for (int i = 0; i < editor.Items.Count; i++)
            {
                if (editor.Items[i].ToString() == flag.ToString())
                    return i;
            }
            return -1;
        }

        /// <summary>
        /// Copies every item's check state in list order so it can be compared with an expected
        /// array.
        /// </summary>
        private static bool[] Checks(FlagsEnumEditor editor)
        {
            var result = new bool[editor.Items.Count];
            for (int i = 0; i < result.Length; i++)
                result[i] = editor.GetItemChecked(i);
            return result;
        }
    }
}
