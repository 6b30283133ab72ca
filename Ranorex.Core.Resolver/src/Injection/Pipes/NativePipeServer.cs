#pragma warning disable 1591 // XML Comments
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;

namespace Ranorex.Core.Injection.Pipes
{
    /// <summary>
    /// Server side of the native pipe inside the injected process; its pipe is named
    /// <see cref="PipeNamePrefix"/> followed by the process id.
    /// </summary>
    internal static class NativePipeServer
    {
        internal const string PipeNamePrefix = "RxNativePipe_";

        static readonly object startLock = new object();
        static bool started;

        /// <summary>
        /// Starts serving the objects of <see cref="DotNetThingySingletonReference"/> on this process's
        /// pipe, once per process. Each client connection is served on its own thread: a request is
        /// a NUL-separated command ("Ping", "CallMethod" handle method args..., "DisposeHandle"
        /// handle), framed as <see cref="PipeMessageFraming"/> frames it; the answer is "OK",
        /// "OK\0payload" or "ERROR\0" and the remote exception text.
        /// </summary>
        internal static void EnsureStarted()
        {
            lock (startLock)
            {
                if (started)
                    return;
                var pipeName = PipeNamePrefix + System.Diagnostics.Process.GetCurrentProcess().Id;
                new Thread(() => AcceptLoop(pipeName)) { IsBackground = true, Name = pipeName }.Start();
                started = true;
            }
        }

        static void AcceptLoop(string pipeName)
        {
            while (true)
            {
                var pipe = new NamedPipeServerStream(pipeName, PipeDirection.InOut,
                    NamedPipeServerStream.MaxAllowedServerInstances, PipeTransmissionMode.Byte);
                try
                {
                    pipe.WaitForConnection();
                }
                catch (IOException e)
                {
                    PipeDiag.Log("SERVER accept failed on " + pipeName + ": " + e.Message);
                    pipe.Dispose();
                    continue;
                }
                new Thread(() => Serve(pipe)) { IsBackground = true }.Start();
            }
        }

        static void Serve(NamedPipeServerStream pipe)
        {
            using (pipe)
            {
                try
                {
                    string request;
                    while ((request = Read(pipe)) != null)
                        Write(pipe, Dispatch(request.Split('\0')));
                }
                catch (IOException)
                {
                    // the client went away
                }
            }
        }

        internal static string Dispatch(string[] command)
        {
            try
            {
                switch (command[0])
                {
                    case "Ping":
                        return "OK";
                    case "CallMethod":
                        return CallMethod(DotNetThingySingletonReference.GetObject(command[1]), command[2], command.Skip(3).ToArray());
                    case "DisposeHandle":
                        DotNetThingySingletonReference.ReleaseHandle(command[1]);
                        return "OK";
                    default:
                        throw new NotSupportedException("Unknown command: " + command[0]);
                }
            }
            catch (TargetInvocationException e) when (e.InnerException != null)
            {
                return "ERROR\0" + RemoteExceptionReconstructor.Encode(e.InnerException);
            }
            catch (Exception e)
            {
                return "ERROR\0" + RemoteExceptionReconstructor.Encode(e);
            }
        }

        /// <summary>
        /// Calls the public or interface method of that name and argument count whose arguments
        /// decode from their text; a proxy's liveness check ("Ping") needs no method.
        /// </summary>
        static string CallMethod(object target, string methodName, string[] args)
        {
            var type = target.GetType();
            var methods = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .Concat(type.GetInterfaces().SelectMany(i => i.GetMethods()))
                .Where(m => m.Name == methodName && m.GetParameters().Length == args.Length);
            foreach (var method in methods)
            {
                var parameters = method.GetParameters();
                var values = new object[args.Length];
                var decoded = true;
                for (var i = 0; i < args.Length && decoded; i++)
                    decoded = TryDecode(args[i], parameters[i].ParameterType, out values[i]);
                if (decoded)
                    return Encode(method.Invoke(target, values));
            }
            if (methodName == "Ping" && args.Length == 0)
                return "OK";
            throw new MissingMethodException(type.FullName, methodName);
        }

        static bool TryDecode(string text, Type type, out object value)
        {
            value = null;
            var underlying = Nullable.GetUnderlyingType(type);
            if (text == "null")
                return !type.IsValueType || underlying != null;
            type = underlying ?? type;
            try
            {
                if (type == typeof(string) || type == typeof(object))
                    value = text;
                else if (type.IsEnum)
                    value = Enum.Parse(type, text);
                else if (type == typeof(Guid))
                    value = new Guid(text);
                else if (typeof(IConvertible).IsAssignableFrom(type))
                    value = Convert.ChangeType(text, type, CultureInfo.InvariantCulture);
                else
                    return false;
                return true;
            }
            catch (Exception e) when (e is FormatException || e is OverflowException || e is ArgumentException)
            {
                return false;
            }
        }

        /// <summary>
        /// A remotable result stays in this process under a new handle, which the client's nested
        /// proxy calls; other results travel as text.
        /// </summary>
        static string Encode(object result)
        {
            if (result == null)
                return "OK";
            if (result is MarshalByRefObject)
                return "OK\0HANDLE\0" + DotNetThingySingletonReference.AddHandle(result);
            if (result is string || result is Enum)
                return "OK\0" + result;
            return "OK\0" + Convert.ToString(result, CultureInfo.InvariantCulture);
        }

        static string Read(Stream pipe)
        {
            var prefix = ReadAll(pipe, 4);
            if (prefix == null)
                return null;
            var body = ReadAll(pipe, BitConverter.ToInt32(prefix, 0));
            return body == null ? null : Encoding.UTF8.GetString(body);
        }

        static byte[] ReadAll(Stream pipe, int count)
        {
            if (count < 0)
                return null;
            var result = new byte[count];
            for (var offset = 0; offset < count;)
            {
                var read = pipe.Read(result, offset, count - offset);
                if (read == 0)
                    return null;
                offset += read;
            }
            return result;
        }

        static void Write(Stream pipe, string message)
        {
            var body = Encoding.UTF8.GetBytes(message);
            pipe.Write(BitConverter.GetBytes(body.Length), 0, 4);
            pipe.Write(body, 0, body.Length);
            pipe.Flush();
        }
    }
}
