using System.Diagnostics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Serialization;
using System;

namespace Ranorex.Core.License
{
    /// <summary>
    /// A class using this as it's base, cannot be instantiated from code not
    /// belonging to the same assembly.
    /// </summary>
    [Serializable]
    public abstract class RestrictedBool<T> : ISerializable
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public RestrictedBool()
        {
            var stack = new StackTrace();
            var frames = stack.GetFrames();
            if (frames != null)
            {
                foreach (var frame in frames)
                {
                    var mb = frame.GetMethod();
                    var type = mb.DeclaringType;
                    if (type == typeof(T))
                        return; // derived type calling base constructor
                    if (!GetType().IsAssignableFrom(type) && type.Assembly != typeof(LicenseHelper).Assembly)
                        break;
                }
            }
            throw new InvalidOperationException("Instance cannot be created from current context.");
        }

        #region ISerializable Members
        /// <summary>
        /// Deserialization constructor.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        RestrictedBool(SerializationInfo info, StreamingContext context)
        {
            throw new NotSupportedException("Not allowed.");
        }

        public static implicit operator bool(RestrictedBool<T> value)
        {
            return value != null;
        }

        /// <summary>
        /// Custom serialization routine.
        /// </summary>
        /// <param name="info"></param>
        /// <param name="context"></param>
        [System.Security.Permissions.SecurityPermission(
            System.Security.Permissions.SecurityAction.LinkDemand,
            Flags = System.Security.Permissions.SecurityPermissionFlag.SerializationFormatter)]
        public void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            throw new NotSupportedException("Not allowed.");
        }
        #endregion
    }
}
