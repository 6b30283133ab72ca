/*
 * Declares three attributes in System.Diagnostics.CodeAnalysis. One is a data-free marker that may
 * repeat on methods, properties, fields, parameters and return values. The other two are parameter
 * attributes that each store one boolean given to the constructor. ReturnValueConditionAttribute
 * allows no repeats, and ParameterValueConditionAttribute is not inherited and, unlike the other
 * two, is not sealed.
 */
using System;
using System.Diagnostics.CodeAnalysis;

namespace System.Diagnostics.CodeAnalysis
{
    [AttributeUsage(AttributeTargets.Method | AttributeTargets.Property | AttributeTargets.Field | AttributeTargets.Parameter | AttributeTargets.ReturnValue, AllowMultiple = true)]
    sealed class AnnotationAttribute : Attribute
    {
        public AnnotationAttribute() { }
    }

    [AttributeUsage(AttributeTargets.Parameter, AllowMultiple = false)]
    sealed class ReturnValueConditionAttribute : Attribute
    {
        public ReturnValueConditionAttribute(bool returnValue)
        {
            ReturnValue = returnValue;
        }
        public bool ReturnValue { get; }
    }

    [AttributeUsage(AttributeTargets.Parameter, Inherited = false)]
    class ParameterValueConditionAttribute : Attribute
    {
        public ParameterValueConditionAttribute(bool parameterValue)
        {
            ParameterValue = parameterValue;
        }

        public bool ParameterValue { get; }
    }
}
