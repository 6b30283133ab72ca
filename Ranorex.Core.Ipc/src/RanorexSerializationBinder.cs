using Newtonsoft.Json.Serialization;
using Ranorex.Core.Contracts;
using System;

namespace Ranorex.Core.Ipc
{
    /// <summary>
    ///  Json serialization binder that resolves types through the registry of known types
    ///  before falling back to the default binder.
    /// </summary>
    public class RanorexSerializationBinder : ISerializationBinder
    {
        public void BindToName(Type serializedType, out string assemblyName, out string typeName)
        {
            assemblyName = serializedType.Assembly.GetName().Name;
            typeName = serializedType.FullName;
        }

        public Type BindToType(string assemblyName, string typeName)
        {
            var customTypeAlreadyAvailable = KnownTypesResolver.FindType(typeName);
            if (customTypeAlreadyAvailable != null)
            {
                return customTypeAlreadyAvailable;
            }

            return new DefaultSerializationBinder().BindToType(assemblyName, typeName);
        }
    }
}
