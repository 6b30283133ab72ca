/*
 * Turns each call on interface T into a string-based call over a pipe-backed transport. Create
 * builds a DispatchProxy for T and attaches the transport, and every interface call then arrives
 * at Invoke. Invoke encodes the arguments, sends the method name and arguments through
 * backing.CallMethod, and decodes the reply string into the method's return type. A reply carrying
 * a handle marker becomes another proxy over a nested transport, so returned interfaces are remote
 * as well. Dispose releases the transport only if the backing owns it.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Ranorex.Core.Injection.Pipes;

namespace Ranorex.Core.Injection
{
    /// <summary>
    /// System.Reflection.DispatchProxy-style proxy for a two-way
    /// <see cref="IPipeBackedProxy"/> pipe transport.
    /// </summary>
    /// <typeparam name="T">The interface.</typeparam>
    public class PipeInterfaceProxy<T> : DispatchProxy, IDisposable
    {
        /// <summary>
        /// Assigned by Create straight after the proxy is built; Invoke, DecodeNestedProxy and
        /// Dispose all go through it.
        /// </summary>
        IPipeBackedProxy backing;

        /// <summary>
        /// Create a type-compliant proxy instance.
        /// </summary>
        /// <param name="backing">The pipe-backed transport.</param>
        public static T Create(IPipeBackedProxy backing)
        {
            // DispatchProxy.Create generates a type that implements T and derives from this class,
            // which is why the cast to this class works.
            object proxy = Create<T, PipeInterfaceProxy<T>>();
            ((PipeInterfaceProxy<T>)proxy).backing = backing;

            return (T)proxy;
        }

        public void Dispose()
        {
            // A backing that does not own its transport is left alone.
            if(null != backing && backing.OwnsTransport)
            {
                (backing as IDisposable)?.Dispose();
            }
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
	        /* liveness check special case */
	        if(targetMethod.Name == "Ping" && targetMethod.GetParameters().Length == 0)
	        {
                // A parameterless Ping sends no arguments and ignores the reply, so any non-void
                // Ping returns true whenever CallMethod returns without throwing.
                backing.CallMethod("Ping", Array.Empty<string>());

		        if(typeof(void) != targetMethod.ReturnType)
		        {
                    return true;
                }

                return null;
	        }

            // A null args array counts as no arguments, and each null argument is sent as the
            // literal "null"; for example (5, null) becomes [Encode(5), "null"].
            string[] encodedArgs = (args ?? Array.Empty<object>())
                .Select(a => a == null ? "null" : PipeMarshalCodec.Encode(a))
                .ToArray();

            var result = backing.CallMethod(targetMethod.Name, encodedArgs);

            // Void methods, a null reply and the text "null" all produce a null result.
            if(targetMethod.ReturnType == typeof(void) || result == null || result == "null")
            {
                return null;
            }

            //nested proxy return type
            if(result.StartsWith("HANDLE\0", StringComparison.Ordinal))
            {
                return DecodeNestedProxy(result, targetMethod.ReturnType);
            }

            return DecodeReturnValue(result, targetMethod.ReturnType);
        }

        private static object DecodeReturnValue(string payload, Type returnType)
        {
            // The codec is tried first; ParseLegacyPrimitive is used only when the codec cannot
            // decode the payload.
            if(PipeMarshalCodec.TryDecode(payload, returnType, out object decoded))
            {
                return decoded;
            }

            //fallback for unknown return types
            return ParseLegacyPrimitive(payload, returnType);
        }

        /// <summary>
        /// Chooses a parse by exact return type and returns the raw string for any type not listed.
        /// Integer types parse with the invariant culture, while double and float use the current
        /// culture.
        /// </summary>
        private static object ParseLegacyPrimitive(string payload, Type returnType)
        {
	        if(typeof(string) == returnType)
	        {
                return payload;
            }           
	        if(typeof(int) == returnType)
	        {
                return int.Parse(payload, CultureInfo.InvariantCulture);
            }
	        if(typeof(bool) == returnType)
	        {
                return bool.Parse(payload);
            }
            if(returnType == typeof(Guid))
            {
                return new Guid(payload);
            }
	        if(typeof(long) == returnType)
	        {
                return long.Parse(payload, CultureInfo.InvariantCulture);
            }
	        if(typeof(double) == returnType)
	        {
                return double.Parse(payload, CultureInfo.CurrentCulture);
            }
	        if(typeof(float) == returnType)
	        {
                return float.Parse(payload, CultureInfo.CurrentCulture);
            }
	        if(typeof(byte) == returnType)
	        {
                return byte.Parse(payload, CultureInfo.InvariantCulture);
            }
	        if(typeof(short) == returnType)
	        {
                return short.Parse(payload, CultureInfo.InvariantCulture);
            }
	        if(returnType != null && returnType.IsEnum)
	        {
                return Enum.Parse(returnType, payload);
            }

            return payload;
        }

        private object DecodeNestedProxy(string payload, Type returnType)
        {
            // Takes the text between the first and second '\0'; "HANDLE\0abc" gives "abc".
            string handle = payload.Split('\0')[1];
            var nestedBacking = backing.CreateNestedProxy(handle);

            // DispatchProxy can only implement interfaces, so other return types cannot be
            // wrapped.
            if(!returnType.IsInterface)
            {
                throw new NotSupportedException($"{nameof(PipeInterfaceProxy<T>)}<{typeof(T).Name}>: nested " +
                                                $"MarshalByRefObject handle result of non-interface return type '{returnType}' " +
                                                $"is not supported (DispatchProxy can only proxy interfaces).");
            }

            // The return type is known only at run time, so the generic proxy is closed over it
            // and its Create is called through reflection.
            var proxyType = typeof(PipeInterfaceProxy<>).MakeGenericType(returnType);
            var createMethod = proxyType.GetMethod("Create", BindingFlags.Public | BindingFlags.Static);
            return createMethod.Invoke(null, new object[] { nestedBacking });
        }
    }
}
