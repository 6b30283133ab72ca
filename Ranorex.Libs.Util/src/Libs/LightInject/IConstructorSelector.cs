/*
 * Chooses which constructor to use for an implementing type.
 */
namespace Ranorex.Libs.LightInject
{
    using System;
    using System.Reflection;

    internal interface IConstructorSelector
    {
        ConstructorInfo Execute(Type implementingType);
    }
}
