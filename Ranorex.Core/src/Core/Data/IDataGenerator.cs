using System.Windows.Controls;
using Ranorex.Core.Repository;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Interface that every data generator must implement
    /// </summary>
    interface IDataGenerator
    {
        #region general properties

        /// <summary>
        /// The name of the data Generator
        /// </summary>
        string Name { get; }

        /// <summary>
        /// Short description of the data generator
        /// </summary>
        string Description { get; }

        /// <summary>
        /// object that implements the IDataGeneratorOptions interface
        /// </summary>
        IDataGeneratorOptions Options { get; }


        #endregion

        #region DataGeneration

        /// <summary>
        /// Generate data rows
        /// </summary>
        /// <param name="count">amount of data rows to generate</param>
        /// <returns></returns>
        object[] Generate(int count);

        #endregion
    }
}
