/*
 * Converts between common Ranorex wrapper types and plain strings or numbers for WPF bindings,
 * using static tables that every instance shares. Each call first unwraps the value with a
 * matching extractor and returns it if it already fits the target type. Otherwise it applies a
 * registered converter for the type pair, and failing that, a packer that builds the target type
 * from the value. When nothing matches, or a step throws while exceptions are disabled, the
 * binding gets DependencyProperty.UnsetValue.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using Ranorex.Common.Collections;
using Ranorex.Common.Data;
using Ranorex.Common.Types;
using NLog;
using OutOfMemoryException = System.OutOfMemoryException;

namespace Ranorex.Mvvm.Converters
{
    /// <summary>Standard Converter.
    /// These are mainly common Ranorex Core types, such as <see cref="FileName"/> or <see cref="Name"/>.
    /// Most conversions either extracts the underlying value or to and from strings.
    /// </summary>
    /// <remarks>It is possible to add additional converters with <see cref="AddUniDirConverter{TFrom,TTo}"/> or
    /// <see cref="AddBiDirConverter{X,Y}"/>. These are tried <i>before</i> the built-in converters.</remarks>
    /// <seealso cref="AddExtractorAndPacker"/>
    /// <seealso cref="AddExtractor"/>
    /// <seealso cref="AddPacker"/>
    /// <seealso cref="AddUniDirConverter{TFrom,TTo}"/>
    /// <seealso cref="AddBiDirConverter{X,Y}"/>
    public sealed class StdConverter : IValueConverter
    {
		/// <summary>
		/// Meant for bindings that use the throwing mode: ExceptionValidationRule reports
		/// exceptions raised while updating the source as validation errors.
		/// </summary>
		public static readonly IReadOnlyList<ValidationRule> Validations = new List<ValidationRule>
        {
            // Allows for handling of exceptions (throwing)
            new ExceptionValidationRule(),
        };

        private static readonly Logger logger = LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Converters are keyed by their from/to type pair; extractors and packers are keyed by a
        /// single type, which may be an open generic definition such as ObjectId&lt;&gt;.
        /// </summary>
        private static readonly LookupList<Conv, ConvTypeMap> converters = new LookupList<Conv, ConvTypeMap>();
        private static readonly LookupList<Extractor, Type> extractors = new LookupList<Extractor, Type>();
        private static readonly LookupList<Packer, Type> packers = new LookupList<Packer, Type>();

        /// <summary>
        /// Each registration below is inserted at index 0, so entries added later sit ahead of
        /// those added earlier.
        /// </summary>
        static StdConverter()
        {
            AddBiDirConverter<AbsoluteDirPath, string>(dp => dp.Value, AbsoluteDirPath.FromString);
            AddBiDirConverter<AbsoluteFilePath, string>(dp => dp.Value, AbsoluteFilePath.FromString);
            AddBiDirConverter<BinarySize, string>(bs => bs.ToString(), BinarySize.Parse);
            // A size outside the int range makes Convert.ToInt32 throw an OverflowException, which
            // Convert turns into UnsetValue unless exceptions are enabled.
            AddBiDirConverter<BinarySize, int>(bs => System.Convert.ToInt32(bs.Value), i => new BinarySize(i));
            AddBiDirConverter<BinarySize, long>(bs => bs.Value, l => new BinarySize(l));
            // The double is truncated by the long cast, so 3.9 becomes a size of 3.
            AddBiDirConverter<BinarySize, double>(bs => System.Convert.ToDouble(bs.Value), d => new BinarySize((long)d));
            AddBiDirConverter<CIName, string>(cin => cin.Value, s => new CIName(s));
            AddBiDirConverter<CIString, string>(cis => cis.Value, s => new CIString(s));
            AddBiDirConverter<DirName, string>(dn => dn.Value, DirName.FromString);
            AddBiDirConverter<DirPath, string>(dp => dp.Value, DirPath.FromString);
            AddBiDirConverter<FileExtension, string>(fe => fe.Value, FileExtension.FromString);
            AddBiDirConverter<FileName, string>(fn => fn.Value, FileName.FromString);
            AddBiDirConverter<FilePath, string>(fp => fp.Value, FilePath.FromString);
            AddBiDirConverter<Name, string>(n => n.Value, s => new Name(s));
            AddBiDirConverter<PathRoot, string>(pr => pr.Value, PathRoot.FromString);
            AddBiDirConverter<Port, int>(p => p.Value, i => new Port(i));
            // int.Parse throws a FormatException for text such as "abc", so non-numeric input ends
            // in UnsetValue or a thrown exception.
            AddBiDirConverter<Port, string>(p => p.Value.ToString(), s => new Port(int.Parse(s)));
            // The cast truncates, so 80.7 becomes port 80.
            AddBiDirConverter<Port, double>(p => p.Value, d => new Port((int)d));
            AddBiDirConverter<Readable, string>(r => r.Value, s => new Readable(s));
            AddBiDirConverter<RelativeDirPath, string>(rdp => rdp.Value, RelativeDirPath.FromString);
            AddBiDirConverter<RelativeFilePath, string>(rfp => rfp.Value, RelativeFilePath.FromString);
            AddBiDirConverter<Trimmed, string>(t => t.Value, s => new Trimmed(s));
            // Only Pattern to string is registered, so no converter turns a string into a Pattern.
            AddUniDirConverter<Pattern, string>(p => p.Value);
            // Any closed ObjectId type unwraps to its Value; a value bound to an ObjectId target
            // is wrapped by creating the requested closed type from the value cast to int.
            AddExtractorAndPacker(typeof(ObjectId<>), o => o.Value, (v, t) => Activator.CreateInstance(t, (int)v));
        }


        public static void AddExtractorAndPacker(Type generic, Func<dynamic, object> extractor, Func<dynamic, Type, object> packer)
        {
            AddExtractor(generic, extractor);
            AddPacker(generic, packer);
        }

        public static void AddExtractor(Type generic, Func<dynamic, object> extractor) => extractors.Insert(new Extractor(generic, extractor), 0);

        public static void AddPacker(Type generic, Func<dynamic, Type, object> packer) => packers.Insert(new Packer(generic, packer), 0);

        /// <summary>
        /// Wraps the typed function in an untyped one that casts the input to TFrom and ignores the
        /// binding parameter.
        /// </summary>
        public static void AddUniDirConverter<TFrom, TTo>(Func<TFrom, TTo> conversion) => converters.Insert(new Conv(typeof(TFrom), typeof(TTo), (o, p) => conversion((TFrom)o)), 0);

        /// <summary>
        /// Since xToY is inserted first and yToX second, the Y-to-X converter ends up ahead at
        /// index 0; the two use different type-pair keys.
        /// </summary>
        public static void AddBiDirConverter<TX, TY>(Func<TX, TY> xToY, Func<TY, TX> yToX)
        {
            AddUniDirConverter(xToY);
            AddUniDirConverter(yToX);
        }

        public StdConverter() : this(false) { }

        /// <summary>
        /// When false, any exception during conversion is swallowed and reported as UnsetValue;
        /// when true, it reaches the binding engine.
        /// </summary>
        public StdConverter(bool throwsExceptions) => this.throwsExceptions = throwsExceptions;

        /// <summary>
        /// The culture argument is ignored, and ConvertBack runs the same lookup, which works
        /// because most conversions are registered in both directions.
        /// </summary>
        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo a) => Convert(value, targetType, parameter);
        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo a) => Convert(value, targetType, parameter);


        /// <summary>
        /// Passes the exact type pair as the key, with CanConvert as the match test, and yields
        /// null when no converter matches.
        /// </summary>
        private static Conv TryGetConverter(Type from, Type to)
        {
            var map = new ConvTypeMap(from, to);
            return converters.GetItem(map, i => i.CanConvert(from, to)).UnwrapOr(null);
        }

        private static Extractor TryGetExtractor(Type from) => extractors.GetItem(from, i => i.CanExtract(from)).UnwrapOr(null);

        private static Packer TryGetPacker(Type packTargetType) => packers.GetItem(packTargetType, i => i.CanPack(packTargetType)).UnwrapOr(null);

        private readonly bool throwsExceptions;

        /// <summary>
        /// A null value makes value.GetType() throw, which the catch turns into UnsetValue unless
        /// throwsExceptions is set.
        /// </summary>
        private object Convert(object value, Type targetType, object parameter)
        {
            try
            {
                var extractor = TryGetExtractor(value.GetType());
                // For example, an ObjectId<T> is replaced by its Value; types without an extractor
                // pass through unchanged.
                var extract = extractor == null ? value : extractor.Extract(value);

                if (targetType.IsAssignableFrom(extract.GetType()))
                {
                    return extract;
                }

                var converter = TryGetConverter(extract.GetType(), targetType);
                if (converter != null)
                {
                    return converter.Covert(extract, parameter);
                }

                var packer = TryGetPacker(targetType);
                if (packer != null)
                {
                    // The packer receives the original value rather than the extracted one; for
                    // example, int 5 bound to a closed ObjectId<T> target finds no extractor or
                    // converter, matches the ObjectId<> packer, and yields a new ObjectId<T> built
                    // from 5.
                    return packer.Pack(targetType, value);
                }

                logger.Debug("Cannot convert from '{0}' to '{1}' as no suitable converter was found.", value.GetType(), targetType);
                return DependencyProperty.UnsetValue;
            }
            catch (Exception) when (!throwsExceptions)
            {
                return DependencyProperty.UnsetValue;
            }
        }

        private class Conv
        {
            private readonly Type from;
            private readonly Type to;
            private readonly Func<object, object, object> convert;

            public Conv(Type from, Type to, Func<object, object, object> convert)
            {
                this.from = from;
                this.to = to;
                this.convert = convert;
            }

            public bool CanConvert(Type from, Type to)
            {
                // The source may be a subtype of the registered from type, while the requested
                // target must be the registered to type or a subtype of it.
                return this.from.IsAssignableFrom(from) && this.to.IsAssignableFrom(to);
            }

            public object Covert(object value, object param = null) => convert(value, param);

            public ConvTypeMap GetTypeMap() => new ConvTypeMap(from, to);
        }

        private sealed class Extractor
        {
            private readonly Type extractionType;
            private readonly Func<dynamic, object> extract;

            public Extractor(Type t,
                             Func<dynamic, object> extract)
            {
                extractionType = t;
                this.extract = extract;
            }

            public object Extract(dynamic input) => extract(input);

            public bool CanExtract(Type source)
            {
                // Matches types assignable to the registered type, or any closed generic type
                // whose definition is the registered one, such as ObjectId<T> for ObjectId<>.
                return extractionType.IsAssignableFrom(source) || (source.IsGenericType && source.GetGenericTypeDefinition() == extractionType);
            }
        }

        private sealed class Packer
        {
            private readonly Type packTargetType;
            private readonly Func<dynamic, Type, object> packer;

            public Packer(Type packTargetType, Func<dynamic, Type, object> packer)
            {
                this.packTargetType = packTargetType;
                this.packer = packer;
            }

            /// <summary>
            /// Mirrors CanExtract from the target side: the target must accept the registered type,
            /// or be a closed form of the registered generic definition.
            /// </summary>
            public bool CanPack(Type targetType) => targetType.IsAssignableFrom(packTargetType) || (targetType.IsGenericType && targetType.GetGenericTypeDefinition() == packTargetType);

            public object Pack(Type target, dynamic input) => packer(input, target);
        }

        /// <summary>
        /// A value-equal key over the type pair, so two maps built from the same types compare
        /// equal and hash alike.
        /// </summary>
        private class ConvTypeMap
        {
            private readonly Type @from;
            private readonly Type to;

            public ConvTypeMap(Type @from,
                               Type to)
            {
                this.@from = @from;
                this.to = to;
            }

            public override int GetHashCode() => HashHelper.HashCode(@from, to);

            public override bool Equals(object obj)
            {
                var m = obj as ConvTypeMap;
                return m != null && @from == m.@from && to == m.to;
            }
        }
    }
}
