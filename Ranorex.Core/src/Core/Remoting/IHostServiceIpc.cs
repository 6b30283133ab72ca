using System;
using System.Threading.Tasks;

namespace Ranorex.Core.Remoting
{
    /// <summary>
    /// Handler interface that provides methods invokable via json-rpc for .NET object instantiation, property accesses and method calls.
    /// </summary>
    internal interface IHostServiceIpc
    {
        /// <summary>
        /// Creates an instance of the specified .NET type with the given constructor arguments.
        /// </summary>
        /// <param name="assemblyQualifiedName">Specifies the type to instantiate.</param>
        /// <param name="args">Constructor arguments to use. Each byte array is a MessagePack representation of a constructor argument.</param>
        /// <returns>Guid handle of the .NET object created.</returns>
        Task<Guid> CreateInstanceAsync(string assemblyQualifiedName, byte[][] args);

        /// <summary>
        /// Calls the specified instance method of the .NET object with the given method arguments.
        /// </summary>
        /// <param name="handle">Object handle of the .NET object. It represents the `this` object of the method call.</param>
        /// <param name="methodName">Specifies the method to invoke.</param>
        /// <param name="args">Method arguments to use. Each byte array is a MessagePack representation of a method argument.</param>
        /// <returns>MessagePacked method return value as a byte array.</returns>
        Task<byte[]> CallMethodAsync(Guid handle, string methodName, byte[][] args);

        /// <summary>
        /// Returns the instance property of the .NET object.
        /// </summary>
        /// <param name="handle">Object handle of the .NET object. Specifies the object the property should be returned from.</param>
        /// <param name="propertyName">Specifies the name of the property.</param>
        /// <returns>The property value as a byte array which is a MessagePacked representation of the property value.</returns>
        Task<byte[]> GetPropertyAsync(Guid handle, string propertyName);

        /// <summary>
        /// Release the object with the specified handle from the object pool so it can be garbage collected.
        /// </summary>
        /// <param name="handle">Object handle of the .NET object. Specifies the object to release.</param>
        Task DisposeHandleAsync(Guid handle);

        /// <summary>
        /// RPC call to check if the connection is still functional.
        /// </summary>
        /// <returns>True if it is still functional.</returns>
        Task<bool> PingAsync();
    }
}
