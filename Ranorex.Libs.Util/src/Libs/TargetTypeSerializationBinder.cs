using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Ranorex.Libs
{
    /// <summary>
    /// Restricts a value serialized for a target type to the types such a value consists of: the target type and
    /// types derived from it, the other types of the target type's assembly (unless that is a framework assembly),
    /// primitives, strings, enums, structures, and arrays and generic collections of these. Any other type fails
    /// the deserialization.
    /// </summary>
    internal sealed class TargetTypeSerializationBinder : SerializationBinder
    {
        readonly Type targetType;

        public TargetTypeSerializationBinder(Type targetType)
        {
            this.targetType = targetType;
        }

        public override Type BindToType(string assemblyName, string typeName)
        {
            var type = Type.GetType(typeName + ", " + assemblyName);
            if (type == null || !IsPartOfTargetType(type))
            {
                throw new SerializationException("The type '" + typeName + "' is not allowed in a value of type '" + targetType + "'.");
            }
            return type;
        }

        private bool IsPartOfTargetType(Type type)
        {
            if (type.IsArray)
            {
                return IsPartOfTargetType(type.GetElementType());
            }
            if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
            {
                return type.GetGenericArguments().All(IsPartOfTargetType);
            }
            return type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string)
                || targetType.IsAssignableFrom(type)
                || (type.Assembly == targetType.Assembly && !targetType.Assembly.GlobalAssemblyCache);
        }
    }
}
