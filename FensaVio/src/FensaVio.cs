/*
 * Plain property classes model a performance export: CombinedExport gathers legends, the test
 * specification, device information and arrays of per-camera viewer, database and GTect results.
 * Each result pairs a CameraDefinition with device performance and its own statistic type.
 * CameraDefinition fills its five text fields from a positional string array and supplies matching
 * legend entries. PerformanceTest hands out one shared PerformanceInteractions instance.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;

namespace FensaVio
{
    /// <summary>
    /// Root object of an export; members stay null until a caller assigns them.
    /// </summary>
    public class CombinedExport
    {
        public CompleteLegend Legend { get; set; }

        public TestSpecification TestSpecification { get; set; }

        public DeviceInformation DeviceInformation { get; set; }

        public ViewerPerformanceExport[] ViewerPerformanceExportList { get; set; }

        public DatabasePerformanceExport[] DatabasePerformanceExportList { get; set; }

        public GTectPerformanceExport[] GtectPerformanceExportList { get; set; }
    }

    /// <summary>
    /// Holds a separate Legend array for each section of the export, from camera definition through
    /// GTect channel performance.
    /// </summary>
    public class CompleteLegend
    {
        public Legend[] CameraDefinitionLegend { get; set; }

        public Legend[] DevicePerformanceStatisticLegend { get; set; }

        public Legend[] TestSpecificationLegend { get; set; }

        public Legend[] DeviceLegend { get; set; }

        public Legend[] OsLegend { get; set; }

        public Legend[] HardwareLegend { get; set; }

        public Legend[] ViewerPerformanceLegend { get; set; }

        public Legend[] ViewerChannelPerformanceLegend { get; set; }

        public Legend[] DatabasePerformanceLegend { get; set; }

        public Legend[] GTectPerformanceLegend { get; set; }
        
        public Legend[] GTectChannelPerformanceLegend { get; set; }
    }

    public class ViewerPerformanceExport
    {
        public CameraDefinition CameraDefinition { get; set; }

        public DevicePerformance DevicePerformance { get; set; }

        public Statistic GlobalStatistic { get; set; }
    }

    public class DatabasePerformanceExport
    {
        public CameraDefinition CameraDefinition { get; set; }

        public DevicePerformance DevicePerformance { get; set; }

        public DatabaseTotalStatistic DatabaseTotalStatistic { get; set; }
    }

    public class GTectPerformanceExport
    {
        public CameraDefinition CameraDefinition { get; set; }

        public DevicePerformance DevicePerformance { get; set; }

        public GTectCompleteStatistic GTectCompleteStatistic { get; set; }
    }


    public class CameraDefinition
    {
        public string CamType { get; set; }

        public string Scenario { get; set; }

        public string Resolution { get; set; }

        public string Codec { get; set; }

        public string FrameRate { get; set; }

        /// <summary>
        /// Reads by position: 0 camera type, 1 scenario, 2 resolution, 3 codec, 4 frame rate.
        /// Assignments run in order and any exception is swallowed, so a three-element array sets
        /// CamType, Scenario and Resolution and leaves Codec and FrameRate as they were, while a
        /// null array changes nothing.
        /// </summary>
        public void SetCameraDefinition(string[] definition)
        {
            try
            {
                this.CamType = definition[0];
                this.Scenario = definition[1];
                this.Resolution = definition[2];
                this.Codec = definition[3];
                this.FrameRate = definition[4];
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// XmlSerializer writes this array as a LegendCameraDefinition element holding one
        /// CameraDescription element per entry.
        /// </summary>
        [XmlArrayItem(ElementName = "CameraDescription")]
        [XmlArray(ElementName = "LegendCameraDefinition")]
        public Legend[] Legend { get; set; }

        /// <summary>
        /// Builds a new five-entry array on each call, in the same order as the positions
        /// SetCameraDefinition reads, so the last entry describes FrameRate.
        /// </summary>
        public Legend[] GetLegend()
        {
            return new List<Legend>()
            {
                new Legend()
                {
                    Name = "Camera Type",
                    Description = "Defines the used camera type"
                },
                new Legend()
                {
                    Name = "Scenario",
                    Description = "Scenario of the environment"
                },
                new Legend()
                {
                    Name = "Resolution",
                    Description = "Resolution of the camera"
                },
                new Legend()
                {
                    Name = "Codec",
                    Description = "Codec of the camera"
                },
                new Legend()
                {
                    Name = "Desired FPS per Channel",
                    Description = "Framerate of the camera"
                }
            }.ToArray();
        }
    }


    public class PerformanceTest
    {
        private static PerformanceInteractions performanceInteractions;

        /// <summary>
        /// Creates the instance on the first read and returns that same object on every later read,
        /// so all callers share its state.
        /// </summary>
        public static PerformanceInteractions PerformanceInteractions
        {
            get
            {
                if (performanceInteractions == null)
                {
                    performanceInteractions = new PerformanceInteractions();
                }

                return performanceInteractions;
            }
        }
    }
}
