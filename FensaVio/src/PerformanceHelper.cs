/*
 * Samples whole-machine CPU and network load with Windows performance counters and averages them
 * over a collection window that another thread ends. GetDevicePerformance starts a repeating
 * 5-second timer, and each tick wakes its loop to take one network sample and one CPU sample.
 * StopCollectingValues signals a second event that ends the loop, after which the sums are divided
 * by the sample count. The DevicePerformance and ProcessPerformance classes carry the results and
 * serialize with XmlSerializer. Read errors are either reported through the Ranorex Report or
 * swallowed, so missing data shows up as zeros.
 */
using Ranorex;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Linq;
using System.Net;
using System.Threading;
using System.Xml.Serialization;
using PerformanceCounter = System.Diagnostics.PerformanceCounter;

using System.Timers;

namespace FensaVio
{
    /// <summary>
    /// Not built for concurrent callers: the timer, both events and the event array are shared by
    /// every call, so only one GetDevicePerformance window should run per instance at a time.
    /// </summary>
    public class PerformanceHelper
    {
        /// <summary>
        /// Created lazily by SetCollectValuesTimer and reused on later calls, so
        /// StopCollectingValues needs GetDevicePerformance to have run at least once.
        /// </summary>
        System.Timers.Timer _collectValuesTimer;
        /// <summary>
        /// Only the first catch in GetNetworkTraffic checks this flag; every other failure is
        /// reported to Ranorex regardless of its value.
        /// </summary>
        public bool ActivateRanorexOutput
        {
            get { return _ActivateRanorexOutput; }
            set { _ActivateRanorexOutput = value; }
        }

        bool _ActivateRanorexOutput = true;
       

        /// <summary>
        /// Set by the timer's Elapsed handler; each set allows exactly one sample in
        /// GetDevicePerformance.
        /// </summary>
        AutoResetEvent _waitForCollectTimer = new AutoResetEvent(false);

        /// <summary>
        /// Set by StopCollectingValues to end the collection loop.
        /// </summary>
        AutoResetEvent _stopCollectingEvent = new AutoResetEvent(false);

        AutoResetEvent[] _AutoResetEventQueue;

        public PerformanceHelper()
        {
            // The order matters: WaitAny returns the array index, and GetDevicePerformance treats
            // index 1 as stop. If both events are set, WaitAny reports the lower index, so a
            // pending tick is sampled before the stop is seen.
            _AutoResetEventQueue = new[] { _waitForCollectTimer, _stopCollectingEvent };
        }

        private void OnCollectValuesTimer(Object source, ElapsedEventArgs e)
        {
            // Runs on a thread-pool thread; ticks that arrive while a sample is still running fold
            // into a single set of the AutoResetEvent and are not queued.
            _waitForCollectTimer.Set();
        }

        /// <summary>
        /// Test for POC profiler integration 
        /// </summary>
        /// <returns></returns>
        public DevicePerformance GetDevicePerformance()
        {
            // Blocks the calling thread until another thread calls StopCollectingValues, and
            // returns averages of every sample taken until then.
            DevicePerformance devicePerformance = new DevicePerformance();

            double cpuAvg = 0;

            double networkAvg = 0;

            int readCounter = 0;

            bool wait = true;

            // Each sample sleeps about two seconds (one in each counter read), so with a 5000 ms
            // interval the samples fall roughly five seconds apart.
            SetCollectValuesTimer(5000);

            devicePerformance.DeviceName = Dns.GetHostName();

            devicePerformance.LastCheckTime = DateTimeOffset.Now.ToString();

            while (wait)
            {
                var result = WaitHandle.WaitAny(_AutoResetEventQueue);

                // Index 1 is _stopCollectingEvent; the current sample is not cut short, because
                // the stop is only checked between samples.
                if (result == 1)
                {
                    break;
                }

                // Running sums; for three CPU samples of 10, 20 and 33, cpuAvg reaches 63 and the
                // average becomes 63 / 3 = 21.
                networkAvg += GetNetworkTraffic();

                cpuAvg += GetCpuUsage();

                readCounter++;
            }

            _collectValuesTimer.Stop();

            // Clears the stop signal so a later call starts its window without an immediate stop.
            _stopCollectingEvent.Reset();

            // If stop arrives before the first tick, readCounter stays 0 and the usage fields keep
            // their default 0 instead of dividing by zero.
            if (readCounter > 0)
            {
                devicePerformance.NetworkUsageMBit = Math.Round(networkAvg / readCounter, 2);

                devicePerformance.CpuUsageTotal = Math.Round(cpuAvg / readCounter, 2);

                // Records how many samples went into each average so a reader can judge how
                // reliable the values are.
                devicePerformance.AveragedValues = readCounter;
            }

            return devicePerformance;
        }

        /// <summary>
        /// Sets the stop event before stopping the timer, so a GetDevicePerformance loop already
        /// waiting wakes up and exits.
        /// </summary>
        public void StopCollectingValues()
        {
            _stopCollectingEvent.Set();
            _collectValuesTimer.Stop();
        }

        /// <summary>
        /// Fills or updates devicePerformance.ProcessPerformanceList with memory, handle, thread,
        /// responsiveness and CPU figures for running processes whose names match ProcessFilter.
        /// Entries from earlier calls on the same object stay in the dictionary and are overwritten
        /// when the same process is found again.
        /// </summary>
        private DevicePerformance GetProcessPerformanceValues(DevicePerformance devicePerformance)
        {
            List<string> inactiveProcesses = new List<string>();

            Array allProcesses = Process.GetProcesses();

            List<Process> selectedProcesses = new List<Process>();

            Dictionary<string, PerformanceCounter> performanceCounter = new Dictionary<string, PerformanceCounter>();

            if (devicePerformance.ProcessPerformanceList == null)
            {
                devicePerformance.ProcessPerformanceList = new Dictionary<string, ProcessPerformance>();
            }

            // Sorted by name only, so the dictionary and the counters are filled in alphabetical
            // process order.
            IEnumerable<Process> allProcessSorted = from process in Process.GetProcesses() orderby process.ProcessName select process;

            List<string> relevantProcesses = ProcessFilter();


            if (performanceCounter != null)
            {
                foreach (PerformanceCounter pc in performanceCounter.Values)
                {
                    pc.Dispose();
                }

                performanceCounter.Clear();
            }

            devicePerformance.DeviceName = Dns.GetHostName();

            devicePerformance.LastCheckTime = DateTimeOffset.Now.ToString();

            try
            {
                foreach (Process process in allProcessSorted)
                {
                    foreach (string processName in relevantProcesses)
                    {
                        // The match is case-insensitive and substring-based, so "GSC" and "Gsc"
                        // both match the same process, and the Contains checks below keep that
                        // duplicate from adding a second entry or counter.
                        if (process.ProcessName.ToLower().Contains(processName.ToLower()))
                        {
                            string processuniqueidentifier = "";

                            try
                            {
                                // The key joins the name and the PID, for example "GCore" and 1234
                                // give "GCore1234", so two processes with the same name get
                                // separate entries.
                                processuniqueidentifier = process.ProcessName + process.Id;

                                if (!devicePerformance.ProcessPerformanceList.Keys.Contains(processuniqueidentifier))
                                {
                                    devicePerformance.ProcessPerformanceList.Add(processuniqueidentifier, new ProcessPerformance());
                                }

                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].LastCheckTime = DateTimeOffset.Now;

                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].ProcessName = process.ProcessName;

                                // Byte counts divided by 1024, so PrivateMemory and WorkingSet are
                                // in KB.
                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].PrivateMemory = (process.PrivateMemorySize64 / 1024);

                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].WorkingSet = (process.WorkingSet64 / 1024);

                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].ProcessHandles = process.HandleCount;

                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].ProcessThreads = process.Threads.Count;

                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].ProcessId = process.Id;

                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].ProcessResponding = process.Responding;

                                devicePerformance.ProcessPerformanceList[processuniqueidentifier].ProcessActive = true;
                                
                                if (!performanceCounter.Keys.Contains(processuniqueidentifier))
                                {
                                    // A failure on one process, such as access being denied or the
                                    // process exiting, jumps to the empty catch. That process is
                                    // skipped, but any fields already written for it remain.
                                    performanceCounter.Add(processuniqueidentifier, new PerformanceCounter("Process", "% Processor Time", process.ProcessName));

                                    // The first NextValue of a rate counter only sets a baseline;
                                    // the real reading comes from the second call after the Sleep
                                    // below.
                                    performanceCounter[processuniqueidentifier].NextValue();
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }

                // The 300 ms gap is the measuring interval shared by every process counter primed
                // above.
                Thread.Sleep(300);

                foreach (ProcessPerformance processPerformance in devicePerformance.ProcessPerformanceList.Values)
                {
                    if (processPerformance.ProcessActive == false)
                    {
                        inactiveProcesses.Add(processPerformance.ProcessName + processPerformance.ProcessId);
                    }
                }

                foreach (string processPerformanceCounter in performanceCounter.Keys)
                {
                    // Process CPU time is summed over all cores, so dividing by the core count
                    // brings it to a machine-wide percentage; 150 on 4 cores gives 37.5.
                    devicePerformance.ProcessPerformanceList[processPerformanceCounter].ActualCpuUsage = Math.Round((performanceCounter[processPerformanceCounter].NextValue() / Environment.ProcessorCount), 2);
                }
            }
            catch (Exception)
            {
            }

            return devicePerformance;
        }

        /// <summary>
        /// List of relevant Process names for checking the status
        /// </summary>
        /// <returns></returns>
        private List<string> ProcessFilter()
        {
            string pzName;

            // Ten fixed name fragments are matched by substring, and any lines in the file below
            // are appended to them.
            List<string> processList = new List<string>();
            processList.Add("GCore");
            processList.Add("GSIM");
            processList.Add("GVCHealthAgent");
            processList.Add("GSC");
            processList.Add("Gsc");
            processList.Add("GeVi");
            processList.Add("GView");
            processList.Add("GSet");
            processList.Add("LPR");
            processList.Add("sqlservr");

            try
            {
                // Each line of the file is added as-is, without trimming or de-duplication.
                if (System.IO.File.Exists(@"C:\Log\ProcessList.txt") == true)
                {
                    System.IO.StreamReader file = new System.IO.StreamReader(@"C:\Log\ProcessList.txt");

                    while ((pzName = file.ReadLine()) != null)
                    {
                        processList.Add(pzName);
                    }

                    file.Close();
                }
            }
            catch (Exception)
            {
            }

            // If reading the file fails partway, the list holds the fixed names plus any lines
            // read before the error.
            return processList;
        }

        /// <summary>
        /// Checks the used network bandwith of SUT in MBit/s
        /// </summary>
        /// <returns></returns>
        private double GetNetworkTraffic()
        {
            // Sums "Bytes Total/sec" across every network interface instance, measured over a
            // one-second window.
            PerformanceCounterCategory category = new PerformanceCounterCategory("Network Interface");

            List<PerformanceCounter> performanceCounters = new List<PerformanceCounter>();

            string[] instanceNames = category.GetInstanceNames();

            int instances = instanceNames.Count();

            // Only the first instances slots are written; the extra slot is not used.
            float[] adapterCounter = new float[instances + 1];

            double totalUsedBandwidth = 0;

            try
            {
                if (instances > 0)
                {
                    for (int i = 0; i < instances; i++)
                    {
                        // Refreshes the names one by one from a new enumeration of the instances.
                        if (category.GetInstanceNames()[i] != null)
                        {
                            instanceNames[i] = category.GetInstanceNames()[i];
                        }
                    }

                    for (int instance = 0; instance < instances; instance++)
                    {
                        performanceCounters.Add(new PerformanceCounter("Network Interface", "Bytes Total/sec", instanceNames[instance]));
                        // Primes each counter; the reading after the one-second Sleep gives the
                        // rate.
                        performanceCounters[instance].NextValue();
                    }
                }
            }
            catch (Exception ex)
            {
                if (_ActivateRanorexOutput == true)
                {
                    Report.Error("Failure getting Network usage " + ex.Message);
                }
            }


            // All adapters share this measuring window, so the call takes at least one second.
            Thread.Sleep(1000);


            try
            {
                // If creating the counters failed partway, the list is shorter than instances.
                // Indexing past its end throws into the catch below, leaving the sum of the
                // adapters read so far.
                for (int instanceBandwith = 0; instanceBandwith < instances; instanceBandwith++)
                {
                    if (performanceCounters.Count > 0)
                    {
                        adapterCounter[instanceBandwith] = performanceCounters[instanceBandwith].NextValue();

                        totalUsedBandwidth += adapterCounter[instanceBandwith];

                        performanceCounters[instanceBandwith].Dispose();
                    }
                }
            }
            catch (Exception ex)
            {
                Report.Error("Failure getting Network usage " + ex.Message);
            }

            //In MBit/s
            totalUsedBandwidth = Math.Round((totalUsedBandwidth / 1024 / 1024) * 8, 2);

            // The result is bytes per second divided by 1024 twice and multiplied by 8; for
            // example 1,310,720 bytes/s is 1.25 MiB/s, which gives 10.
            return totalUsedBandwidth;
        }

        /// <summary>
        /// Checks the total percentage CPU usage of the SUT
        /// </summary>
        /// <returns></returns>
        private double GetCpuUsage()
        {
            double cpuCounter = 0;

            try
            {
                // A new counter is created per call, so every sample needs its own baseline read
                // plus a one-second wait.
                PerformanceCounter performanceCounter = new PerformanceCounter("Processor", "% Processor Time", "_Total");

                performanceCounter.NextValue();

                Thread.Sleep(1000);

                // The second reading is the average total CPU percentage across all cores over the
                // one-second Sleep.
                cpuCounter = Math.Round(performanceCounter.NextValue(), 2);
            }
            catch (Exception ex)
            {
                // On failure the method returns 0, which is then averaged into
                // GetDevicePerformance like a real reading.
                Report.Error("Failure getting CPU usage " + ex.Message);
            }

            return cpuCounter;
        }

        private void SetCollectValuesTimer(int duration)
        {
            // The Elapsed handler is attached only when the timer is first created, so reusing the
            // timer never signals twice per tick.
            if (_collectValuesTimer == null)
            {
                this._collectValuesTimer = new System.Timers.Timer(duration);

                // Hook up the Elapsed event for the timer. 
                _collectValuesTimer.Elapsed += OnCollectValuesTimer;

                _collectValuesTimer.AutoReset = true;
            }
            else
            {
                _collectValuesTimer.Interval = duration;
            }

            // Stop followed by Start restarts the countdown, so the first tick comes a full
            // interval after this call even if the timer was running.
            _collectValuesTimer.Stop();
            _collectValuesTimer.Start();
        }
    }

    /// <summary>
    /// Result of one collection window; XmlSerializer writes its public properties except the
    /// dictionary.
    /// </summary>
    public class DevicePerformance
    {
        public DevicePerformance()
        {
            
        }

        /// <summary>
        /// Stored as text from DateTimeOffset.Now.ToString(), so the format follows the current
        /// culture.
        /// </summary>
        public string LastCheckTime { get; set; }

        public string DeviceName { get; set; }

        public double CpuUsageTotal { get; set; }

        public double NetworkUsageMBit { get; set; }

        public int AveragedValues { get; set; }

        /// <summary>
        /// Left out of XML output because XmlSerializer cannot serialize a Dictionary.
        /// </summary>
        [XmlIgnore]
        public Dictionary<string, ProcessPerformance> ProcessPerformanceList { get; set; }

        /// <summary>
        /// Serialized as a "LegendDeviceStatistic" element holding one "ValueDescription" element
        /// per item.
        /// </summary>
        [XmlArrayItem(ElementName = "ValueDescription")]
        [XmlArray("LegendDeviceStatistic")]
        public Legend[] Legend { get; set; }

        /// <summary>
        /// Builds four fixed name and description pairs but does not store them, so a caller must
        /// assign the result to Legend to have it serialized.
        /// </summary>
        public Legend[] GetLegend()
        {
            List<Legend> legends = new List<Legend>()
            {
                new Legend() { Name = "Execution Time", Description = "Description of the test"},
                new Legend() { Name = "Client name", Description = "Name of the SUT"},
                new Legend() { Name = "Total CPU usage", Description = "Total CPU usage of the SUT"},
                new Legend() { Name = "Total device bandwidth MBit/s", Description = "Total bandwidth of the SUT"}
            };

            return legends.ToArray();
        }
    }

    /// <summary>
    /// Per-process snapshot filled by GetProcessPerformanceValues and keyed there by process name
    /// plus PID.
    /// </summary>
    public class ProcessPerformance
    {
        public ProcessPerformance()
        {

        }

        public DateTimeOffset LastCheckTime { get; set; }

        public string ProcessName { get; set; }

        /// <summary>
        /// Holds KB, since GetProcessPerformanceValues divides the byte counts by 1024 before
        /// storing them here and in WorkingSet.
        /// </summary>
        public double PrivateMemory { get; set; }

        public double WorkingSet { get; set; }

        public double ActualCpuUsage { get; set; }

        public double AverageCpuUsage { get; set; }

        public int ProcessHandles { get; set; }

        public int ProcessThreads { get; set; }

        public int ProcessId { get; set; }

        public double ProcessRuntime { get; set; }

        public bool ProcessResponding { get; set; }

        public bool ProcessActive { get; set; }
    }
}
