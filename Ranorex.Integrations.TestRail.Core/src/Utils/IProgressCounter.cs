/*
 * Reports a percentage of progress derived from a maximum percentage and a number of steps, and
 * can be reset.
 */
namespace Ranorex.Integrations.TestRail.Core.Utils
{
    internal interface IProgressCounter
    {
        void SetCalcParams(int maximumPercentage, int numberOfSteps);

        void SetCalcParams(int currentPercentage, int maximumPercentage, int numberOfSteps);

        void Reset();

        int GetCurrentPercentage();
    }
}
