/*
 * Data classes that hold performance statistics for a client and its media channels, shaped for
 * System.Xml.Serialization. GTectCompleteStatistic and Statistic each group client-wide figures
 * with a per-channel list. Every record type that has a Legend array also has GetLegend, which
 * builds a fixed set of name and description pairs explaining its fields, ready to assign to
 * Legend before serializing. PerformanceStatisticChannel takes raw channel values as one integer
 * array and spreads them by position into a ChannelStatisticValues object.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Serialization;

namespace FensaVio
{
    /// <summary>
    /// Top-level grouping: the global figures of one client plus its per-channel figures.
    /// </summary>
    public class GTectCompleteStatistic
    {
        public String ClientName { get; set; }
        public GTectGloblalStatistic GTectPerformance { get; set; }
        public GTectPerformanceAllChannels GTectChannelPerformance { get; set; }
    }

    public class GTectGloblalStatistic
    {
        public GTectPerformance GTectPerformance { get; set; }
    }

    public class GTectPerformance
    {
        public String LastCheckTime { get; set; }
        public String ClientName { get; set; }
        public String SensorTypes { get; set; }
        public Int32 ImageCountSummary { get; set; }
        public Int32 CompressedDataHandled { get; set; }
        public Int32 AnalysedCameras { get; set; }
        public Int32 AveragedValues { get; set; }

        /// <summary>
        /// XmlArray names the wrapping element and XmlArrayItem names each entry, so the legend is
        /// written as a LegendGTectStatistic element holding ValueDescription elements. The other
        /// record types use the same pattern with their own wrapper names.
        /// </summary>
        [XmlArrayItem(ElementName = "ValueDescription")]
        [XmlArray("LegendGTectStatistic")]
        public Legend[] Legend { get; set; }
        /// <summary>
        /// Returns a new array on each call with seven entries, one for each value field above, in
        /// declaration order. Nothing here assigns the result to Legend.
        /// </summary>
        public Legend[] GetLegend()
        {
            return new List<Legend>
            {
                new Legend() {Name = "Execution Time", Description = "Time of the last collected value for summarizing" },
                new Legend() {Name = "Client name", Description = "Name of the SUT" },
                new Legend() {Name = "Sensor type", Description = "Type of tested sensors" },
                new Legend() {Name = "Total frames/s", Description = "Total amount of analysed frames" },
                new Legend() {Name = "Compressed data handled", Description = "Count of data handled" },
                new Legend() {Name = "Analysed total Channels", Description = "Count of sources analysed per second" },
                new Legend() {Name = "Averaged values", Description = "Count of values used to calculate average" }
            }.ToArray();
        }
    }

    /// <summary>
    /// Per-channel performance of one client, with its own legend element name.
    /// </summary>
    public class GTectPerformanceAllChannels
    {
        public String ClientName { get; set; }
        /// <summary>
        /// One entry per channel, each carrying its MediaChannel identity and timing figures.
        /// </summary>
        public List<GTectChannelPerformance> GTectChannelPerformance { get; set; }

        [XmlArrayItem(ElementName = "ValueDescription")]
        [XmlArray("LegendGTectChannelStatistic")]
        public Legend[] Legend { get; set; }
        /// <summary>
        /// Eight entries. The first three describe the time, ID and global number held in each
        /// channel's MediaChannel, and the remaining five follow the GTectChannelPerformance
        /// figures in declaration order.
        /// </summary>
        public Legend[] GetLegend()
        {
            return new List<Legend>
            {
                new Legend() {Name = "Execution Time", Description = "Time of the last collected value for summarizing" },
                new Legend() {Name = "MediaChannelID", Description = "ID of the MediaChannel" },
                new Legend() {Name = "Global channel number", Description = "Global channel number" },
                new Legend() {Name = "Decompressed frames/s", Description = "Total amount of decompressed frames" },
                new Legend() {Name = "Medium time decompress/frame", Description = "Summarized time to decompress" },
                new Legend() {Name = "Medium time analysing/frame", Description = "Summarized time to analyse" },
                new Legend() {Name = "Summarized time", Description = "Summarized time to decompress and analyse" },
                new Legend() {Name = "Averaged values", Description = "Count of values used to calculate average" }
            }.ToArray();
        }
    }

    /// <summary>
    /// Timing figures of one channel, with its identity held in MediaChannel.
    /// </summary>
    public class GTectChannelPerformance
    {
        public MediaChannel MediaChannel { get; set; }
        public Int32 ImagesPerSecond { get; set; }
        public Int32 MediumTimeDecompress { get; set; }
        public Int32 MediumTimeAnalyzing { get; set; }
        public Int32 Summary { get; set; }
        public Int32 AveragedValues { get; set; }
    }

    public class MediaChannel
    {
        public String LastCheckTime { get; set; }
        public Int32 ID { get; set; }
        public Int32 GlobalNumber { get; set; }
        /// <summary>
        /// GUID is left out of the XML output and is carried only in memory.
        /// </summary>
        [XmlIgnore]
        public String GUID { get; set; }
    }

    /// <summary>
    /// Pairs the viewer-wide figures with the per-channel list for one statistic run.
    /// </summary>
    public class Statistic
    {
        public ViewerStatistic ViewerStatistic { get; set; }
        public MediaChannelStatistic MediaChannelStatistic { get; set; }
    }

    public class ViewerStatistic
    {
        public String LastCheckTime { get; set; }
        public String ClientName { get; set; }
        public Int32 ViewedCameras { get; set; }
        public Int32 Fps { get; set; }
        public Int32 AveragedValues { get; set; }

        [XmlArrayItem(ElementName = "ValueDescription")]
        [XmlArray("LegendViewerStatistic")]
        public Legend[] Legend { get; set; }
        /// <summary>
        /// Five entries, matching the five value fields above in the same order.
        /// </summary>
        public Legend[] GetLegend()
        {
            return new List<Legend>
            {
                new Legend() {Name = "Execution Time", Description = "Time when the last result was taken" },
                new Legend() {Name = "Client name", Description = "Name of the SUT" },
                new Legend() {Name = "Total amount Viewers", Description = "Total amount of connected sources" },
                new Legend() {Name = "Total frames/s", Description = "Total amount of handeled frames" },
                new Legend() {Name = "Averaged values", Description = "Count of values used to calculate average" }
            }.ToArray();
        }
    }

    /// <summary>
    /// Client name plus one PerformanceStatisticChannel per media channel, with its own legend.
    /// </summary>
    public class MediaChannelStatistic
    {
        public String ClientName { get; set; }
        public List<PerformanceStatisticChannel> MediaChannelStatistics { get; set; }

        [XmlArrayItem(ElementName = "ValueDescription")]
        [XmlArray("LegendChannelStatistic")]
        public Legend[] Legend { get; set; }
        /// <summary>
        /// Sixteen entries. The first four describe each channel's LastCheckTime, MediaChannel,
        /// ViewerCounter and AveragedValues, and the remaining twelve describe the
        /// ChannelStatisticValues fields.
        /// </summary>
        public Legend[] GetLegend()
        {
            return new List<Legend>
            {
                new Legend() {Name = "Execution Time", Description = "Time when the last result was taken" },
                new Legend() {Name = "Mediachannel name", Description = "Name of the SUT" },
                new Legend() {Name = "Viewer counter", Description = "Shows the Viewer ID where the source was connected"},
                new Legend() {Name = "Averaged values", Description = "Count of values used to calculate average" },
                new Legend() {Name = "Mediachannel ID", Description = "ID of the media channel" },
                new Legend() {Name = "Frames/s", Description = "Framerate of channel per second" },
                new Legend() {Name = "Stream size in byte/s", Description = "Bandwith of the source stream" },
                new Legend() {Name = "Average frame size in byte (I/B/P)", Description = "Average frame size in byte" },
                new Legend() {Name = "I frame size in byte", Description = "Average I frame size in byte" },
                new Legend() {Name = "P frame size in byte", Description = "Average B frame size in byte" },
                new Legend() {Name = "B frame size in byte", Description = "Average P frame size in byte" },
                new Legend() {Name = "Audio size in byte/s", Description = "Bandwidth of audio stream" },
                new Legend() {Name = "Size x in  pixel", Description = "Size of the source in pixel" },
                new Legend() {Name = "Size y in pixel", Description = "Size of the source in pixel" },
                new Legend() {Name = "Video format", Description = "ID of the video format" },
                new Legend() {Name = "Is hardware decoded", Description = "Channel is decoded by hardware when it's true" }
            }.ToArray();
        }
    }

    public class PerformanceStatisticChannel
    {
        /// <summary>
        /// Kept out of the XML. It holds an internal channel name beside the serialized
        /// MediaChannel name.
        /// </summary>
        [XmlIgnore]
        public String InternalMediaChannelName { get; set; }
        public String LastCheckTime { get; set; }
        public String MediaChannel { get; set; }
        public Int32 ViewerCounter { get; set; }
        public Int32 AveragedValues { get; set; }

        /// <summary>
        /// Write-only: assigning an array fills ChannelStatisticValues. With no getter,
        /// XmlSerializer leaves this property out, so the values reach the XML only through
        /// ChannelStatisticValues.
        /// </summary>
        public Int32[] Statistic
        {
            set
            {
                this.SetChannelStatisticValues(value);
            }
        }

        public ChannelStatisticValues ChannelStatisticValues { get; set; }

        /// <summary>
        /// Needs an array of at least twelve elements. Fewer throws IndexOutOfRangeException and
        /// null throws NullReferenceException, in both cases after ChannelStatisticValues may
        /// already have been created. Extra elements are ignored.
        /// </summary>
        private void SetChannelStatisticValues(Int32[] init)
        {
            // An existing ChannelStatisticValues object is reused and overwritten, so repeated
            // assignments update the same instance.
            if (this.ChannelStatisticValues == null)
                this.ChannelStatisticValues = new ChannelStatisticValues();
            this.ChannelStatisticValues.MediaChannelID = init[0];
            this.ChannelStatisticValues.FrameRateFps = init[1];
            // Array order differs from the property order of ChannelStatisticValues: index 2 is
            // AverageVideoByte and index 3 is AverageStreamBytePerSecond. For example, {7, 25,
            // 4000, 100000, …} gives ID 7, 25 fps, 4000 average video bytes and 100000 stream
            // bytes per second.
            this.ChannelStatisticValues.AverageVideoByte = init[2];
            this.ChannelStatisticValues.AverageStreamBytePerSecond = init[3];
            this.ChannelStatisticValues.AverageIFrameByte = init[4];
            this.ChannelStatisticValues.AveragePFrameByte = init[5];
            // Index 5 fills the P frame value and index 6 the B frame value, the reverse of their
            // declaration order below.
            this.ChannelStatisticValues.AverageBFrameByte = init[6];
            this.ChannelStatisticValues.AverageAudioByte = init[7];
            this.ChannelStatisticValues.ImageSizeX = init[8];
            this.ChannelStatisticValues.ImageSizeY = init[9];
            this.ChannelStatisticValues.Format = init[10];
            this.ChannelStatisticValues.IsHardwareDecoded = init[11];
        }
    }

    /// <summary>
    /// Flat holder for one channel's figures, filled only by position from the Statistic array.
    /// IsHardwareDecoded is stored as an integer, not a bool.
    /// </summary>
    public class ChannelStatisticValues
    {
        public Int32 MediaChannelID { get; set; }
        public Int32 FrameRateFps { get; set; }
        public Int32 AverageStreamBytePerSecond { get; set; }
        public Int32 AverageVideoByte { get; set; }
        public Int32 AverageIFrameByte { get; set; }
        public Int32 AverageBFrameByte { get; set; }
        public Int32 AveragePFrameByte { get; set; }
        public Int32 AverageAudioByte { get; set; }
        public Int32 ImageSizeX { get; set; }
        public Int32 ImageSizeY { get; set; }
        public Int32 Format { get; set; }
        public Int32 IsHardwareDecoded { get; set; }
    }
}
