using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

namespace Ranorex.Controls
{
    using ComboBox = System.Windows.Forms.ComboBox;
    /// <summary>toggle password character representation</summary>
    internal class PasswordCharacterForUiControls
    {
        private const uint EM_SETPASSWORDCHAR = 0xCC;

       
        [DllImport("user32.dll", CharSet = CharSet.Auto)]
        static extern IntPtr SendMessage(IntPtr hWnd, uint Msg, IntPtr wParam, IntPtr lParam);


        [DllImport("user32.dll", EntryPoint = "SendMessageW", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessageCb(IntPtr hWnd, int msg, IntPtr wp, out COMBOBOXINFO lp);


        /// <summary>turn password character representation on for a combo box</summary>
        /// <param name="comboBox">target combo box</param>
        public static void ShowPasswordCharacters(ComboBox comboBox)
        {
            // The edit message goes to the combo box's edit child, not the combo box. wParam
            // carries the mask character.
            SendMessage(GetTextEditFromComboBox(comboBox), EM_SETPASSWORDCHAR, new IntPtr(0x25cf), IntPtr.Zero);
        }

        /// <summary>turn password character representation off for a combo box</summary>
        /// <param name="comboBox">target combo box</param>
        public static void ShowNormalCharacters(ComboBox comboBox)
        {
            // A value of zero sets the characters to be displayed
            SendMessage(GetTextEditFromComboBox(comboBox), EM_SETPASSWORDCHAR, new IntPtr(0), IntPtr.Zero);
        }

        /// <summary>return a child windows handle, if its a combo box</summary>
        /// <param name="comboBox">target combo box</param>
        /// <returns>the handle of target combo box associated text box, IntPtr.Zero otherwise</returns>
        internal static IntPtr GetTextEditFromComboBox(ComboBox comboBox)
        {
            COMBOBOXINFO info = new COMBOBOXINFO();
            // cbSize must hold the structure size before the message is sent, or Windows does not
            // fill the structure.
            info.cbSize = Marshal.SizeOf(info);

            // The combo box info is filled into info. The edit child handle is IntPtr.Zero for a
            // combo box without an edit part, such as the DropDownList style.
            SendMessageCb(comboBox.Handle, 356, IntPtr.Zero, out info);

            return info.hwndEdit;
        }

        /// <summary>
        /// Field order and types must match the native layout. Marshal.SizeOf and the filled fields
        /// depend on it.
        /// </summary>
        struct COMBOBOXINFO
        {
            public int cbSize;
            public RECT rcItem;
            public RECT rcButton;
            public int buttonState;
            public IntPtr hwndCombo;
            public IntPtr hwndEdit;
            public IntPtr hwndList;
        }

        /// <summary>
        /// Matches the native four-int rectangle layout; do not reorder.
        /// </summary>
        struct RECT
        {
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
        }
    }
}
