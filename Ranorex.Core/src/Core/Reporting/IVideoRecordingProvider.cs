namespace Ranorex.Core.Reporting
{
  /// <summary>Interface that describes a provider for video recordings.</summary>
  public interface IVideoRecordingProvider
  {
    /// <summary>Initializes the provider.</summary>
    void Initialize();

    /// <summary>Starts recording a video into the given file.</summary>
    void BeginFileRecording(string fileName, VideoRecordingOptions options);

    /// <summary>Stops the current recording.</summary>
    /// <param name="keepVideo">Whether the recorded video should be kept.</param>
    void EndFileRecording(bool keepVideo);

    /// <summary>File extension of the recorded videos.</summary>
    string FileExtension { get; }

    /// <summary>File name of the current video.</summary>
    string CurrentVideoFileName { get; }

    /// <summary>Length of the current video in seconds.</summary>
    int CurrentVideoLengthSeconds { get; }
  }
}
