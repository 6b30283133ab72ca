/*
 * Lets the user save a mobile device's log output to a text file picked in a save dialog,
 * optionally owned by a given window.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Windows.Forms;
using Ranorex.Core.Repository;
using Ranorex.Core;
using static Ranorex.Core.Util;
using Ranorex.Plugin.Mobile.Device;

namespace Ranorex.Plugin.Mobile.Utils
{
    using MobileDevice = Ranorex.Plugin.Mobile.Device.MobileDevice;
    internal static class DeviceHelper
    {
        public static void SaveAdpLog(MobileDevice device)
        {
            SaveAdpLog(device, Ranorex.Common.Types.Opt<IWin32Window>.None);
        }

        /// <summary>
        /// When the dialog is not confirmed with OK, nothing is written and no message appears. On
        /// OK, each line from GetLogOutput is written as its own line, and FileMode.Create replaces
        /// any existing file. The confirmation box appears only after the file is written, so an
        /// exception from the device or the file skips it.
        /// </summary>
        public static void SaveAdpLog(MobileDevice device, Ranorex.Common.Types.Opt<IWin32Window> owner)
        {
            SaveFileDialog sfd = new SaveFileDialog { Filter = "Log File|*.txt" };
            // The dialog call is held in a delegate so the owner-less ShowDialog is swapped for
            // the owned one only when an owner is present.
            Func<DialogResult> dialog = () => sfd.ShowDialog();
            if (owner.HasValue)
            {
                dialog = () => sfd.ShowDialog(owner.Value);
            }
            if (dialog() == DialogResult.OK)
            {
                using (new CursorContext(Cursors.WaitCursor))
                {
                    List<string> log = device.GetLogOutput();
                    using (FileStream fileStream = new FileStream(sfd.FileName, FileMode.Create))
                    {
                        using (TextWriter writer = new StreamWriter(fileStream))
                        {
                            foreach (string logLine in log)
                            {
                                writer.WriteLine(logLine);
                            }
                            writer.Flush();
                        }
                    }
                }
                MessageBox.Show(MobileResources.MsgLogSavedSucessfully, @"Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
            }
        }
    }
}
