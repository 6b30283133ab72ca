/*
 * Starts, stops, restarts and polls Windows services through ServiceController, and writes
 * progress to the Ranorex report. StopServiceAndKillWithTimeout polls once a second after sending
 * Stop. When the timeout runs out, it asks WMI for the service's process ID and how many services
 * that process hosts, and it kills only processes that host this one service. CheckServiceState
 * uses the same one-second polling to wait for Running or Stopped and throws when the wait runs
 * out. Each method builds its own ServiceController, so calls share no state apart from the report
 * flag.
 */
using System;
using System.Collections.Generic;
using System.Management;
using System.ServiceProcess;

namespace FensaVio
{
    /// <summary>
    /// Array of methods to start, stop, restart and check Windows services.
    /// </summary>
    public class Services
    {
        /// <summary>
        /// Read only before the failure report in StopServiceAndKillWithTimeout; every other report
        /// in this class is written whatever its value.
        /// </summary>
        private bool _ActivateRanorexOutput = true;
        /// <summary>
        /// Gets or sets whether Ranorex report output is written.
        /// </summary>
        /// <value>True if Ranorex report output is written.</value>
        public bool ActivateRanorexOutput { get {return  this._ActivateRanorexOutput;} set{ this._ActivateRanorexOutput = value; } }
        /// <summary>
        /// Starts the service.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        public void StartService(string serviceName)
        {
            // The status is read when the condition below is evaluated, so it reflects the service
            // at the moment of the call.
            ServiceController operationController = new ServiceController(serviceName);
            // StopPending counts as startable; the service is first awaited until it has fully
            // stopped, because Start on a service that has not fully stopped fails.
            if (operationController.Status.Equals(ServiceControllerStatus.Stopped) || operationController.Status.Equals(ServiceControllerStatus.StopPending))
            {
                operationController.WaitForStatus(ServiceControllerStatus.Stopped);
                operationController.Start();
                Ranorex.Report.Info("Service: " + serviceName + " has been started");
            }
            else
            {
                // Any other state, such as Running or StartPending, only gives a warning with that
                // state; nothing is started and nothing is thrown.
                Ranorex.Report.Warn(string.Format("Status of service: {0} is {1}", serviceName, operationController.Status.ToString()));
            }
        }

        /// <summary>
        /// Stops the service and kill.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="timeout">The timeout.</param>
        public void StopServiceAndKillWithTimeout(string serviceName, string timeout)
        {
            Application app = new Application();
            // The result is compared with a retry counter that rises by one per one-second delay,
            // so it works as a number of seconds.
            long timeoutLong = AutomationHelperFunctions.ConvertStringToInt64(timeout);
            if (timeoutLong <= 0)
            {
                // Zero or negative values fall back to 60 seconds.
                timeoutLong = 60;
            }
            using (ServiceController serviceController = new ServiceController(serviceName))
            {
                if (serviceController != null && serviceController.ServiceName != String.Empty)
                {
                    if (serviceController.Status != ServiceControllerStatus.Stopped)
                    {
                        // Stop only sends the request; the loop below waits for the status to
                        // reach Stopped.
                        serviceController.Stop();
                        Ranorex.Report.Info("Service: " + serviceName + " has been triggert to stop");
                        // Counts completed one-second waits; it is also the number of seconds
                        // reported if the process is killed.
                        int retry = 0;
                        do
                        {
                            // ServiceController keeps its status until Refresh is called, so
                            // without this the loop would keep seeing the state from before Stop.
                            serviceController.Refresh();
                            if (serviceController.Status.Equals(ServiceControllerStatus.Stopped))
                            {
                                Ranorex.Report.Info("Service: " + serviceName + " is stopped");
                                break;
                            }
                            else if (retry >= timeoutLong)
                            {
                                // Reached once retry equals the timeout. With the default of 60,
                                // checks 0 to 59 each wait one second, and the 61st check, about
                                // 60 seconds after Stop, kills the process.
                                int[] processIDs = GetProcessIDsByServiceName(serviceName);
                                foreach (int i in processIDs)
                                {
                                    // ID 0 means the service has no running process. A count above
                                    // 1 means a shared host process, and killing it would also end
                                    // the other services it hosts, so that process is skipped.
                                    if (i != 0 && CountServicesInProcess(i) == 1)
                                    {
                                        app.KillProcessByID(i);
                                    }
                                }
                                if (this._ActivateRanorexOutput)
                                {
                                    // After the kill, the method ends without refreshing the
                                    // status again, so the service is not confirmed as stopped.
                                    Ranorex.Report.Failure("Service: " + serviceName + " needs longer than: " + retry + " seconds to stop.Process killed!!!");
                                }
                                break;
                            }
                            else
                            {
                                Ranorex.Report.Info("Service: " + serviceName + " is stopped: " + serviceController.Status.Equals(ServiceControllerStatus.Stopped).ToString());
                                Ranorex.Report.Info("Service: " + serviceName + " needed: " + retry + " seconds to stop");
                                // The wait comes after the two reports, so the reported seconds
                                // are the seconds waited before this check.
                                Ranorex.Delay.Seconds(1);
                                retry++;
                            }
                        } while (true);
                    }
                    else
                    {
                        Ranorex.Report.Info("Service is already stopped");
                    }
                }
                else
                {
                    Ranorex.Report.Warn("Service: " + serviceName + " not found");
                }
            }
        }

        /// <summary>
        /// Stops the service.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        public void StopService(string serviceName)
        {
            ServiceController operationController = new ServiceController(serviceName);
            // StartPending is stopped as well, so a service that is still starting can also be
            // stopped here.
            if (operationController.Status.Equals(ServiceControllerStatus.Running) || operationController.Status.Equals(ServiceControllerStatus.StartPending))
            {
                // Returns without waiting; the service may still be StopPending when the report
                // says it has been stopped.
                operationController.Stop();
                Ranorex.Report.Info("Service: " + serviceName + " has been stopped");
            }
            else
            {
                // Written for every state other than Running and StartPending, including Paused
                // and StopPending.
                Ranorex.Report.Warn("Service: " + serviceName + " was already stopped");
            }
        }

        /// <summary>
        /// Restarts the service.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <exception cref="ArgumentException">Thrown when the service couldn't restart.</exception>
        public void RestartService(string serviceName)
        {
            ServiceController operationController = new ServiceController(serviceName);
            // A service in any other state skips the stop and goes straight to the Stopped check
            // below.
            if (operationController.Status.Equals(ServiceControllerStatus.Running) || operationController.Status.Equals(ServiceControllerStatus.StartPending))
            {
                operationController.Stop();
                Ranorex.Report.Info("Service is about beeing stopped");
                // WaitForStatus without a timeout blocks until the service reaches Stopped,
                // however long that takes.
                operationController.WaitForStatus(ServiceControllerStatus.Stopped);
            }
            // Because of the wait above, a Running service reaches this point as Stopped; Paused
            // or StopPending services fall to the else branch.
            if (operationController.Status.Equals(ServiceControllerStatus.Stopped))
            {
                operationController.Start();
                Ranorex.Report.Info("Service: " + serviceName + " has been restarted");
            }
            else
            {
                Ranorex.Report.Info("Service: " + serviceName + " couldn't restart");
                // The report line comes first, so the failure is logged before the exception
                // leaves the method.
                throw new ArgumentException("Service: " + serviceName + " couldn't restart");
            }
        }

        /// <summary>
        /// Checks the state of the service.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <param name="serviceState">State of the service.</param>
        /// <param name="maximumWaitTime">The maximum wait time.</param>
        public void CheckServiceState(string serviceName, string serviceState, string maximumWaitTime)
        {
            Int32 maximumWaitTimeInt32;
            // Convert.ToInt32 returns 0 for a null string, so null and "0" both get the 60-second
            // default. Text that is not a number throws a FormatException.
            if( Convert.ToInt32(maximumWaitTime)==0)
            {
                maximumWaitTimeInt32 = 60;
            }
            else
            {
                maximumWaitTimeInt32 = Convert.ToInt32(maximumWaitTime);
            }
            ServiceController operationController = new ServiceController(serviceName);
            Int32 retry = 0;
            bool foundResult = false;
            // The state must match "Running" or "Stopped" exactly, including case; any other text
            // returns at once without checking anything.
            switch (serviceState)
            {
                case "Running":
                    while (!foundResult)
                    {
                        operationController.Refresh();
                        Ranorex.Report.Info("Service: " + serviceName + " is running: " + operationController.Status.Equals(ServiceControllerStatus.Running).ToString());
                        Ranorex.Report.Info("Service: " + serviceName + " needed: " + retry.ToString() + " seconds to run");
                        // The delay comes before the status check, so every check costs at least
                        // one second, even for a service that is already in the wanted state.
                        Ranorex.Delay.Seconds(1);
                        retry = retry + 1;
                        if (operationController.Status.Equals(ServiceControllerStatus.Running))
                        {
                            foundResult = true;
                            Ranorex.Report.Info("Service: " + serviceName + " is running");
                            break;
                        }
                        else if (retry >= maximumWaitTimeInt32)
                        {
                            foundResult = true;
                            // With a maximum of 5, a service that never reaches Running throws
                            // after the fifth one-second wait, and the message reports 5 seconds.
                            throw new ArgumentException("Service: " + serviceName + " needs longer than: " + retry + " seconds to run");
                        }
                    }
                    break;

                case "Stopped":
                    while (!foundResult)
                    {
                        operationController.Refresh();
                        Ranorex.Report.Info("Service: " + serviceName + " is stopped: " + operationController.Status.Equals(ServiceControllerStatus.Stopped).ToString());
                        Ranorex.Report.Info("Service: " + serviceName + " needed: " + retry.ToString() + " seconds to stop");
                        Ranorex.Delay.Seconds(1);
                        retry = retry + 1;
                        // Same order as the Running case: refresh, report, wait one second, count,
                        // then compare.
                        if (operationController.Status.Equals(ServiceControllerStatus.Stopped))
                        {
                            foundResult = true;
                            Ranorex.Report.Info("Service: " + serviceName + " is stopped");
                            break;
                        }
                        else if (retry >= maximumWaitTimeInt32)
                        {
                            foundResult = true;
                            // Setting foundResult beforehand has no effect, because the throw
                            // leaves the loop.
                            throw new ArgumentException("Service: " + serviceName + " needs longer than: " + retry + " seconds to stop");
                        }
                    }
                    break;

                default:
                    //nothing to do
                    break;
            }
        }

        /// <summary>
        /// Gets the services by display name.
        /// </summary>
        /// <param name="serviceName">Part of the display name of the service.</param>
        /// <returns></returns>
        public List<ServiceController> GetServicesByDisplayName(string serviceName)
        {
            List<ServiceController> returnvalue = new List<ServiceController>();
            // Takes a snapshot of the services installed on the local machine; the caller receives
            // the controllers from this snapshot.
            ServiceController[] services = ServiceController.GetServices();
            foreach (ServiceController service in services)
            {
                // The match is a substring test on the lowered text, so "audio" matches "Windows
                // Audio". An empty serviceName matches every service.
                if (service.DisplayName.ToLower().Contains(serviceName.ToLower()))
                {
                    returnvalue.Add(service);
                }
            }
            return returnvalue;
        }

        /// <summary>
        /// Gets the process IDs by service name.
        /// </summary>
        /// <param name="serviceName">Name of the service.</param>
        /// <returns></returns>
        private int[] GetProcessIDsByServiceName(string serviceName)
        {
            List<int> returnList = new List<int>();
            Application app = new Application();
            // Backslashes and single quotes are escaped so the name stays one WQL string literal
            // inside the quotes of the query. A null name becomes empty and matches no service.
            string escapedServiceName = (serviceName ?? string.Empty).Replace("\\", "\\\\").Replace("'", "\\'");
            string query = string.Format("SELECT ProcessId FROM Win32_Service WHERE Name='{0}'", escapedServiceName);
            ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

            using (ManagementObjectCollection results = searcher.Get())
            {
                foreach (ManagementObject mo in results)
                {
                    // WMI returns ProcessId as a uint32, so it is unboxed as uint before the
                    // conversion to int. A stopped service gives 0.
                    int processId = Convert.ToInt32((uint)mo["ProcessId"]);
                    returnList.Add(processId);
                }
            }
            return returnList.ToArray();
        }

        /// <summary>
        /// Counts the services that WMI reports for a process ID. A result of 1 means the process
        /// hosts only one service, which the kill step requires.
        /// </summary>
        private int CountServicesInProcess(int processId)
        {
            string query = string.Format("SELECT Name FROM Win32_Service WHERE ProcessId={0}", processId);
            using (ManagementObjectSearcher searcher = new ManagementObjectSearcher(query))
            using (ManagementObjectCollection results = searcher.Get())
            {
                // Count runs through the query results to produce the number.
                return results.Count;
            }
        }
    }
}
