using System.Collections.Generic;
using System.Windows.Controls;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Interface that every data generator option class must implement
    /// </summary>
    interface IDataGeneratorOptions
    {
        /// <summary>
        /// Converts the options of the data generator to a dictionary
        /// </summary>
        /// <returns>Dictionary</returns>
        Dictionary<string, string> ToDictionary();

        /// <summary>
        /// Loads the data generator's options from a dictionary object
        /// </summary>
        /// <param name="dict">Dictionary</param>
        void LoadFromDictionary(Dictionary<string, string> dict);
    }
}
