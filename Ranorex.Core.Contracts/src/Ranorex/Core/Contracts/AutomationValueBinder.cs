using System;
using System.Linq;
using System.Runtime.Serialization;

namespace Ranorex.Core.Contracts
{
	/// <summary>
	/// Restricts the serialized value of an automation argument or result to the types such values have:
	/// primitives, strings, enums, structures, arrays and generic collections of these, and the types of this
	/// assembly and of the assemblies registered for remote automation. Any other type fails the deserialization.
	/// </summary>
	internal sealed class AutomationValueBinder : SerializationBinder
	{
		public override Type BindToType(string assemblyName, string typeName)
		{
			var type = KnownTypesResolver.FindType(typeName) ?? Type.GetType(typeName + ", " + assemblyName);
			if (type == null || !IsAutomationValueType(type))
				throw new SerializationException("The type '" + typeName + "' is not allowed as an automation value.");
			return type;
		}

		private static bool IsAutomationValueType(Type type)
		{
			if (type.IsArray)
				return IsAutomationValueType(type.GetElementType());

			if (type.IsGenericType && type.Namespace == "System.Collections.Generic")
				return type.GetGenericArguments().All(IsAutomationValueType);

			return type.IsPrimitive || type.IsEnum || type.IsValueType || type == typeof(string)
				|| type.Assembly == typeof(AutomationValueBinder).Assembly
				|| KnownTypesResolver.FindType(type.FullName) == type;
		}
	}
}
