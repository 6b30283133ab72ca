/*
 * Holds the constructor chosen for an implementing type, together with its constructor
 * dependencies and its property dependencies.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Collections.Generic;
    using System.Reflection;

    internal class ConstructionInfo
    {
        public Type ImplementingType { get; set; }

        public ConstructorInfo Constructor { get; set; }

        /// <summary>
        /// Filled in parameter order, which Construct relies on when it builds the argument array.
        /// </summary>
        public List<ConstructorDependency> ConstructorDependencies { get; } = new List<ConstructorDependency>();

        public List<PropertyDependency> PropertyDependencies { get; } = new List<PropertyDependency>();
    }
}
