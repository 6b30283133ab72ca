/*
 * Produces a requested number of random doubles between a configurable minimum and maximum, drawn
 * from the IRandomProvider handed in by RandomDataGeneratorFactory. The nested options class holds
 * Min, Max and the precision, keeps Min ≤ Max on every set, and round-trips through a string
 * dictionary with invariant-culture numbers. Generate re-checks the interval against the current
 * precision before producing values.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Globalization;

namespace Ranorex.Core.Data
{
    internal class RandomFloatGenerator : IDataGenerator
    {
        internal const string GeneratorName = "Random Float";
        
        private readonly IRandomProvider rand;
        private readonly RandomFloatGeneratorOptions options = new RandomFloatGeneratorOptions();

        public RandomFloatGenerator(IRandomProvider randomProvider)
        {
            if(randomProvider == null)
            {
                throw new ArgumentNullException("randomProvider");
            }

            rand = randomProvider;
        }

        public string Name
        {
            get { return GeneratorName; }
        }

        public string Description
        {
            get { return "Generates random floating point numbers with the specified precision in the interval [Min, Max]."; }
        }

        public IDataGeneratorOptions Options
        {
            get { return options; }
        }

        /// <summary>
        /// A count of zero returns an empty array; each entry is a boxed double.
        /// </summary>
        public object[] Generate(int count)
        {
            if (count < 0)
            {
                throw new ArgumentException("Count has to be greater or euqal to '0'.");
            }
            if (options.Min > options.Max)
            {
                throw new ArgumentException("Value of 'Max' has to be greater or equal to value of 'Min'.");
            }
            // UsedPrecision has no setter check, so values stored under DoubleFloat may exceed
            // float range after switching to Float; this check rejects that case before any value
            // is produced.
            if (options.UsedPrecision == RandomFloatGeneratorOptions.Precision.Float)
            {
                const double minVal = (double)float.MinValue;
                const double maxVal = (double)float.MaxValue;
                if (options.Min < minVal || options.Max > maxVal)
                {
                    throw new ArgumentException("The given interval defined by 'Min' and 'Max' are out of bound for the 'Float' precision. Change the values "
                                                + "for 'Min' and 'Max' or change the precision to 'DoubleFloat'.");
                }
            }

            var result = new object[count];
            for (int i = 0; i < count; i++)
            {
                result[i] = GenerateRandomDouble(options.Min, options.Max);
            }
            return result;
        }

        private double GenerateRandomDouble(double min, double max)
        {
            return rand.NextDouble(min, max);
        }

        private class RandomFloatGeneratorOptions : GeneratorOptionsBase, IDataGeneratorOptions
        {
            public enum Precision
            {
                Float = 0,
                DoubleFloat = 1
            }

            private const string KeyMin = "Min";
            private const string KeyMax = "Max";
            private const string KeyPrecision = "Precision";

            /// <summary>
            /// Min is set while Max still holds its zero default, which passes the Min ≤ Max check;
            /// Max is set afterwards, giving the default interval [0, 1] with Float precision.
            /// </summary>
            public RandomFloatGeneratorOptions()
            {
                Min = 0d;
                Max = 1d;
                UsedPrecision = Precision.Float;
            }

            private double min;
            [DisplayName("Minimum")]
            [Description("The allowed minimum for the generated values. Depending on the precision the valid interval for this value is " +
                         "[float.MinValue - float.MaxValue] or [double.MinValue - double.MaxValue].")]
            public double Min
            {
                get
                {
                    return min;
                }
                set
                {
                    // The float range check uses the precision at the time of setting, so
                    // precision has to be set before Min and Max, as LoadFromDictionary does.
                    if (UsedPrecision == Precision.Float)
                    {
                        if (value < float.MinValue || value > float.MaxValue)
                        {
                            throw new ArgumentException("'Min' is not in the interval [float.MinValue - float.MaxValue].");
                        }
                    }
                    // Min is checked against the current Max and Max against the current min, so
                    // changing both needs the right order, e.g. moving [0, 1] to [5, 10] must
                    // raise Max first.
                    if (value > Max)
                    {
                        throw new ArgumentException("'Min' has to be less or equal to 'Max'.");
                    }

                    min = value;
                }
            }

            private double max;
            [DisplayName("Maximum")]
            [Description("The allowed maximum for the generated values. Depending on the precision the valid interval for this value is " +
                         "[float.MinValue - float.MaxValue] or [double.MinValue - double.MaxValue].")]
            public double Max
            {
                get
                {
                    return max;
                }
                set
                {
                    if (UsedPrecision == Precision.Float)
                    {
                        if (value < float.MinValue || value > float.MaxValue)
                        {
                            throw new ArgumentException("'Max' is not in the interval [float.MinValue - float.MaxValue].");
                        }
                    }
                    if (value < min)
                    {
                        throw new ArgumentException("'Max' has to be greater or equal to 'Min'.");
                    }

                    max = value;
                }
            }

            [Description("The precision the generated numbers shall have. Can be set to 'Float' for values in the interval [float.MinValue - float.MaxValue] " +
                         "or 'DoubleFloat' for values in the interval [double.MinValue - double.MaxValue].")]
            public Precision UsedPrecision { get; set; }
            
            /// <summary>
            /// Numbers use the invariant culture so the text parses the same under any system
            /// locale; the precision is stored as its enum name, 'Float' or 'DoubleFloat'.
            /// </summary>
            public Dictionary<string, string> ToDictionary()
            {
                return new Dictionary<string, string>
                {
                    { KeyMin, Min.ToString(CultureInfo.InvariantCulture) },
                    { KeyMax, Max.ToString(CultureInfo.InvariantCulture) },
                    { KeyPrecision, UsedPrecision.ToString() }
                };
            }

            /// <summary>
            /// Precision is read first so the range checks below use it; any value other than
            /// 'Float' selects DoubleFloat.
            /// </summary>
            public void LoadFromDictionary(Dictionary<string, string> dict)
            {
                string prec = LoadValue(dict, KeyPrecision, "Float");
                UsedPrecision = prec == "Float" ? Precision.Float : Precision.DoubleFloat;
                double newMin = LoadValue(dict, KeyMin, 0d);
                double newMax = LoadValue(dict, KeyMax, 1d);
                // The order keeps Min ≤ Max at each step: from [0, 1], loading 5 and 10 sets Max
                // first (Min 5 would exceed Max 1), while loading -10 and -5 sets Min first (Max
                // -5 would be below Min 0). If the new Max is less than the new Min, the second
                // assignment throws ArgumentException.
                if (newMin > Max)
                {
                    Max = newMax;
                    Min = newMin;
                }
                else
                {
                    Min = newMin;
                    Max = newMax;
                }
            }
        }
    }
}
