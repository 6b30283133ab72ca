using System;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Interface that a random data generator must implement
    /// 
    /// Is necessary to be able to overload the methods of other random generators and test the generators offline.
    /// </summary>
    interface IRandomProvider
    {
        /// <summary>Returns a random Integer value between min and max.</summary>
        /// <param name="min">Integer specifying the inclusive lower bound</param>
        /// <param name="max">Integer specifying the exclusive upper bound</param>
        /// <returns>Integer between min and max</returns>
        int NextInt(int min, int max);

        /// <summary>Returns a random float value between min and max.</summary>
        /// <param name="min">Float specifying the inclusive lower bound</param>
        /// <param name="max">Float specifying the exclusive upper bound</param>
        /// <returns>Float between min and max</returns>
        float NextFloat(float min, float max);

        /// <summary>Returns a random double value between min and max.</summary>
        /// <param name="min">Double specifying the inclusive lower bound</param>
        /// <param name="Max">Double specifying the exclusive upper bound</param>
        /// <returns>Double between min and max</returns>
        double NextDouble(double min, double Max);
    }
}
