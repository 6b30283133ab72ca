/*
 * Holds the bitrate in kbit/s, frame rate and screen source for a recording; Default builds a new
 * instance on every read.
 */
namespace Ranorex.Core.Reporting
{
    public class VideoRecordingOptions
    {
        public static VideoRecordingOptions Default => new VideoRecordingOptions
        {
            Bitrate = 2000,
            Fps = 15,
            Source = VideoRecordingSource.Auto
        };


        public int Bitrate { get; set; }
        public int Fps { get; set; }
        public VideoRecordingSource Source { get; set; }
    }
}
