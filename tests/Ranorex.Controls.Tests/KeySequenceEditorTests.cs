/*
 * Runs the key sequence and key stroke editors through a test editor service whose drop-down call
 * puts the assistant in a real form and scripts it. Keys are fed through Keyboard's handlers, the
 * text or key shown is checked, and the close button is pressed. DropDownControl returns only
 * after that script, so EditValue's result is read after the assistant has closed. Both tests
 * expect the value passed in to come back unchanged.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using System.Windows.Forms.Design;
using Xunit;

namespace Ranorex.Controls.Tests
{
    using Button = System.Windows.Forms.Button;
    using CheckBox = System.Windows.Forms.CheckBox;
    using Form = System.Windows.Forms.Form;

    /// <summary>
    /// The key sequence and key stroke editors of the property grids, with their assistant dropped down in a window as
    /// the grid does.
    /// </summary>
    public class KeySequenceEditorTests
    {
        [Fact]
        public void CancellingARecordingKeepsTheSequence()
        {
            var dropDown = new DropDownService(assistant =>
            {
                using (var form = new Form())
                {
                    form.Controls.Add(assistant);
                    form.Show();
                    // Record mode is switched on before the keys arrive, and DoEvents pumps the
                    // pending window messages first.
                    Find<CheckBox>(assistant, "checkBoxRecordMode").Checked = true;
                    Application.DoEvents();
                    Keyboard.OnKeyDown(new KeyEventArgs(Keys.X, 0, false, System.DateTime.Now, null));
                    Keyboard.OnKeyUp(new KeyEventArgs(Keys.X, 0, false, System.DateTime.Now, null));
                    // The recorded key is added after the original text, so the box starts with
                    // "abc" but differs from it, yet closing must still return "abc".
                    Assert.StartsWith("abc", Find<TextBox>(assistant, "textBoxResult").Text);
                    Assert.NotEqual("abc", Find<TextBox>(assistant, "textBoxResult").Text);

                    Find<Button>(assistant, "buttonClose").PerformClick();
                }
            });

            Assert.Equal("abc", new KeySequenceEditor().EditValue(null, dropDown, "abc"));
        }

        [Fact]
        public void ClosingTheKeyStrokeAssistantKeepsTheKey()
        {
            var dropDown = new DropDownService(assistant =>
            {
                using (var form = new Form())
                {
                    form.Controls.Add(assistant);
                    form.Show();
                    Find<TextBox>(assistant, "textBoxKey").Focus();
                    Application.DoEvents();
                    Keyboard.OnKeyDown(new KeyEventArgs(Keys.X, 0, false, System.DateTime.Now, null));
                    Application.DoEvents();
                    // The assistant has taken X, but after closing, EditValue must still return
                    // the original Keys.A.
                    Assert.Equal(Keys.X, ((KeyStrokeAssistant)assistant).CurrentKey);

                    Find<Button>(assistant, "buttonClose").PerformClick();
                }
            });

            Assert.Equal(Keys.A, new KeyStrokeEditor().EditValue(null, dropDown, Keys.A));
        }

        static T Find<T>(Control parent, string name) where T : Control
        {
            return (T)parent.Controls.Find(name, true).Single();
        }

        sealed class DropDownService : IWindowsFormsEditorService, IServiceProvider
        {
            readonly Action<Control> show;

            public DropDownService(Action<Control> show)
            {
                this.show = show;
            }

            /// <summary>
            /// Returns itself only for IWindowsFormsEditorService requests and null for any other
            /// service.
            /// </summary>
            public object GetService(Type serviceType) => serviceType == typeof(IWindowsFormsEditorService) ? this : null;

            /// <summary>
            /// Runs the test's script synchronously, so the editor's drop-down call returns only
            /// after the script ends.
            /// </summary>
            public void DropDownControl(Control control) => show(control);

            public void CloseDropDown()
            {
            }

            /// <summary>
            /// Any modal dialog an editor opens is answered with Cancel without being shown.
            /// </summary>
            public DialogResult ShowDialog(Form dialog) => DialogResult.Cancel;
        }
    }
}
