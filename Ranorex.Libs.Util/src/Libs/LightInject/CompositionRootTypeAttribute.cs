/*
 * Assembly-level attribute that can be applied more than once; each instance records one type.
 */
namespace Ranorex.Libs.LightInject
{
    using System;

    [AttributeUsage(AttributeTargets.Assembly, AllowMultiple = true)]
    internal sealed class CompositionRootTypeAttribute : Attribute
    {
        public CompositionRootTypeAttribute(Type compositionRootType)
        {
            CompositionRootType = compositionRootType;
        }

        public Type CompositionRootType { get; }
    }
}
