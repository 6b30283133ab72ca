/*
 * Starts, waits for, closes and kills Windows processes and shows a message box, writing each
 * outcome to the Ranorex report while ActivateRanorexOutput is true. Every start method first
 * passes the path through FileSystem.CheckForEnvironmentVariable, so a leading "%NAME%" segment is
 * expanded before Process.Start sees it. Failures mostly surface as ArgumentException carrying the
 * underlying message. The exceptions are KillProcessByID, which reports and returns false, and
 * ShowMessageBox, which only warns.
 */
using System;
using System.Data.SqlClient;
using System.Diagnostics;
using System.Management;
using System.ServiceProcess;
using System.Windows.Forms;

namespace FensaVio
{
    public class Application
    {
        /// <summary>
        /// Gates every Ranorex.Report call in this class; when false, the methods behave the same
        /// but write nothing to the report.
        /// </summary>
        private bool _ActivateRanorexOutput = true;

        /// <summary>
        /// A private FileSystem instance used only for expanding environment-variable prefixes; its
        /// own ActivateRanorexOutput flag is separate and is not changed by this class's flag.
        /// </summary>
        private FileSystem _Filesystem = new FileSystem();
        
        #region Constructor
        public Application()
        {

        }
        #endregion

        #region Properties

        public bool ActivateRanorexOutput
        {
            get { return _ActivateRanorexOutput; }
            set { _ActivateRanorexOutput = value; }
        }

        #endregion
        /// <summary>
        /// Starts the application
        /// </summary>
        /// <param name="applicationPath">The full path of the application</param>
        /// <returns>bool</returns>
        public bool StartApp(string applicationPath)
        {
            // The method either returns true or throws, because the catch always rethrows as
            // ArgumentException. The using disposes only the Process handle; the started
            // application keeps running.
            bool success = false;

            applicationPath = _Filesystem.CheckForEnvironmentVariable(applicationPath);

            try
            {
                using (Process myprocess = Process.Start(applicationPath))
                {
                    if (_ActivateRanorexOutput)Ranorex.Report.Info("Application "+ applicationPath + " was started");

                    success = true;
                }
            }
            catch (Exception ex)
            {
                success = false;
                if (_ActivateRanorexOutput) Ranorex.Report.Info(string.Format("Could not start Application {0}", applicationPath) + Environment.NewLine + ex.Message);
                throw new ArgumentException(string.Format("Could not start Application {0}", applicationPath) + Environment.NewLine + ex.Message);
            }

            return success;
        }

        /// <summary>
        /// Same flow as StartApp, with arguments passed unchanged as the command-line string of the
        /// new process.
        /// </summary>
        public bool StartAppWithArguments(string applicationPath, string arguments)
        {
            bool success = false;

            applicationPath = _Filesystem.CheckForEnvironmentVariable(applicationPath);

            try
            {
                using (Process myprocess = Process.Start(applicationPath, arguments))
                {
                    if (_ActivateRanorexOutput) Ranorex.Report.Info("Application " + applicationPath + " was started");

                    success = true;
                }
            }
            catch (Exception ex)
            {
                success = false;
                if (_ActivateRanorexOutput) Ranorex.Report.Info(string.Format("Could not start Application {0}", applicationPath) + Environment.NewLine + ex.Message);
                throw new ArgumentException(string.Format("Could not start Application {0}", applicationPath) + Environment.NewLine + ex.Message);
            }

            return success;
        }

        public bool StartAppAndWaitForExit(string applicationPath, string arguments, string timeout)
        {
            bool success = false;

            applicationPath = _Filesystem.CheckForEnvironmentVariable(applicationPath);

            // The timeout is a number of seconds held in a string; null or empty means 60, and "5"
            // becomes a 5000 ms wait below. A non-numeric value makes Convert.ToInt32 throw
            // FormatException, which is not caught here.
            if (string.IsNullOrEmpty(timeout)) timeout = "60";

            // Process.Start sits outside any try here, so start failures propagate with their
            // original exception type rather than being wrapped.
            using (Process myprocess = Process.Start(applicationPath, arguments))
            {

                if (_ActivateRanorexOutput) Ranorex.Report.Info("Application " + applicationPath + " was started waiting for finish now.");
                //In seconds
                bool result = myprocess.WaitForExit(Convert.ToInt32(timeout)*1000);

                // WaitForExit returns false when the time runs out; the started process is left
                // running and the caller gets an ArgumentException.
                if (result)
                {
                    success = true;
                    if (_ActivateRanorexOutput) Ranorex.Report.Info("Application "+ applicationPath + " was finished");
                }
                else
                {
                    success = false;
                    if (_ActivateRanorexOutput) Ranorex.Report.Info("Application " + applicationPath + " was not finished within given timeout");
                    throw new ArgumentException(string.Format("Application {0} was not finished within given timeout", applicationPath));
                }
            }

            return success;
        }

        public bool CloseApp(string processName)
        {
            bool success = false;
            try
            {
                // With no process of that name the loop body never runs, and the method returns
                // false without throwing. Otherwise it returns true after asking every match to
                // close.
                Process[] processes = Process.GetProcessesByName(processName);
                int tmpId=0;

                foreach (Process p in processes)
                {
                    try
                    {
                        // The ID is captured before CloseMainWindow so the failure message can
                        // name the process that failed.
                        tmpId = p.Id;
                        // This only posts a close request to the main window and does not wait; a
                        // process without a main window is not ended by it.
                        p.CloseMainWindow();
                        if (_ActivateRanorexOutput) Ranorex.Report.Info((string.Format("Application {0} with ID {1} was requested to close", processName, tmpId)));
                        success = true;

                    }
                    catch (Exception ex)
                    {
                        success = false;
                        if (_ActivateRanorexOutput) Ranorex.Report.Info((string.Format("Could not close Application {0} with ID {1}", processName, tmpId)) + Environment.NewLine + ex.Message);
                        // This exception is caught again by the outer handler below, so the caller
                        // receives an ArgumentException whose message wraps this one, and the
                        // report receives two entries.
                        throw new ArgumentException(string.Format("Could not close Application {0} with ID {1}", processName, tmpId) + Environment.NewLine + ex.Message);
                    }
                }
            }
            catch (Exception ex)
            {
                success = false;
                if (_ActivateRanorexOutput) Ranorex.Report.Info((string.Format("Could not close Application {0}", processName)) + Environment.NewLine + ex.Message);
                throw new ArgumentException(string.Format("Could not close Application {0}", processName) + Environment.NewLine + ex.Message);
            }
            


            return success;

        }


        public void DelaySeconds(string delayTime)
        {
            // The delay string is parsed with Convert.ToInt32, so "3" waits three seconds; the
            // report line is written only after the wait ends.
            Ranorex.Delay.Seconds(Convert.ToInt32(delayTime));
            if (_ActivateRanorexOutput) Ranorex.Report.Info("Waiting " + delayTime + " seconds");
        }

        public void KillProcess(string processName)
        {
            // Find all instances of processes that match the given name
            Process[] cProcesses;
            cProcesses = Process.GetProcessesByName(processName);

            // If the application exists, kill it             
            foreach (Process p in cProcesses)
            {
                // Every process with the given name is killed. An exception from Kill is not
                // caught and stops the loop.
                p.Kill();
            }
            // Written even when no process matched the name.
            if (_ActivateRanorexOutput) Ranorex.Report.Info("The Process: " + processName + " was killed!");
        }
        /// <summary>
        /// Kill the process by given ID
        /// </summary>
        /// <param name="processId">ID of the Process</param>
        /// <returns></returns>
        public bool KillProcessByID(int processId)
        {
            Process procces = null;
            bool killed = false;
            // GetProcessById throws when no process has that ID. The catch turns that, and any
            // failure of Kill, into a report Failure and a false return instead of an exception.
            try
            {
                // Find the process with the given ID
                procces = Process.GetProcessById(processId);
            
            // If the process exists, kill it             
                if (procces != null)
                {

                    // The name is read before Kill so it is still available for the report line
                    // after the process ends.
                    string processName = procces.ProcessName;
                    procces.Kill();
                    killed=true;
                    if(_ActivateRanorexOutput)Ranorex.Report.Info("The Process: " + processName + " was killed!"); 
                   
                }
                else
                {
                    killed = false;
                    if (_ActivateRanorexOutput) Ranorex.Report.Failure(string.Format("Could not find the process with ID: {0} to kill!", processId));
                }

             }
                catch (Exception ex)
                {
                    killed = false;
                    if (_ActivateRanorexOutput) Ranorex.Report.Failure(string.Format("Could not kill the Process with ID {0}\n", processId) + 
                        string.Format("{0}", ex.Message)); 
                }

                return killed;
        }
        /// <summary>
        /// Shows a MessageBox
        /// </summary>
        /// <param name="message">Message to show</param>
        public void ShowMessageBox(string message) 
        {
            // Opens a modal box with a single OK button and blocks the calling thread until it is
            // dismissed; any failure is only reported as a warning.
            try { MessageBox.Show(message, "Confirm", MessageBoxButtons.OK); }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput) Ranorex.Report.Warn(ex.Message);
            }
        }
    }
}
