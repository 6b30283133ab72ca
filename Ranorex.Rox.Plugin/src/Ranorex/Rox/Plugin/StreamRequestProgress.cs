/*
 * Throttles integer progress to roughly twenty reports, tags each one with the request's sequence
 * id, and writes it as a JSON line to the output from a thread-pool task.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Ranorex.Rox.Shared.Protocol;

namespace Ranorex.Rox.Plugin
{
    public class StreamRequestProgress : IProgress<int>
    {
        readonly TextWriter output;
        readonly int maxValue;
        readonly FileRequestWithProgress request;
        readonly int interval;
        int nextReport;
        readonly ConcurrentQueue<RequestProgressWithSequenceId> outputsToWrite = new ConcurrentQueue<RequestProgressWithSequenceId>();
        readonly object padlock = new object();
        int lastEnqueuedValue = int.MinValue;

        public StreamRequestProgress(TextWriter output, FileRequestWithProgress request, int maxValue)
        {
            this.output = output;
            this.request = request;
            this.maxValue = maxValue;
            // The interval is a twentieth of maxValue, raised to at least 1: with maxValue 100
            // reports fall at 5, 10, 15 and so on, while maxValue 10 gives 0, raised to 1.
            this.nextReport = this.interval = Math.Max(maxValue / 20, 1);
        }

        public void Report(int value)
        {
            if (request.SequenceId <= 0)
            {
                return;
            }

            bool triggerOutputReport = false;
            lock (padlock)
            {
                // The lock plus the strictly-increasing check keep queued values ascending across
                // threads. nextReport moves forward one interval per report, so with interval 5 a
                // jump to 12 sets it to 10, and a later 13 reports as well.
                if (value >= nextReport && value > lastEnqueuedValue)
                {
                    triggerOutputReport = true;
                    nextReport += interval;
                    
                    outputsToWrite.Enqueue(new RequestProgressWithSequenceId(request.SequenceId, maxValue, value));
                    lastEnqueuedValue = value;
                }
            }

            if (triggerOutputReport)
            {
                TriggerProcessOutputItems();
            }
        }

        private void TriggerProcessOutputItems()
        {
            // Each task drains the shared queue, so one task may write items queued by later
            // reports while another finds the queue empty.
            Task.Run(() =>
            {
                while (outputsToWrite.TryDequeue(out var item))
                {
                    var json = JsonConvert.SerializeObject(item);
                    output.WriteLine(json);
                }
            });
        }
    }
}
