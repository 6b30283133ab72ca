/*
 * Holds a non-negative byte count as a long and converts it to and from decimal units (powers of
 * 1000) and binary units (powers of 1024). Parse splits the text into a leading number and a unit
 * suffix. It parses the number with the invariant culture and maps the lowercased suffix to a From
 * method, which multiplies by the PrefixValues factor and truncates to whole bytes. ToString picks
 * the largest decimal unit below the value and formats through ShortToStringFormats. The JSON
 * converter writes the exact byte count and reads it back with Parse.
 */
namespace Ranorex.Common.Types
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Text;
    using Newtonsoft.Json;
    using Validation;

    using static System.Globalization.NumberStyles;

    /// <summary>
    /// Represents a size in number of bytes, specified in a binary manner.
    /// For example 1KB = 1024 bytes, 1MB = 1024 KB etc.
    /// </summary>
    [JsonConverter(typeof(BinarySizeJsonConv))]
    public struct BinarySize : IConstrainedValue<BinarySize>, IEquatable<BinarySize>, IComparable<BinarySize>
    {
        /// <summary>
        /// Bytes to Exa are decimal units and Kibi to Exbi are binary units; the values only serve
        /// as keys into the two dictionaries below.
        /// </summary>
        public enum BinaryPrefix
        {
            Bytes = 0,
            Kilo = 1,
            Mega = 2,
            Giga = 3,
            Tera = 4,
            Peta = 5,
            Exa = 6,
            Kibi = 7,
            Mebi = 8,
            Gibi = 9,
            Tebi = 10,
            Pebi = 11,
            Exbi = 12
        }

        /// <summary>
        /// Byte multiplier per prefix. From and ToPrefixValue index this table directly, so a
        /// prefix missing here throws KeyNotFoundException.
        /// </summary>
        private static readonly Dictionary<BinaryPrefix, long> PrefixValues = 
            new Dictionary<BinaryPrefix, long>
        {
            {BinaryPrefix.Bytes, 1},
            {BinaryPrefix.Kilo, Kilo},
            {BinaryPrefix.Mega, Mega},
            {BinaryPrefix.Giga, Giga},
            {BinaryPrefix.Tera, Tera},
            {BinaryPrefix.Peta, Peta},
            {BinaryPrefix.Exa, Exa},
            {BinaryPrefix.Kibi, Kibi},
            {BinaryPrefix.Mebi, Mebi},
            {BinaryPrefix.Gibi, Gibi},
            {BinaryPrefix.Tebi, Tebi},
            {BinaryPrefix.Pebi, Pebi},
            {BinaryPrefix.Exbi, Exbi}
        };

        /// <summary>
        /// Plain bytes are shown as given, and every other unit is shown with two decimal places.
        /// </summary>
        private static readonly Dictionary<BinaryPrefix, string> ShortToStringFormats = 
            new Dictionary<BinaryPrefix, string>
        {
            {BinaryPrefix.Bytes, "{0} Bytes"},
            {BinaryPrefix.Kilo, "{0:0.00} kB"},
            {BinaryPrefix.Mega, "{0:0.00} MB"},
            {BinaryPrefix.Giga, "{0:0.00} GB"},
            {BinaryPrefix.Tera, "{0:0.00} TB"},
            {BinaryPrefix.Peta, "{0:0.00} PB"},
            {BinaryPrefix.Exa, "{0:0.00} EB"},
            {BinaryPrefix.Kibi, "{0:0.00} KiB"},
            {BinaryPrefix.Mebi, "{0:0.00} MiB"},
            {BinaryPrefix.Gibi, "{0:0.00} GiB"},
            {BinaryPrefix.Tebi, "{0:0.00} TiB"},
            {BinaryPrefix.Pebi, "{0:0.00} PiB"},
            {BinaryPrefix.Exbi, "{0:0.00} EiB"}
        };

        public const long Kilo = 1000L;
        public const long Mega = 1000 * Kilo;
        public const long Giga = 1000 * Mega;
        public const long Tera = 1000 * Giga;
        public const long Peta = 1000 * Tera;
        /// <summary>
        /// Exa is 10^18, below long.MaxValue (about 9.22 × 10^18), so Value can hold at most about
        /// 9.22 EB.
        /// </summary>
        public const long Exa = 1000 * Peta;

        public const long Kibi = 1024;
        public const long Mebi = 1024 * Kibi;
        public const long Gibi = 1024 * Mebi;
        public const long Tebi = 1024 * Gibi;
        public const long Pebi = 1024 * Tebi;
        /// <summary>
        /// Exbi is 1024^6 = 2^60, which still fits in a long.
        /// </summary>
        public const long Exbi = 1024 * Pebi;

        private const long Bytes = 1;

        public long Value { get; }

        public BinarySize(long bytes)
        {
            // Negative counts throw here. A default(BinarySize) skips this constructor and holds
            // 0.
            Value = bytes.CheckIsNonNegative("bytes");
        }

        private sealed class BinarySizeJsonConv : JsonTypeConverter<BinarySize, string>
        {
            protected override string ToJson(BinarySize obj)
            {
                // The JSON text holds the exact byte count, e.g. 1234 bytes is written as "1234 B".
                return obj.Value.ToString(CultureInfo.InvariantCulture) + " B";
            }

            protected override BinarySize ToObj(string json)
            {
                return Parse(json);
            }
        }


        /// <summary>
        /// Parses a string into an instance.
        /// The string must contain a numeric value and a unit. Expected as units are:
        /// <ul>
        /// <li> "B"  or "Bytes"</li> 
        /// <li> "kB" or "KB"   -> kilo-byte  (= BinarySize.Kilo)</li>
        /// <li> "MB"           -> mega-byte  (= BinarySize.Mega)</li>
        /// <li> "GB"           -> giga-byte  (= BinarySize.Giga)</li>
        /// <li> "TB"           -> tera-byte  (= BinarySize.Tera)</li>
        /// <li> "PB"           -> peta-byte  (= BinarySize.Peta)</li>
        /// <li> "EB"           -> exa-byte   (= BinarySize.Exa)</li>
        /// <li> "KiB"          -> kibi-byte  (= BinarySize.Kibi)</li>
        /// <li> "MiB"          -> mebi-byte  (= BinarySize.Mebi)</li>
        /// <li> "GiB"          -> gibi-byte  (= BinarySize.Gibi)</li>
        /// <li> "TiB"          -> tebi-byte  (= BinarySize.Tebi)</li>
        /// <li> "PiB"          -> pebi-byte  (= BinarySize.Pebi)</li>
        /// <li> "EiB"          -> exbi-byte  (= BinarySize.Exbi)</li>
        /// </ul>
        /// </summary>
        public static BinarySize Parse(string input)
        {
            Exception FormatExc()
            {
                // The local function captures input, which is reassigned below, so the message
                // shows the trimmed text.
                return new ArgumentException(string.Format(Localization.BinarySizeFormatIssue1A, input));
            }

            bool IsNumChar(char f)
                => f >= '0' && f <= '9' || f == '.' || f == ',';

            input = input.CheckIsReadable("input").Trim();
            // Because of the Trim above, this only rejects line breaks inside the text.
            if (input.Contains("\r") || input.Contains("\n")) throw FormatExc();

            var numSb = new StringBuilder(32);

            // Collects the leading numeric characters; e.g. "1,536.5 KiB" gives the number
            // "1,536.5" and the remainder " KiB".
            for (var i = 0; i < input.Length && IsNumChar(input[i]); i++)
                numSb.Append(input[i]);

            // An empty number, as in "kB", fails here, so the number is required.
            if (!double.TryParse(numSb.ToString(),
                AllowDecimalPoint | AllowThousands,
                CultureInfo.InvariantCulture, out var value))
                throw FormatExc();

            // The unit is matched after trimming and lowercasing, so "KB", "kB" and "kb" all mean
            // Kilo (1000). A missing or unknown unit, as in "1024", throws.
            switch (input.Substring(numSb.Length).Trim().ToLowerInvariant())
            {
                case "b":
                case "bytes":
                    // The cast truncates any fraction; e.g. "2.7 B" becomes 2 bytes.
                    return new BinarySize((long) value);

                case "kb":  return FromKiloBytes(value);
                case "kib": return FromKibiBytes(value);

                case "mb":  return FromMegaBytes(value);
                case "mib": return FromMebiBytes(value);

                case "gb":  return FromGigaBytes(value);
                case "gib": return FromGibiBytes(value);

                case "tb":  return FromTeraBytes(value);
                case "tib": return FromTebiBytes(value);

                case "pb":  return FromPetaBytes(value);
                case "pib": return FromPebiBytes(value);

                case "eb":  return FromExaBytes(value);
                case "eib": return FromExbiBytes(value);

                default: throw FormatExc();
            }
        }

        public static bool operator ==(BinarySize x, BinarySize y)
        {
            return x.Value == y.Value;
        }

        public static bool operator !=(BinarySize x, BinarySize y)
        {
            return x.Value != y.Value;
        }

        public static bool operator <(BinarySize x, BinarySize y)
        {
            return x.Value < y.Value;
        }

        public static bool operator >(BinarySize x, BinarySize y)
        {
            return x.Value > y.Value;
        }

        public static BinarySize From(double value, BinaryPrefix prefix)
        {
            // E.g. From(1.5, Kibi) gives 1024 × 1.5 = 1536 bytes. A negative value is rejected by
            // the constructor.
            return new BinarySize(PrefixValueToByteValue(value, PrefixValues[prefix]));
        }

        public static BinarySize FromKiloBytes(double value)
        {
            return From(value, BinaryPrefix.Kilo);
        }

        public static BinarySize FromMegaBytes(double value)
        {
            return From(value, BinaryPrefix.Mega);
        }

        public static BinarySize FromGigaBytes(double value)
        {
            return From(value, BinaryPrefix.Giga);
        }

        public static BinarySize FromTeraBytes(double value)
        {
            return From(value, BinaryPrefix.Tera);
        }

        public static BinarySize FromPetaBytes(double value)
        {
            return From(value, BinaryPrefix.Peta);
        }

        public static BinarySize FromExaBytes(double value)
        {
            return From(value, BinaryPrefix.Exa);
        }

        public static BinarySize FromKibiBytes(double value)
        {
            return From(value, BinaryPrefix.Kibi);
        }

        public static BinarySize FromMebiBytes(double value)
        {
            return From(value, BinaryPrefix.Mebi);
        }

        public static BinarySize FromGibiBytes(double value)
        {
            return From(value, BinaryPrefix.Gibi);
        }

        public static BinarySize FromTebiBytes(double value)
        {
            return From(value, BinaryPrefix.Tebi);
        }

        public static BinarySize FromPebiBytes(double value)
        {
            return From(value, BinaryPrefix.Pebi);
        }

        public static BinarySize FromExbiBytes(double value)
        {
            return From(value, BinaryPrefix.Exbi);
        }

        public BinarySize Check()
        {
            // Returns this unchanged, because the constructor already enforces the only rule, that
            // Value is non-negative.
            return this;
        }

        public int CompareTo(BinarySize other)
        {
            // Ordering and equality both use the raw byte count alone.
            return Value.CompareTo(other.Value);
        }

        public bool Equals(BinarySize other)
        {
            return Value == other.Value;
        }

        public override bool Equals(object obj)
        {
            return obj is BinarySize && this == (BinarySize) obj;
        }

        public override int GetHashCode()
        {
            return Value.GetHashCode();
        }

        public double ToPrefixValue(BinaryPrefix prefix)
        {
            // Divides in floating point; e.g. 1536 bytes in Kibi gives 1.5.
            return ByteValueToPrefixValue(Value, PrefixValues[prefix]);
        }

        public double ToKiloBytes()
        {
            return ToPrefixValue(BinaryPrefix.Kilo);
        }

        public double ToMegaBytes()
        {
            return ToPrefixValue(BinaryPrefix.Mega);
        }

        public double ToGigaBytes()
        {
            return ToPrefixValue(BinaryPrefix.Giga);
        }

        public double ToTeraBytes()
        {
            return ToPrefixValue(BinaryPrefix.Tera);
        }

        public double ToPetaBytes()
        {
            return ToPrefixValue(BinaryPrefix.Peta);
        }

        public double ToExaBytes()
        {
            return ToPrefixValue(BinaryPrefix.Exa);
        }

        public double ToKibiBytes()
        {
            return ToPrefixValue(BinaryPrefix.Kibi);
        }

        public double ToMebiBytes()
        {
            return ToPrefixValue(BinaryPrefix.Mebi);
        }

        public double ToGibiBytes()
        {
            return ToPrefixValue(BinaryPrefix.Gibi);
        }

        public double ToTebiBytes()
        {
            return ToPrefixValue(BinaryPrefix.Tebi);
        }

        public double ToPebiBytes()
        {
            return ToPrefixValue(BinaryPrefix.Pebi);
        }

        public double ToExbiBytes()
        {
            return ToPrefixValue(BinaryPrefix.Exbi);
        }

        public override string ToString()
        {
            // Only decimal units are chosen here. E.g. 1536 is below Mega, so it prints as "1.54
            // kB", and 999 prints as "999 Bytes". The rounding loses bytes when the text is parsed
            // back, which is why the JSON form writes the exact count.
            if (Value < Kilo)
                return ToString(BinaryPrefix.Bytes);
            if (Value < Mega)
                return ToString(BinaryPrefix.Kilo);
            if (Value < Giga)
                return ToString(BinaryPrefix.Mega);
            if (Value < Tera)
                return ToString(BinaryPrefix.Giga);
            if (Value < Peta)
                return ToString(BinaryPrefix.Tera);
            if (Value < Exa)
                return ToString(BinaryPrefix.Peta);

            return ToString(BinaryPrefix.Exa);
        }

        public string ToString(BinaryPrefix prefix)
        {
            var val = ToPrefixValue(prefix);
            // The invariant culture keeps '.' as the decimal point, matching what Parse accepts;
            // e.g. ToString(Kibi) on 1536 bytes gives "1.50 KiB".
            return string.Format(CultureInfo.InvariantCulture, ShortToStringFormats[prefix], val);
        }

        private static long PrefixValueToByteValue(double value, long byteMulFac)
        {
            // The cast truncates toward zero, so fractional bytes are dropped.
            return (long) (byteMulFac*value);
        }

        private static double ByteValueToPrefixValue(long bytes, long factor)
        {
            // Multiplying by 1.0 forces floating-point division; integer division would drop the
            // fraction.
            return bytes/(factor*1.0);
        }
    }
}
