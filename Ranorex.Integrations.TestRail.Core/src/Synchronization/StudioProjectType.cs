namespace Ranorex.Integrations.TestRail.Core.Synchronization
{
    /// <summary>
    /// Script language of the projects an import creates.
    /// </summary>
    internal enum StudioProjectType
    {
        CSharp,
        VB
    }
}
