/*
 * Maps display names to factory delegates, one per random data generator, all registered in the
 * static constructor. Every delegate reads the shared randomProvider field when it is invoked, so
 * RandomDataSource calls SetSeed before Create to have its columns drawn from a seeded or an
 * unseeded provider.
 */
using System.Collections.Generic;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Factory for the random data generators
    /// </summary>
    internal static class RandomDataGeneratorFactory
    {
        internal delegate IDataGenerator CreateRandomGeneratorDelegate();

        private static readonly Dictionary<string, CreateRandomGeneratorDelegate> GeneratorCreators;

        
        static RandomDataGeneratorFactory()
        {
            GeneratorCreators = new Dictionary<string, CreateRandomGeneratorDelegate>();
            randomProvider = new RandomProvider();
            
            // The lambdas read the static field, not its value at this point, so a provider set
            // later by SetSeed reaches generators created afterwards, while generators created
            // earlier keep the old one.
            GeneratorCreators.Add("Random Integer", () => new RandomIntegerGenerator(randomProvider));
            GeneratorCreators.Add("Regular Expression", () => new RandomRegexStringGenerator(randomProvider));
            GeneratorCreators.Add("EMail", () => new RandomEMailGenerator(randomProvider));
            GeneratorCreators.Add("Random String", () => new RandomStringGenerator(randomProvider));
            GeneratorCreators.Add(RandomFloatGenerator.GeneratorName, () => new RandomFloatGenerator(randomProvider));
        }

        private static IRandomProvider randomProvider;

        /// <summary>
        /// Gets the list of names of all generators 
        /// </summary>
        public static List<string> AllGeneratorNames
        {
            get
            {
                return new List<string>(GeneratorCreators.Keys);
            }
        }

        public static IDataGenerator Create(string generatorName)
        {
            // The dictionary indexer throws KeyNotFoundException for an unknown name.
            return GeneratorCreators[generatorName]();
        }

        public static IDataGenerator Create(string generatorName, Dictionary<string, string> options)
        {
            var generator = GeneratorCreators[generatorName]();
            generator.Options.LoadFromDictionary(options);
            return generator;
        }

        public static void SetSeed(int? seed)
        {
            // Null selects the parameterless RandomProvider, otherwise the seed goes to its
            // constructor; the new provider is used by every later Create.
            randomProvider = seed == null ? new RandomProvider() : new RandomProvider(seed.Value);
        }
    }
}
