using System;

namespace Ranorex.Integrations.TestRail.Core.Utils
{
    /// <summary>
    /// This class takes care of counting percentages. For example, when synchronizing test cases, it
    /// should calculate the percentage of progress, synchronizing organizers and folders.
    /// </summary>
    internal class ProgressCounter : IProgressCounter
    {
        /// <summary>
        /// Zero means SetCalcParams was never called, which GetCurrentPercentage rejects.
        /// </summary>
        private int maximumPercentage;
        private int percentagePerStep;
        private int currentPercentage;

        public void SetCalcParams(int maximumPercentage, int numberOfSteps)
        {
            if (maximumPercentage < 1)
            {
                throw new InvalidOperationException("Maximum percentage must be at least 1");
            }

            if (numberOfSteps < 0)
            {
                throw new InvalidOperationException("Number of steps must be positive number");
            }

            this.maximumPercentage = maximumPercentage;

            // Zero steps is treated as one so the division below cannot fail.
            numberOfSteps = numberOfSteps == 0 ? 1 : numberOfSteps;

            // The remaining span is split evenly with integer division, so the remainder is lost:
            // from 10 to 100 in 4 steps gives 22 per step, ending at 98.
            percentagePerStep = (this.maximumPercentage - currentPercentage) / numberOfSteps;
        }

        public void SetCalcParams(int currentPercentage, int maximumPercentage, int numberOfSteps)
        {
            // Runs before currentPercentage is stored to validate the limits; the step size is
            // computed again below from the current value passed here.
            SetCalcParams(maximumPercentage, numberOfSteps);

            if (currentPercentage > maximumPercentage)
            {
                throw new ArgumentException("Current percentage cannot be higher than maximum percentage");
            }

            this.currentPercentage = currentPercentage;
            SetCalcParams(maximumPercentage, numberOfSteps);
        }

        public void Reset()
        {
            currentPercentage = 0;
        }

        public int GetCurrentPercentage()
        {
            if (maximumPercentage == 0)
            {
                throw new InvalidOperationException("Maximum percentage not set");
            }

            // Each call advances by one step, so call it once per completed step rather than just
            // to read the value.
            currentPercentage += percentagePerStep;

            // Clamped at 100, not at maximumPercentage.
            if (currentPercentage > 100)
            {
                currentPercentage = 100;
            }

            return currentPercentage;
        }
    }
}
