/*
 * Lets callers test for, and create, settings tied to the currently open solution.
 */
namespace Ranorex.Addins
{
    internal interface ISolutionSettings
    {
        bool ExistsForCurrentSolution { get; }

        void CreateForCurrentSolution();
    }
}
