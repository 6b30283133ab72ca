using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using Ranorex.Core.Utils.Domain;

namespace Ranorex.Core
{
    /// <summary>
    /// Helpers and names shared by the core and the tools.
    /// </summary>
    public static partial class Util
    {
        public const string APP_LAUNCHER_NAME = "Ranorex.AppLauncher.exe";
        public const string UIA_LAUNCHER_NAME = "Ranorex.UiaLauncher";
        public const string REMOTE_HOST_NAME = "Ranorex.RemoteHost";
        public const string TESTSUITE_RUNNER_LAUNCHER_NAME = "TestSuiteRunner.exe";
        public const string TEST_EXEC_MONITOR_NAME = "TestExecMonitor.exe";
        public static readonly string SPY_LAUNCHER_NAME = AppNames.SpyExe;

        /// <summary>Gets the start-up code template that replays a code module (C#).</summary>
        public static string GetCodeModuleCSharpReplayTemplate()
        {
            return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_CodeModule_Replay_CS);
        }

        /// <summary>Gets the start-up code template that replays a code module (VB.NET).</summary>
        public static string GetCodeModuleVBReplayTemplate()
        {
            return StringTools.SafeUtf8Encoding.GetString(CodeGeneration.CodeGen_CodeModule_Replay_VB);
        }

        /// <summary>Returns the capabilities of the element including its dynamic capability.</summary>
        public static IEnumerable<Capability> GetStaticAndDynamicCapabilities(Element element)
        {
            var result = element.Capabilities.ToList();
            var dynamic = element.DynamicCapability;
            if (dynamic != null && !result.Contains(dynamic))
                result.Add(dynamic);
            return result;
        }

        /// <summary>Whether both windows belong to the same UI thread of the same process.</summary>
        public static bool IsSameUiThreadProcess(IntPtr hWnd1, IntPtr hWnd2)
        {
            int pid1, pid2;
            var thread1 = WinApi.Win32.GetWindowThreadProcessId(hWnd1, out pid1);
            var thread2 = WinApi.Win32.GetWindowThreadProcessId(hWnd2, out pid2);
            return thread1 != 0 && thread1 == thread2 && pid1 == pid2;
        }

        /// <summary>Waits; on a UI thread the messages are processed meanwhile.</summary>
        public static void SafeThreadSleep(int milliseconds)
        {
            if (Application.MessageLoop)
            {
                var end = Environment.TickCount + milliseconds;
                do
                {
                    Application.DoEvents();
                    Thread.Sleep(Math.Min(10, Math.Max(0, end - Environment.TickCount)));
                }
                while (Environment.TickCount - end < 0);
            }
            else
            {
                Thread.Sleep(milliseconds);
            }
        }

        /// <summary>Shows a cursor until disposed.</summary>
        public sealed class CursorContext : IDisposable
        {
            private readonly Cursor previous;

            public CursorContext(Cursor cursor)
            {
                previous = Cursor.Current;
                Cursor.Current = cursor;
            }

            public void Dispose()
            {
                Cursor.Current = previous;
            }
        }

        /// <summary>Hides the visible forms of this process that overlap an area until disposed.</summary>
        public sealed class HideFormsContext : IDisposable
        {
            private readonly List<System.Windows.Forms.Form> hidden = new List<System.Windows.Forms.Form>();

            public HideFormsContext(Rectangle area)
            {
                foreach (var form in Application.OpenForms.Cast<System.Windows.Forms.Form>().ToList())
                {
                    if (form.Visible && form.Bounds.IntersectsWith(area))
                    {
                        form.Hide();
                        hidden.Add(form);
                    }
                }
                if (hidden.Count > 0)
                    Application.DoEvents();
            }

            public void Dispose()
            {
                foreach (var form in hidden)
                {
                    if (!form.IsDisposed)
                        form.Show();
                }
            }
        }

        /// <summary>
        /// Sets the application user model id of the process ("Ranorex." and the tool's name, with the short
        /// version where <paramref name="perVersion"/> is set), under which the Windows taskbar groups its windows.
        /// </summary>
        public static void SetAppUserModelId(string appName, bool perVersion = false)
        {
            var id = "Ranorex." + appName;
            if (perVersion)
                id += "." + Ranorex.Libs.RanorexVersionInfo.ShortVersion;
            SetCurrentProcessExplicitAppUserModelID(id);
        }

        /// <summary>
        /// Starts the instrumentation wizard program on the page <paramref name="pageName"/> (its "pagename" option),
        /// the properties given as further options; returns false where the program is not installed.
        /// </summary>
        public static bool StartRanorexInstrumentationWizard(string pageName, IDictionary<string, string> props)
        {
            System.Diagnostics.Process process;
            return StartRanorexInstrumentationWizard(pageName, props, out process);
        }

        /// <summary>As above; <paramref name="process"/> is the started program, null where none started.</summary>
        public static bool StartRanorexInstrumentationWizard(string pageName, IDictionary<string, string> props, out System.Diagnostics.Process process)
        {
            process = null;
            string wizardExe;
            try
            {
                wizardExe = Paths.GetRanorexInstrumentationWizardPath();
            }
            catch (RanorexException)
            {
                return false;
            }

            var args = new List<string>();
            if (!string.IsNullOrEmpty(pageName))
                args.Add("--pagename \"" + pageName + "\"");
            if (props != null)
                args.AddRange(props.Select(p => "--" + p.Key + " \"" + p.Value + "\""));
            process = System.Diagnostics.Process.Start(wizardExe, string.Join(" ", args));
            return true;
        }

        [System.Runtime.InteropServices.DllImport("shell32.dll", CharSet = System.Runtime.InteropServices.CharSet.Unicode, PreserveSig = false)]
        private static extern void SetCurrentProcessExplicitAppUserModelID(string appId);
    }
}
