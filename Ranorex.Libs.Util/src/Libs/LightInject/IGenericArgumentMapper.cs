/*
 * Maps a generic service type onto an open generic implementing type.
 */
namespace Ranorex.Libs.LightInject
{
    using System;

    internal interface IGenericArgumentMapper
    {
        GenericMappingResult Map(Type genericServiceType, Type openGenericImplementingType);
    }
}
