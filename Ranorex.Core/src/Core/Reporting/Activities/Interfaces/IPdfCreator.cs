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

    /// <summary>
    /// Creates a pdf of the part of the report that belongs to one test container (test case or smart folder).
    /// </summary>
    void CreateIndividualPdf ( string testContainerId, string pdfPath );
  }
}
