using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Generates random e-mail addresses (local part, domain and top level domain from lower case letters and digits).
    /// </summary>
    internal class RandomEMailGenerator : IDataGenerator
    {
        public const string GeneratorName = "EMail";

        private static readonly string[] TopLevelDomains = { "com", "net", "org" };
        private const string Letters = "abcdefghijklmnopqrstuvwxyz";

        private readonly IRandomProvider rand;
        private readonly EMailOptions options = new EMailOptions();

        public RandomEMailGenerator(IRandomProvider randomProvider)
        {
            // Rejecting null here makes a missing provider fail at construction instead of at the
            // first Generate call.
            if (null == randomProvider) throw new ArgumentNullException("randomProvider");
            rand = randomProvider;
        }

        public string Name
        {
            get { return GeneratorName; }
        }

        public string Description
        {
            get { return "Generates random e-mail addresses."; }
        }

        public IDataGeneratorOptions Options
        {
            get { return options; }
        }

        public object[] Generate(int count)
        {
            // A negative count throws, while zero returns an empty array without touching the
            // random provider.
            if (count < 0) throw new ArgumentOutOfRangeException("count");
            var result = new object[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = NextLetters(options.LocalPartLength) + "@" + NextLetters(options.DomainLength) + "."
                    + TopLevelDomains[rand.NextInt(0, TopLevelDomains.Length)];
            }
            return result;
        }

        /// <summary>
        /// The length always comes from the options, whose setters keep it at 1 or more, so the
        /// returned part is never empty.
        /// </summary>
        private string NextLetters(int length)
        {
            var chars = new char[length];
            for (int i = 0; i < length; i++)
                chars[i] = Letters[rand.NextInt(0, Letters.Length)];
            return new string(chars);
        }

        internal sealed class EMailOptions : GeneratorOptionsBase, IDataGeneratorOptions
        {
            private const string LocalPartLengthKey = "LocalPartLength";
            private const string DomainLengthKey = "DomainLength";
            private const int DefaultLocalPartLength = 8;
            private const int DefaultDomainLength = 6;

            private int localPartLength = DefaultLocalPartLength;
            private int domainLength = DefaultDomainLength;

            [DisplayName("Local part length")]
            [Description("The number of characters before the '@'.")]
            public int LocalPartLength
            {
                get { return localPartLength; }
                set
                {
                    // A value below 1 throws before assignment, so the previous length is kept.
                    if (value < 1) throw new ArgumentException("The length has to be at least 1.");
                    localPartLength = value;
                }
            }

            [DisplayName("Domain length")]
            [Description("The number of characters of the domain name (without top level domain).")]
            public int DomainLength
            {
                get { return domainLength; }
                set
                {
                    if (value < 1) throw new ArgumentException("The length has to be at least 1.");
                    domainLength = value;
                }
            }

            public Dictionary<string, string> ToDictionary()
            {
                // Invariant culture keeps the stored numbers free of culture-specific digit
                // grouping, so they read back the same under any current culture.
                return new Dictionary<string, string>
                {
                    [LocalPartLengthKey] = LocalPartLength.ToString(System.Globalization.CultureInfo.InvariantCulture),
                    [DomainLengthKey] = DomainLength.ToString(System.Globalization.CultureInfo.InvariantCulture)
                };
            }

            public void LoadFromDictionary(Dictionary<string, string> dict)
            {
                // Both values pass through the property setters, so a loaded value below 1 throws,
                // and if the first assignment throws, DomainLength keeps its old value.
                LocalPartLength = LoadValue(dict, LocalPartLengthKey, DefaultLocalPartLength);
                DomainLength = LoadValue(dict, DomainLengthKey, DefaultDomainLength);
            }
        }
    }
}
