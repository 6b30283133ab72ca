namespace Ranorex.Libs.LightInject
{
    using System;

    internal class GenericMappingResult
    {
        public GenericMappingResult(Type[] mappedArguments)
        {
            MappedArguments = mappedArguments;
        }

        /// <summary>
        /// Null when the implementing type's parameters cannot be filled from the service type.
        /// </summary>
        public Type[] MappedArguments { get; }

        public bool IsValid => MappedArguments != null;
    }
}
