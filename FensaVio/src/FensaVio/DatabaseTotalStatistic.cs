/*
 * Holds one snapshot of recording-database statistics as settable properties, plus a legend of
 * display names and descriptions for them. The Legend property is written to XML as an array
 * element named LegendDatabaseStatistic, with each entry as a ValueDescription element. GetLegend
 * builds a fixed set of twelve entries that follow the order of the first twelve properties. It
 * does not fill the Legend property itself, so a caller that wants the legend serialized assigns
 * its result to Legend.
 */
using System.Collections.Generic;
using System.Linq;

namespace FensaVio
{
    public class DatabaseTotalStatistic
    {
        /// <summary>
        /// Kept as a string rather than a date type; the legend lists it as "Execution Time".
        /// </summary>
        public string LastCheckTime { get; set; }

        public double VideoSamplesPerSecond { get; set; }

        public int RecordedCameras { get; set; }

        public double VideoMBPerSecond { get; set; }

        public double AudioSamplesPerSecond { get; set; }

        public double AudioMBPerSecond { get; set; }

        public double TotalCapacityMB { get; set; }

        public double FreeCapacityMB { get; set; }

        public double AllocatedCapacityMB { get; set; }

        public string OldestItem { get; set; }

        /// <summary>
        /// The legend ties this depth to the oldest item in the database, the value held in
        /// OldestItem.
        /// </summary>
        public double RecordingDepthHours { get; set; }

        public double EstimatedRequiredCapacityMB { get; set; }

        /// <summary>
        /// The last property, and the only one with no entry in the legend GetLegend builds.
        /// </summary>
        public double GeneralProcessingTimeStamp { get; set; }

        /// <summary>
        /// These attributes only rename the XML wrapper and item elements; a null Legend is left
        /// out of the XML output.
        /// </summary>
        [System.Xml.Serialization.XmlArray("LegendDatabaseStatistic")] 
        [System.Xml.Serialization.XmlArrayItem(ElementName = "ValueDescription")]
        public Legend[] Legend { get; set; }

        /// <summary>
        /// Each call builds a new array of twelve entries, so changes a caller makes to one result
        /// do not reach later calls.
        /// </summary>
        public Legend[] GetLegend()
        {
            return new List<Legend>() {
                new Legend(){
                    Name= "Execution Time",
                    Description = "Time of the last value that was collected"
                },
                new Legend(){
                    Name= "Total frames/s",
                    Description = "Total amount of video samples recorded per second"
                },
                new Legend(){
                    Name= "Recorded total Channels",
                    Description = "Counter of the recorded video sources (Cameras...)"
                },
                new Legend(){
                    Name= "Video bandwidth in MB/s",
                    Description = "Total amount of recording video bandwidth in MB per second"
                },
                new Legend(){
                    Name= "Audio samples/s",
                    Description = "Recorded audio samples per second"
                },
                new Legend(){
                    Name= "Audio bandwidth MB/s",
                    Description = "Total amount of recording audio bandwidth in MB per second"
                },
                new Legend(){
                    Name= "Total capacity MB",
                    Description = "Total capacity of the database"
                },
                new Legend(){
                    Name= "Free capacity MB",
                    Description = "Free capacity of the database"
                },
                new Legend(){
                    Name= "Allocated capacity MB",
                    Description = "Used capacity of the database"
                },
                new Legend(){
                    Name= "Oldest item in database",
                    Description = "Oldest item in database"
                },
                new Legend(){
                    Name= "Recording depth hours",
                    Description = "Recording depth in hours depending on oldest item"
                },
                new Legend(){
                    Name= "Estimated required capacity MB",
                    Description = "Estimated required capacity in MB to reach the recording depth configured in the setup"
                }
            }.ToArray();
        }
    }
}
