using System;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using MessagePack;
using MessagePack.Resolvers;
using Ranorex.Core.Injection.Pipes;

namespace Ranorex.Core.Ipc
{
    public class NamedPipeClientProxy<T> : DispatchProxy
    {
        private string pipeName;

        private static MessagePackSerializerOptions MsgPackOpts => IpcMessagePack.Options;

        internal static T Create(string pipeName)
        {
            var proxy = Create<T, NamedPipeClientProxy<T>>();
            ((NamedPipeClientProxy<T>)(object)proxy).pipeName = pipeName;
            return proxy;
        }

        protected override object Invoke(MethodInfo targetMethod, object[] args)
        {
            ClientConnectionPool pool = ClientConnectionPools.For(pipeName);

            var request = new PipeRequest
            {
                Method = targetMethod.Name,
                Args = (args ?? Array.Empty<object>())
                    .Select(a =>
                    {
                        if (a == null)
                        {
                            return null;
                        }

                        Type argType = a.GetType();

                        return MessagePackSerializer.Serialize(argType, a, MsgPackOpts);
                    })
                    .ToArray()
            };

            using var requestWriter = new PooledBufferWriter(256);
            MessagePackSerializer.Serialize(requestWriter, request, MsgPackOpts);
            ReadOnlyMemory<byte> requestBytes = requestWriter.WrittenMemory;

            NamedPipeClientStream pipe = pool.Rent();
            bool reused = pipe != null;

            if (pipe == null)
            {
                pipe = pool.CreateAndConnect();
            }

            try
            {
                return Exchange(pool, pipe, reused, targetMethod, args, requestBytes);
            }
            catch (RetryableWriteException)
            {
                // The pooled socket was already dead and nothing was sent: retry once on a
                // fresh connection.
                NamedPipeClientStream fresh = pool.CreateAndConnect();
                return Exchange(pool, fresh, reused: false, targetMethod, args, requestBytes);
            }
            // Any other exception is never retried, because the call may already have run on the
            // server — re-sending would run a non-idempotent method twice.
        }

        /// <remarks>
        /// One attempt on an already-connected pipe. Transport failures, timeouts and a client-side
        /// Thread.Interrupt discard the stream, because its frame state is unknown; every other
        /// outcome, including a remote-method exception read from the response, returns it to the pool.
        /// </remarks>
        private object Exchange(ClientConnectionPool pool, NamedPipeClientStream pipe, bool reused,
            MethodInfo targetMethod, object[] args, ReadOnlyMemory<byte> requestBytes)
        {
            bool requestWritten = false;
            bool streamDone = false;

            try
            {
                // Write without flushing, then flush once, so a failure that happens before anything
                // was written can be told apart from one during the flush.
                try
                {
                    PipeFraming.WriteFramedNoFlush(pipe, requestBytes);
                    requestWritten = true;
                    pipe.Flush();
                }
                catch (ThreadInterruptedException)
                {
                    // Owned-thread exit re-signal: propagate unchanged.
                    throw;
                }
                catch (Exception ex)
                {
                    ClientConnectionPool.Discard(pipe);
                    streamDone = true;

                    if (!requestWritten && reused)
                    {
                        // The pooled socket was already dead and nothing was sent: retry once on a
                        // fresh connection.
                        throw new RetryableWriteException();
                    }

                    throw new PipeTransportException("Pipe I/O failure for '" + pipeName + "'.", ex);
                }

                // Cap the wait for the server's reply so a hung/dead server can't block the caller
                // forever. On timeout the pending read may later complete (or fault) — observe it on
                // the continuation so it doesn't surface as an unobserved task exception.
                const int ResponseTimeoutMs = 30_000;

                var readTask = PipeFraming.ReadFramedAsync(pipe, CancellationToken.None);

                if (!ReferenceEquals(Task.WhenAny(readTask, Task.Delay(ResponseTimeoutMs)).GetAwaiter().GetResult(), readTask))
                {
                    readTask.ContinueWith(t => { var ignored = t.Exception; }, TaskScheduler.Default);
                    ClientConnectionPool.Discard(pipe);
                    streamDone = true;

                    throw new PipeTransportException(
                        "Pipe response timed out for '" + pipeName + "'.",
                        new TimeoutException());
                }

                PooledFrame responseFrame;

                try
                {
                    responseFrame = readTask.GetAwaiter().GetResult();
                }
                catch (ThreadInterruptedException)
                {
                    throw;
                }
                catch (Exception ex)
                {
                    ClientConnectionPool.Discard(pipe);
                    streamDone = true;
                    throw new PipeTransportException("Pipe I/O failure for '" + pipeName + "'.", ex);
                }

                using var responseScope = responseFrame; // pooled body returned after deserialization
                PipeResponse response = MessagePackSerializer.Deserialize<PipeResponse>(responseFrame.Memory, MsgPackOpts);

                if (response.Error != null)
                {
                    // Remote-method exception re-raised locally: clean round trip. The socket is
                    // frame-aligned, so the finally block returns it to the pool.
                    throw RemoteExceptionReconstructor.Reconstruct(response.ErrorEncoded, response.Error);
                }

                // Copy write-backs (by-ref / out params) into the caller's array.
                if (response.OutParams != null && args != null)
                {
                    byte[][] outBytes = MessagePackSerializer.Deserialize<byte[][]>(response.OutParams, MsgPackOpts);

                    if (outBytes != null)
                    {
                        ParameterInfo[] paramInfos = targetMethod.GetParameters();
                        int n = Math.Min(paramInfos.Length, Math.Min(outBytes.Length, args.Length));

                        for (int i = 0; i < n; i++)
                        {
                            if (paramInfos[i].ParameterType.IsByRef)
                            {
                                Type byRefType = paramInfos[i].ParameterType.GetElementType();
                                args[i] = outBytes[i] == null
                                    ? null
                                    : MessagePackSerializer.Deserialize(byRefType, outBytes[i], MsgPackOpts);
                            }
                        }
                    }
                }

                pool.Return(pipe);
                streamDone = true;

                if (targetMethod.ReturnType == typeof(void))
                {
                    return null;
                }

                return response.Result == null
                    ? null
                    : MessagePackSerializer.Deserialize(
                        targetMethod.ReturnType,
                        response.Result,
                        MsgPackOpts);
            }
            catch (ThreadInterruptedException ex)
            {
                // Client thread interrupted inside a blocking wait: the stream is in an unknown
                // state and we don't know whether the call committed server-side. Discard it and
                // report a transport failure.
                ClientConnectionPool.Discard(pipe);
                streamDone = true;
                throw new PipeTransportException("Pipe call interrupted for '" + pipeName + "'.", ex);
            }
            finally
            {
                if (!streamDone)
                {
                    // The round trip completed but ended in an exception: keep the stream.
                    pool.Return(pipe);
                }
            }
        }

        /// <remarks>
        /// Sentinel for the single fresh-connection retry on a dead pooled socket.
        /// </remarks>
        private sealed class RetryableWriteException : Exception
        {
        }
    }
}
