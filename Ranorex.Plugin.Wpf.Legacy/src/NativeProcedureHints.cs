using Ranorex.Plugin.Wpf.Common;
using System;
using System.Globalization;
using System.Linq;

namespace Ranorex.Plugin.Wpf
{
    /// <summary>
    /// Contains the needed info of a dependency property to access it
    /// </summary>
    [Serializable]
    internal struct WpfPropertyDescription
    {
        /// <param name="name">The property name</param>
        /// <param name="wpfType">The type of the property</param>
        /// <param name="readOnly">Specifies if the property is read-only</param>
        /// <param name="type">Property type</param>
        public WpfPropertyDescription(string name, WpfType wpfType, bool readOnly, WpfPropertyType type)
        {
            Name = name;
            WpfType = wpfType;
            ReadOnly = readOnly;
            PropertyType = type;
        }

        /// <summary> The property name </summary>
        public string Name { get; }

        /// <summary>The type of the property</summary>
        public WpfType WpfType { get; }

        /// <summary> Signals whether the property is read only </summary>
        public bool ReadOnly { get; }

        /// <summary> The kind of the property </summary>
        public WpfPropertyType PropertyType { get; }

        /// <summary> String representation </summary>
        public override string ToString()
            => Name + ":" + WpfType.ToString() + ";ReadOnly " + ReadOnly.ToString();

        /// <summary> Whether this object is equal to another one </summary>
        public override bool Equals(object obj)
        {
            // The "as" to a nullable struct yields null for any other type and for null, so the
            // next line rejects both without throwing.
            var other = obj as WpfPropertyDescription?;

            if (other is null) return false;

            return other.Value.Name == Name && other.Value.WpfType == WpfType && other.Value.ReadOnly == ReadOnly && other.Value.PropertyType == PropertyType;
        }

        /// <summary> Hashcode value </summary>
        public override int GetHashCode()
        {
            // This is the 17/23 multiply-and-add pattern, folding the fields in the same order
            // Equals checks them. Multiplication may overflow, which wraps silently in the default
            // unchecked context. A null Name contributes 0, matching Equals, which treats two null
            // names as equal.
            return
                (((17 * 23 + (Name == null ? 0 : Name.GetHashCode()))
                    * 23 + WpfType.GetHashCode())
                    * 23 + ReadOnly.GetHashCode())
                    * 23 + PropertyType.GetHashCode();
        }
    }

    /// <summary>
    /// Contains the needed info of a method arg to access it
    /// </summary>
    [Serializable]
    internal struct WpfArgumentInfo
    {
        /// <summary>
        /// Create an WpfArgumentInfo instance for an argument of the given name and type
        /// </summary>
        /// <param name="name">The argument name</param>
        /// <param name="type">The argument type</param>
        public WpfArgumentInfo(string name, WpfType type)
        {
            // A null name throws at construction, so Name is non-null except on
            // default(WpfArgumentInfo).
            Name = name.CheckNotNull(nameof(name));
            Type = type;
        }

        /// <summary>
        /// The arg name
        /// </summary>
        public string Name { get; }

        /// <summary>
        /// The type of the arg
        /// </summary>
        public WpfType Type { get; }

        /// <summary>Whether this object is equal to another one</summary>
        public override bool Equals(object obj)
            => obj is WpfArgumentInfo argInfo && argInfo.Name == Name && argInfo.Type == Type;

        /// <summary>Hashcode value</summary>
        public override int GetHashCode()
            => HashHelper.HashCode(Name, Type);
    }

    /// <summary>
    /// Contains the needed info of a method to access it
    /// </summary>
    [Serializable]
    internal struct WpfMethodInfo
    {
        /// <summary>
        /// Creat an instance of WpfMethodInfo
        /// </summary>
        /// <param name="name">The methods name</param>
        /// <param name="resultType">The method return type</param>
        /// <param name="arguments">The method parameter types</param>
        public WpfMethodInfo(string name, WpfType resultType, params WpfArgumentInfo[] arguments)
        {
            // A null name or argument array is rejected. An empty array is accepted and means a
            // method with no parameters.
            Name = name.CheckNotNull(nameof(name));
            ResultType = resultType;
            Arguments = arguments.CheckNotNull(nameof(arguments));
        }

        /// <summary> The method name </summary>
        public string Name { get; }

        /// <summary>The return type of the method</summary>
        public WpfType ResultType { get; }

        /// <summary> The types of the method's parameters</summary>
        public WpfArgumentInfo[] Arguments { get; }

        /// <summary>String representation</summary>
        public override string ToString()
            => string.Format(CultureInfo.InvariantCulture, "{0}: ({1}) -> {2}", Name, string.Join(",", Arguments.Select(x => x.Type.ToString()).ToArray()), ResultType);

        /// <summary>Whether this object is equal to another one</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is WpfMethodInfo other)) return false;

            // This delegates to the typed Equals overload. Equality is symmetric, so swapping
            // receiver and argument gives the same result.
            return other.Equals(this);
        }

        /// <summary>Whether this object is equal to another one</summary>
        public bool Equals(WpfMethodInfo other)
        {
            // Arguments are compared element by element in order, using WpfArgumentInfo.Equals, so
            // the same types in a different order are unequal. Arguments is never null here
            // because the constructor rejects null, but a default(WpfMethodInfo) has null
            // Arguments and would throw.
            return other.Name == Name
                && other.ResultType == ResultType
                && other.Arguments.SequenceEqual(Arguments);
        }

        /// <summary>hashcode value</summary>
        public override int GetHashCode()
            => HashHelper.HashCode(Name, ResultType);
    }

    /// <summary>
    /// Contains the needed info of a type to be able to invoke remote procedures on it
    /// </summary>
    [Serializable]
    internal struct WpfTypeInfo : IEquatable<WpfTypeInfo>
    {
        /// <summary>
        /// Create an instance of WpfTypeInfo
        /// </summary>
        /// <param name="lineage">The type's lineage of all involved assemblies and class hierarchies</param>
        /// <param name="staticProperties">The dependency property descriptions</param>
        /// <param name="methods">The method descriptions</param>
        public WpfTypeInfo(TypeLineage lineage, WpfPropertyDescription[] staticProperties, WpfMethodInfo[] methods)
        {
            // All three inputs must be non-null so that ToString and Equals can enumerate the
            // arrays. Empty arrays are allowed.
            TypeLineage = lineage.CheckNotNull(nameof(lineage));
            Properties = staticProperties.CheckNotNull(nameof(staticProperties));
            Methods = methods.CheckNotNull(nameof(methods));
        }

        /// <summary> The type's lineage </summary>
        public TypeLineage TypeLineage { get; private set; }

        /// <summary> The information about accessable dependency properties</summary>
        public WpfPropertyDescription[] Properties { get; private set; }

        /// <summary>The information about accessable methods</summary>
        public WpfMethodInfo[] Methods { get; private set; }

        /// <summary>
        /// String representation 
        /// </summary>
        public override string ToString()
            => string.Format(
                 CultureInfo.InvariantCulture,
                 "WpfTypeInfo{{Type:{0},DependencyProperties:{1},Methods:{2}}}",
                 TypeLineage,
                 string.Join(";", Properties.Select(x => x.ToString()).ToArray()),
                 string.Join(";", Methods.Select(x => x.ToString()).ToArray()));

        /// <summary>Whether this object is equal to another one</summary>
        public override bool Equals(object obj)
        {
            if (!(obj is WpfTypeInfo other)) return false;

            // This delegates to the typed Equals overload on the unboxed copy.
            return other.Equals(this);
        }

        /// <summary>Whether this object is equal to another one</summary>
        public bool Equals(WpfTypeInfo other)
        {
            // Properties must match in the same order, but Methods are compared as sets, so
            // reordering methods keeps two infos equal. Duplicate methods collapse in the set, so
            // arrays that differ only in repeated entries also compare equal.
            return other.TypeLineage.Equals(TypeLineage)
                && other.Properties.SequenceEqual(Properties)
                && Methods.ToSet().SetEquals(other.Methods);
        }

        /// <summary>Hashcode value</summary>
        public override int GetHashCode()
            => TypeLineage.GetHashCode();
    }

    /// <summary>
    /// Represents not remotable proxy 
    /// </summary>
    [Serializable]
    internal struct WpfUnremoteable
    {
        /// <summary>String representation</summary>
        public override string ToString()
            => "(value not remoteable)";
    }

    /// <summary>
    /// Contains the error information in case of an operation failed
    /// </summary>
    [Serializable]
    internal struct WpfError
    {
        /// <summary>
        /// The error that lead to the failure 
        /// </summary>
        public WpfErrorCase Error { get; set; }

        /// <summary>
        /// An optinal exception that died with the error
        /// </summary>
        public Exception ExceptionObj { get; set; }

        /// <summary>
        /// Optional additional error message
        /// </summary>
        public string Message { get; set; }

        /// <summary>
        /// Throw a typed <see cref="WpfRemotingException"/> with an inner <see cref="Exception"/>
        ///  if a corresponding instance of this type
        /// </summary>
        /// <exception cref="WpfRemotingException"></exception>
        public void Check()
        {
            // Every branch throws, including the default, so calling Check always ends in a
            // WpfRemotingException. Only call it once a failure has been established.
            switch (Error)
            {
                case WpfErrorCase.UnknownWindowsHandle:
                    // Message is appended as is. A null Message concatenates as empty, leaving the
                    // text with a trailing space.
                    throw new WpfRemotingException("WPF application does not own the specified HWND. " + Message);

                case WpfErrorCase.UnknownHandle:
                    throw new WpfRemotingException("WPF remoting handle is invalid. " + Message);

                case WpfErrorCase.UnknownProperty:
                    throw new WpfRemotingException("Instance does not have the requested Property. " + Message);

                case WpfErrorCase.UnknownMethod:
                    throw new WpfRemotingException("Instance does not have the requested Method. " + Message);

                case WpfErrorCase.NotAnInputElement:
                    throw new WpfRemotingException("Target is not an input element. " + Message);

                case WpfErrorCase.NoElementFound:
                    throw new WpfRemotingException("HitTest did not find any element. " + Message);

                case WpfErrorCase.InvalidApplicationState:
                    throw new WpfRemotingException("WPF application is in an invalid state. " + Message);

                // Only this case passes ExceptionObj as the inner exception. For the other cases
                // any attached exception is dropped from the thrown one.
                case WpfErrorCase.UnexpectedException:
                    throw new WpfRemotingException("Unexpected exception during operation. " + Message, ExceptionObj);

                // Unlisted values, including the enum's zero value if it has no named case, fall
                // here. They get the generic message, and Message is not used.
                default:
                    throw new WpfRemotingException();
            }
        }

        /// <summary>String representation</summary>
        public override string ToString()
            => "Error { " + Error.ToString() + (ExceptionObj == null ? string.Empty : ", " + ExceptionObj?.ToString()) + " }";
    }

    /// <summary>
    /// Message error exception
    /// </summary>
    [Serializable]
    internal class WpfRemotingException : Exception
    {
        /// <summary>
        /// Create an instance of WpfRemotingException
        /// </summary>
        public WpfRemotingException()
            : base("Remoting operation on WPF object failed.") { }

        /// <summary>
        /// Create an instance of WpfRemotingException
        /// </summary>
        /// <param name="message">An additional error message</param>
        public WpfRemotingException(string message)
            : base(message) { }

        /// <summary>
        /// Create an instance of WpfRemotingException
        /// </summary>
        /// <param name="message">An additional error message</param>
        /// <param name="innerException">The inner exception that died with this one</param>
        public WpfRemotingException(string message, Exception innerException)
            : base(message, innerException) { }

        /// <summary>
        /// Serialization constructor
        /// </summary>
        protected WpfRemotingException(System.Runtime.Serialization.SerializationInfo info, System.Runtime.Serialization.StreamingContext context)
            : base(info, context) { }
    }
}
