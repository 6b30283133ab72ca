/*
 * Configures ValueConverterBase from Object to Object with the target value and both results set
 * to null.
 */
using System;

namespace Ranorex.Mvvm.Converters
{
    public sealed class ObjectToObjectConverter:ValueConverterBase<Object, Object>
    {
        public ObjectToObjectConverter()
        {
            TargetValue = null;
            ConvertedWhenEqual = null;
            ConvertedOtherwise = null;
        }
    }
}
