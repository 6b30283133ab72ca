namespace Ranorex.Dex.Common.Dto;

/// <summary>
/// Summarized ReportType.
/// </summary>
public enum OverallResult {

    Undefined,
    Fatal,
    Error,
    Cancel,
    Warning,
    Success,
    Info
}
