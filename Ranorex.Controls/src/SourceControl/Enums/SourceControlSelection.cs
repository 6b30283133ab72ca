namespace Ranorex.Controls.SourceControl.Enums
{
    /// <summary>
    /// The source control option chosen on the source control wizard's selection page.
    /// </summary>
    public enum SourceControlSelection
    {
    }
}
