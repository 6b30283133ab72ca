/*
 * Resolves types from the Ranorex.Core assembly by name at run time and works with them only
 * through reflection. Each exposed type sits behind a Lazy<T> that calls LoadType on first access.
 * LoadType caches results per trimmed name in typeCache, and LoadTypeImpl does the lookup: it
 * checks loaded System assemblies first, then loads the named assembly, with Ranorex type names
 * rewritten to the current Ranorex version and token. Parse, the Is* checks, the throw helpers and
 * CompressedImageObject all build on these resolved types, and Parse also caches one delegate per
 * type in parseDelegates.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using Ranorex.Common.Validation;

namespace Ranorex.Libs
{
    internal static class CoreTypes
    {
        #region class names
        /// <summary>
        /// Assembly-qualified type names in the form "Type, Assembly"; a "+" marks a nested type,
        /// as with FindOptions inside Imaging.
        /// </summary>
        private static class CoreClassNames
        {
            public const string CompressedImage = "Ranorex.CompressedImage, Ranorex.Core";
            public const string Duration = "Ranorex.Duration, Ranorex.Core";
            public const string Location = "Ranorex.Location, Ranorex.Core";
            public const string GestureDirection = "Ranorex.Core.Recorder.Touch.GestureDirection, Ranorex.Core";
            public const string ImagingFindOptions = "Ranorex.Imaging+FindOptions, Ranorex.Core";
            public const string ValidateOptions = "Ranorex.Validate+Options, Ranorex.Core";
            public const string ReportLevel = "Ranorex.ReportLevel, Ranorex.Core";
            public const string Distance = "Ranorex.Core.Distance, Ranorex.Core";
            public const string RanorexException = "Ranorex.RanorexException, Ranorex.Core";
            public const string XmlDocException = "Ranorex.Core.FastXml.XmlDocException, Ranorex.Core";
        }

        #endregion class names

        /// <summary>
        /// Keyed by the trimmed type string. A null value records a lookup that found nothing
        /// without throwing, so that name is not searched again.
        /// </summary>
        private static readonly ConcurrentDictionary<string, Type> typeCache = new ConcurrentDictionary<string, Type>();

        #region Dynamic types
        /// <summary>
        /// The eight lazies that pass true throw ArgumentException on first access if the type
        /// cannot be resolved. Lazy&lt;T&gt; in its default mode keeps that exception and rethrows
        /// it on every later access.
        /// </summary>
        private static readonly Lazy<Type> compressedImage =
            new Lazy<Type>( () => LoadType(CoreClassNames.CompressedImage, true));
        public static Type CompressedImageType { get { return compressedImage.Value; } }

        private static readonly Lazy<Type> duration =
            new Lazy<Type>( () => LoadType(CoreClassNames.Duration, true));
        public static Type DurationType { get { return duration.Value; } }

        private static readonly Lazy<Type> location =
            new Lazy<Type>( () => LoadType(CoreClassNames.Location, true));
        public static Type LocationType { get { return location.Value; } }

        private static readonly Lazy<Type> gestureDirection =
            new Lazy<Type>( () => LoadType(CoreClassNames.GestureDirection, true));
        public static Type GestureDirectionType { get { return gestureDirection.Value; } }

        private static readonly Lazy<Type> imagingFindOptions =
            new Lazy<Type>( () => LoadType(CoreClassNames.ImagingFindOptions, true));
        public static Type ImagingFindOptionsType { get { return imagingFindOptions.Value; } }

        private static readonly Lazy<Type> validateOptions =
            new Lazy<Type>( () => LoadType(CoreClassNames.ValidateOptions, true));
        public static Type ValidateOptionsType { get { return validateOptions.Value; } }

        private static readonly Lazy<Type> reportLevel =
            new Lazy<Type>( () => LoadType(CoreClassNames.ReportLevel, true));
        public static Type ReportLevelType { get { return reportLevel.Value; } }

        private static readonly Lazy<Type> distance =
            new Lazy<Type>( () => LoadType(CoreClassNames.Distance, true));
        public static Type DistanceType { get { return distance.Value; } }

        /// <summary>
        /// The two exception types load without the throw flag, so these properties can return
        /// null, and the TryThrow methods then fall back to a plain Exception.
        /// </summary>
        private static readonly Lazy<Type> ranorexException =
            new Lazy<Type>( () => LoadType(CoreClassNames.RanorexException));
        public static Type RanorexExceptionType { get { return ranorexException.Value; } }

        private static readonly Lazy<Type> xmlDocException =
            new Lazy<Type>( () => LoadType(CoreClassNames.XmlDocException));
        public static Type XmlDocExceptionType { get { return xmlDocException.Value; } }

        /// <summary>
        /// One parse delegate per type, so the reflection lookup in Parse runs only once for each
        /// type.
        /// </summary>
        private static readonly ConcurrentDictionary<Type, Func<string, object>> parseDelegates = new ConcurrentDictionary<Type, Func<string, object>>();
        #endregion Dynamic types

        #region Type helper methods

        #region ParsingTypes
        /// <summary>
        /// Binds a static method that takes a single string: ParseReturningObject for value types,
        /// Parse otherwise. Delegate.CreateDelegate can bind Func&lt;string, object&gt; only to a
        /// method with a reference return type, which is why value types need a method that returns
        /// object. The method may be public or non-public.
        /// </summary>
        public static object Parse(Type t, string value)
        {
            Func<string, object> parse;
            // Two threads can both miss here and each build a delegate; the indexer assignment
            // lets the later one replace the earlier.
            if (!parseDelegates.TryGetValue(t, out parse))
            {
                var methodName = t.IsValueType ? "ParseReturningObject" : "Parse";
                var mi = t.GetMethod(methodName, BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic, null, new Type[] { typeof(string) }, null);
                // A type without a matching method fails with InvalidOperationException naming
                // both the method and the type.
                if (mi == null)
                {
                    throw new InvalidOperationException("Could not generate methodInfo object for " + methodName + " of class " + t.FullName);
                }

                parse = (Func<string, object>)Delegate.CreateDelegate(typeof(Func<string, object>), mi);

                parseDelegates[t] = parse;
            }

            return parse.Invoke(value);
        }
        #endregion ParsingTypes

        #region CompareType
        /// <summary>
        /// Each check reads the matching Type property and so forces its load, which throws if that
        /// Ranorex.Core type cannot be resolved.
        /// </summary>
        public static bool IsDuration(Type targetType) { return targetType == DurationType; }
        public static bool IsLocation(Type targetType) { return targetType == LocationType; }
        public static bool IsCompressedImage(Type targetType) { return targetType == CompressedImageType; }
        public static bool IsDistance(Type targetType) { return targetType == DistanceType; }
        public static bool IsReportLevel(Type targetType) { return targetType == ReportLevelType; }
        public static bool IsImagingFindOptions(Type targetType) { return targetType == ImagingFindOptionsType; }
        public static bool IsValidateOptions(Type targetType) { return targetType == ValidateOptionsType; }
        public static bool IsGestureDirection(Type targetType) { return targetType == GestureDirectionType; }
        #endregion CompareType

        #region util
        /// <summary>
        /// The ToString(string, IFormatProvider) overload is looked up by reflection on every call
        /// and invoked on the given instance.
        /// </summary>
        public static string ImagingFindOptionsToString(string formatString, IFormatProvider ifp, object imageFindOptionsInstance)
        {
            return (string) ImagingFindOptionsType.GetMethod(
                "ToString",
                new []{typeof(string),typeof(IFormatProvider)}).Invoke(imageFindOptionsInstance, new object[] { formatString, ifp });
        }

        /// <summary>
        /// Always throws. When RanorexException resolved, Activator builds it through a constructor
        /// matching (string, Exception); otherwise a plain Exception with the same message and
        /// inner exception is thrown.
        /// </summary>
        public static void TryThrowRxException(string errorMsg, Exception innerexception)
        {
            throw RanorexExceptionType != null ?
                (Exception)Activator.CreateInstance(RanorexExceptionType, errorMsg, innerexception) :
                new Exception(errorMsg, innerexception);
        }

        public static void TryThrowXmlDocException(string errorMsg, Exception innerexception)
        {
            throw XmlDocExceptionType != null ?
                (Exception)Activator.CreateInstance(XmlDocExceptionType, errorMsg, innerexception) :
                new Exception(errorMsg, innerexception);
        }

        /// <summary>
        /// Same fallback, using the message-only constructor.
        /// </summary>
        public static void TryThrowXmlDocException(string errorMsg)
        {
            throw XmlDocExceptionType != null ?
                (Exception) Activator.CreateInstance(XmlDocExceptionType, errorMsg) :
                new Exception(errorMsg);
        }
        #endregion util

        /// <summary>
        /// Requires an exact type match, so an instance of a subclass is rejected. A null instance
        /// fails CheckNotNull before the type is compared.
        /// </summary>
        private static void CheckType(object instanceToCheck, Type expectedType)
        {
            instanceToCheck.CheckNotNull("instanceToCheck");

            if (instanceToCheck.GetType() != expectedType)
            {
                throw new InvalidOperationException("Invalid type. Expected: " + expectedType.FullName + ", got: " + instanceToCheck.GetType().FullName);
            }
        }

        /// <summary>
        /// Trimming makes " Ranorex.Duration, Ranorex.Core " and "Ranorex.Duration, Ranorex.Core"
        /// share one cache entry. A cached null still throws when the caller asks for throwing,
        /// matching what LoadTypeImpl would do.
        /// </summary>
        internal static Type LoadType(string typeString, bool throwIfTypeNotfound = false)
        {
            typeString = typeString.Trim();
            Type result;
            if (typeCache.TryGetValue(typeString, out result))
            {
                if (throwIfTypeNotfound && result == null)
                    throw new ArgumentException("LoadType failed for " + typeString + ".");

                return result;
            }

            var throwIfErrorCapture = throwIfTypeNotfound;
            // GetOrAdd can run the factory more than once under contention but stores only one
            // result. When the factory throws, nothing is cached, so a later call searches again.
            return typeCache.GetOrAdd(typeString, s => LoadTypeImpl(s, throwIfErrorCapture));
        }

        /// <summary>
        /// Because &amp;&amp; binds tighter than ||, this is true either for a namespace starting
        /// with "Ranorex" and no public key token, or for any namespace whose token equals one of
        /// the three Ranorex tokens.
        /// </summary>
        internal static bool IsRanorexType(TypeAssemblyQualifiedName fullTypeName)
        {
            if (fullTypeName.Namespace.StartsWith("Ranorex") && string.IsNullOrEmpty(fullTypeName.PublicKeyToken) ||
                RanorexEnvironment.StaticRanorexTokenString == fullTypeName.PublicKeyToken ||
                RanorexEnvironment.StaticRanorexSelfTestTokenString == fullTypeName.PublicKeyToken ||
                RanorexEnvironment.StaticRanorexBetaTokenString == fullTypeName.PublicKeyToken)
            {
                return true;
            }

            return false;
        }

        private static Type LoadTypeImpl(string typeString, bool throwIfTypeNotfound)
        {
            Type result = null;

            if (TypeAssemblyQualifiedName.IsSupportedAssemblyQualifiedName(typeString))
            {
                var fullTypeName = new TypeAssemblyQualifiedName(typeString);
                // For System types, the first loaded assembly whose short name matches is
                // searched, and the loop stops there even if the type is not found. If that search
                // finds nothing, every loaded assembly is tried and the first hit wins.
                if (fullTypeName.Namespace.StartsWith("System"))
                {
                    var assemblies = AppDomain.CurrentDomain.GetAssemblies();
                    foreach (var ass in assemblies)
                    {
                        var assName = ass.GetName();
                        if (assName == null || assName.Name != fullTypeName.AssemblyShortName)
                            continue;

                        result = ass.GetType(fullTypeName.FullTypeName);
                        break;
                    }

                    if (result == null)
                        foreach (var ass in assemblies)
                        {
                            result = ass.GetType(fullTypeName.FullTypeName);
                            if (result != null)
                                break;
                        }
                }

                // The name is rewritten to the four-part RanorexEnvironment version and token, so
                // a name carrying another version or token is loaded against these values.
                if (IsRanorexType(fullTypeName))
                {
                    fullTypeName = fullTypeName.WithNewVersionAndToken(RanorexEnvironment.RanorexVersion.ToString(4), RanorexEnvironment.RanorexTokenString);
                }

                // Reached for non-System types and for System types not found above. If
                // Assembly.Load fails, the error is swallowed and Type.GetType gets only the type
                // name, which searches the calling assembly and mscorlib.
                if (result == null)
                {
                    Assembly assembly;
                    try
                    {
                        assembly = Assembly.Load(fullTypeName.AssemblyName);
                    }
                    catch (Exception)
                    {
                        assembly = null;
                    }

                    if (assembly != null)
                    {
                        result = assembly.GetType(fullTypeName.FullTypeName);
                    }
                    else
                    {
                        result = Type.GetType(fullTypeName.FullTypeName);
                    }
                }
            }
            else
            {
                // Strings that TypeAssemblyQualifiedName does not accept are passed to
                // Type.GetType unchanged.
                result = Type.GetType(typeString);
            }

            if (throwIfTypeNotfound && result == null)
                throw new ArgumentException("LoadType failed for " + typeString + ".");

            return result;
        }
        #endregion Type helper methods

        /// <summary>
        /// Holds an instance of the Ranorex.Core compressed image type as object and reaches all of
        /// its members by reflection. The image, string and byte-array constructors create the
        /// instance through a public or non-public constructor that matches the single argument.
        /// Every constructor checks that the instance has exactly CompressedImageType.
        /// </summary>
        internal class CompressedImageObject
        {
            public object Inst { get; private set; }

            public CompressedImageObject(Image image)
            {
                object instance = Activator.CreateInstance(CompressedImageType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { image }, null);
                CheckType(instance, CompressedImageType);
                Inst = instance;
            }

            public CompressedImageObject(object compressedImageInstance)
            {
                CheckType(compressedImageInstance, CompressedImageType);
                Inst = compressedImageInstance;
            }

            public CompressedImageObject(string value)
            {
                object instance = Activator.CreateInstance(CompressedImageType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { value }, null);
                CheckType(instance, CompressedImageType);
                Inst = instance;
            }

            public CompressedImageObject(byte[] data)
            {
                object instance = Activator.CreateInstance(CompressedImageType, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new object[] { data }, null);
                CheckType(instance, CompressedImageType);
                Inst = instance;
            }

            public Bitmap Image
            {
                // The Image property is looked up by name on every read, and the cast fails if its
                // value is not a Bitmap.
                get { return (Bitmap)CompressedImageType.GetProperty("Image").GetValue(Inst, null); }
            }

            /// <summary>
            /// The delegate is built on the first IsPng call and reused afterwards. If no static
            /// IsPng(byte[]) exists, CreateDelegate receives null and throws.
            /// </summary>
            private static readonly Lazy<Func<byte[], bool>> isPngDel = new Lazy<Func<byte[], bool>>(() =>
            {
                var methodInfo = CompressedImageType.GetMethod("IsPng", BindingFlags.Public | BindingFlags.Static | BindingFlags.NonPublic, null, new[] { typeof(byte[]) }, null);
                return (Func<byte[], bool>)Delegate.CreateDelegate(typeof(Func<byte[], bool>), methodInfo);
            });

            public static bool IsPng(byte[] data)
            {
                return isPngDel.Value(data);
            }

            public string ToBase64String()
            {
                // The empty Type array selects the parameterless ToBase64String overload.
                return (string)CompressedImageType.GetMethod("ToBase64String", new Type[] { }).Invoke(Inst, null);
            }
        }
    }
}
