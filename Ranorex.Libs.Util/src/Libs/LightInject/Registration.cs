/*
 * A service type together with the implementing type and the factory used to produce it.
 */
namespace Ranorex.Libs.LightInject
{
    using System;

    internal class Registration
    {
        public Type ServiceType { get; set; }

        public Type ImplementingType { get; set; }

        public Func<IServiceFactory, object> FactoryExpression { get; set; }
    }
}
