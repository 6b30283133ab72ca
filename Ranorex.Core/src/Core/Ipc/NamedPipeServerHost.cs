using System;
using System.Collections.Concurrent;
using System.IO;
using System.IO.Pipes;
using System.Reflection;
using System.Threading.Tasks;
using MessagePack;
using MessagePack.Resolvers;
using Ranorex.Core.Injection.Pipes;

namespace Ranorex.Core.Ipc
{
    /// <summary>
    /// Server side of the named-pipe transport. It serves a contract type given as
    /// <c>contractType</c>: each request names a method, the host invokes the matching public
    /// member on the hosted instance and writes back the result, the by-ref write-backs and/or an
    /// encoded exception. The invocation is in-process and values travel as MessagePack payloads.
    /// </summary>
    internal sealed class NamedPipeServerHost : IDisposable
    {
        private readonly string pipeName;
        private readonly object instance;
        private readonly Type contractType;
        private volatile bool running;
        private volatile NamedPipeServerStream pendingPipe;
        private readonly ConcurrentDictionary<NamedPipeServerStream, byte> connections = new ConcurrentDictionary<NamedPipeServerStream, byte>();

        internal NamedPipeServerHost(string pipeName, object instance, Type contractType)
        {
            this.pipeName = pipeName;
            this.instance = instance;
            this.contractType = contractType;
        }

        private static MessagePackSerializerOptions MsgPackOpts => IpcMessagePack.Options;

        internal void Start()
        {
            running = true;
            _ = Task.Run(() => AcceptLoopAsync());
        }

        public void Dispose()
        {
            running = false;
            pendingPipe?.Dispose();
            foreach (var c in connections.Keys)
            {
                c.Dispose();
            }
        }

        private async Task AcceptLoopAsync()
        {
            while (running)
            {
                NamedPipeServerStream pipe;
                try
                {
                    pipe = new NamedPipeServerStream(
                        pipeName,
                        PipeDirection.InOut,
                        NamedPipeServerStream.MaxAllowedServerInstances,
                        PipeTransmissionMode.Byte,
                        PipeOptions.Asynchronous);

                    pendingPipe = pipe;
                    if (!running)
                    {
                        pipe.Dispose();
                        break;
                    }

                    await pipe.WaitForConnectionAsync().ConfigureAwait(false);
                }
                catch (IOException)
                {
                    if (!running)
                    {
                        break;
                    }

                    // Unexpected IO error; keep accepting to stay resilient to transient failures.
                    System.Diagnostics.Trace.WriteLine("Ranorex.Core.Ipc.NamedPipeServerHost: unexpected IOException in AcceptLoop, continuing.");
                    continue;
                }
                catch (ObjectDisposedException)
                {
                    break;
                }

                // Hand the connected pipe off to its own task so a long-running/blocking method on one
                // client cannot stall the accept loop (which would deny EVERY other connection).
                var connectedPipe = pipe;
                connections.TryAdd(connectedPipe, 0);
                pendingPipe = null;
                if (!running)
                {
                    connectedPipe.Dispose();
                    break;
                }

                _ = Task.Run(() => HandleConnectionAsync(connectedPipe));
            }
        }

        private async Task HandleConnectionAsync(NamedPipeServerStream pipe)
        {
            const int ReadTimeoutMs = 30_000;
            try
            {
                using (pipe)
                {
                    while (pipe.IsConnected)
                    {
                        // Cap how long we wait for the next request: a client that connects and goes
                        // silent must not hold this connection handler indefinitely.
                        var readTask = PipeFraming.ReadFramedAsync(pipe);
                        var winner = await Task.WhenAny(readTask, Task.Delay(ReadTimeoutMs)).ConfigureAwait(false);
                        if (!ReferenceEquals(winner, readTask))
                        {
                            // Timed out waiting for the next request; close the connection. Disposing the
                            // pipe ends the pending read.
                            System.Diagnostics.Trace.WriteLine(
                                $"Ranorex.Core.Ipc.NamedPipeServerHost: read timed out after {ReadTimeoutMs}ms, closing connection.");
                            return;
                        }

                        using PooledFrame request = await readTask.ConfigureAwait(false);
                        using var responseWriter = Dispatch(request.Memory);
                        await PipeFraming.WriteFramedAsync(pipe, responseWriter.WrittenMemory).ConfigureAwait(false);
                    }
                }
            }
            catch (EndOfStreamException)
            {
                // Client disconnected — normal end of a connection's lifetime.
            }
            catch (IOException)
            {
                // Broken pipe on helper exit — normal end of a connection's lifetime.
            }
            catch (ObjectDisposedException)
            {
                // The pipe/host disposed while we were reading — shutdown, not an error.
            }
            finally
            {
                connections.TryRemove(pipe, out _);
            }
        }

        private PooledBufferWriter Dispatch(ReadOnlyMemory<byte> requestBytes)
        {
            byte[] resultBytes = null;
            byte[] outParamsBytes = null;
            string errorText = null;
            string errorEncoded = null;

            try
            {
                PipeRequest request = MessagePackSerializer.Deserialize<PipeRequest>(requestBytes, MsgPackOpts);

                MethodInfo method = ResolveMethod(contractType, request.Method);

                if (method == null)
                {
                    errorText = "Unknown method: " + request.Method;
                }
                else
                {
                    ParameterInfo[] methodParams = method.GetParameters();
                    object[] invokeArgs = new object[methodParams.Length];

                    for (int i = 0; i < methodParams.Length; i++)
                    {
                        byte[] argBytes = request.Args != null && i < request.Args.Length ? request.Args[i] : null;

                        // For out/ref params the static type is a ByRef type; deserialize the actual type.
                        Type argType = methodParams[i].ParameterType;

                        if (argType.IsByRef)
                        {
                            argType = argType.GetElementType();
                        }

                        invokeArgs[i] = argBytes == null
                            ? null
                            : MessagePackSerializer.Deserialize(argType, argBytes, MsgPackOpts);
                    }

                    object retVal = method.Invoke(instance, invokeArgs);

                    // Void-returning methods omit Result; the proxy reconstructs void locally.
                    if (method.ReturnType != typeof(void))
                    {
                        resultBytes = MessagePackSerializer.Serialize(method.ReturnType, retVal, MsgPackOpts);
                    }

                    // Write-back: serialize any by-ref params so the client can copy them out.
                    byte[][] outBytes = null;

                    for (int i = 0; i < methodParams.Length; i++)
                    {
                        if (methodParams[i].ParameterType.IsByRef)
                        {
                            if (outBytes == null)
                            {
                                outBytes = new byte[methodParams.Length][];
                            }

                            Type byRefType = methodParams[i].ParameterType.GetElementType();
                            outBytes[i] = invokeArgs[i] == null
                                ? null
                                : MessagePackSerializer.Serialize(byRefType, invokeArgs[i], MsgPackOpts);
                        }
                    }

                    if (outBytes != null)
                    {
                        outParamsBytes = MessagePackSerializer.Serialize(outBytes, MsgPackOpts);
                    }
                }
            }
            catch (TargetInvocationException ex)
            {
                // Unwrap to the real exception thrown by the target method.
                var inner = ex.InnerException ?? ex;
                errorText = inner.ToString();
                errorEncoded = RemoteExceptionReconstructor.Encode(inner);
            }
            catch (Exception ex)
            {
                // Deserialization failure, resolution failure, or serialization failure — all become error responses.
                errorText = ex.ToString();
                errorEncoded = RemoteExceptionReconstructor.Encode(ex);
            }

            var writer = new PooledBufferWriter(256);
            try
            {
                MessagePackSerializer.Serialize(writer, new PipeResponse
                {
                    Result = resultBytes,
                    Error = errorText,
                    ErrorEncoded = errorEncoded,
                    OutParams = outParamsBytes
                }, MsgPackOpts);
                return writer;
            }
            catch
            {
                // Release the pooled buffer before propagating.
                writer.Dispose();
                throw;
            }
        }

        private static MethodInfo ResolveMethod(Type contractType, string methodName)
        {
            // GetMethod on the contract type first, then on its interfaces.
            var m = contractType.GetMethod(methodName);

            if (m != null)
            {
                return m;
            }

            var allInterfaces = contractType.GetInterfaces();

            foreach (var iface in allInterfaces)
            {
                m = iface.GetMethod(methodName);

                if (m != null)
                {
                    return m;
                }
            }

            return null;
        }
    }
}
