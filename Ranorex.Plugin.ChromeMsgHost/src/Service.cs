using System;
using System.Linq;
using System.Diagnostics;
using System.Management;
using Ranorex.Libs;
using FpJson;

namespace Ranorex.Plugin.ChromeWebPlugin
{
    internal class Service
    {
#if FIREFOX
        const string Browser = "Firefox";
#else
        const string Browser = "Chrome";
#endif
        static int browserProcessId;
        static bool registered;

        public static void Main(string[] args)
        {
            try
            {
                var tabProcess = Process.GetCurrentProcess();
#if FIREFOX
                // Firefox starts the host itself: its parent is the browser, no command process between.
                var cmdProcess = tabProcess;
                browserProcessId = GetParentProcess(tabProcess).Id;
#else
                var cmdProcess = GetParentProcess(tabProcess);
                // The parent of the parent must be the browser: this process is started through an
                // intermediate command process. If either lookup returns null, the Id access
                // throws and the catch below ends the host.
                browserProcessId = GetParentProcess(cmdProcess).Id;
#endif
                Trace.WriteLine("Ranorex: " + Browser + " message host starting: " + RanorexEnvironment.GetRanorexVersionString() + " tabPid:" + tabProcess.Id + " cmdPid:" + cmdProcess.Id + " browserPid:" + browserProcessId + " sid: " + tabProcess.SessionId);
                MsgService.Run(Browser + "MsgHost", Console.OpenStandardInput(), Console.OpenStandardOutput(), OnNotifyMessage, 0);
                Trace.WriteLine("Ranorex: " + Browser + " message host shutting down");
            }
            catch (Exception e)
            {
                Trace.WriteLine("Ranorex: " + Browser + " message host unable to start. " + e.Message);
            }
        }

        static Process GetParentProcess(Process process)
        {
            try
            {
                // Process has no parent-id property, so WMI supplies it. ParentProcessId is a
                // uint; unboxing needs the (uint) cast before the int cast. Any failure, including
                // an exited parent, returns null.
                using (var searcher = new ManagementObjectSearcher("SELECT * FROM Win32_Process WHERE ProcessId=" + process.Id))
                    return searcher.Get().OfType<ManagementObject>().Select(p => Process.GetProcessById((int)(uint)p["ParentProcessId"])).FirstOrDefault();
            }
            catch { return null; }
        }

        static void OnNotifyMessage(JsonObject o)
        {
            // Registration happens at most once per host, on the first "init-background"
            // notification; later ones and all other messages are ignored.
            if (!registered && o.GetString("notify") == "init-background")
            {
                Trace.WriteLine("Ranorex: " + Browser + " message host register master interface..");
#if FIREFOX
                FirefoxHostDom.RegisterRemoting(MsgService.Instance, browserProcessId);
#else
                ChromeHostDom.RegisterRemoting(MsgService.Instance, browserProcessId);
#endif
                Trace.WriteLine("Ranorex: " + Browser + " message host register master interface complete");
                // Set only after RegisterRemoting returns, so a throwing registration leaves a
                // later notification free to retry.
                registered = true;
            }
        }
    }
}
