namespace Ranorex.Core.Reporting.Activities.Interfaces
{
  /// <summary>
  /// Interface providing a PDF creation method
  /// </summary>
  internal interface IPdfCreator
  {
    /// <summary>
    /// Creates a pdf after all the activities have completed.
    /// </summary>
    void CreatePdf ( );
  }
}
