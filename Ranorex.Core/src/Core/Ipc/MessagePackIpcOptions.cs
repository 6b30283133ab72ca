/*
 * Supplies the single MessagePack options object that the pipe client and server both serialize
 * with, so a formatter must be registered in each process for its type to round-trip. Options are
 * built lazily: first the two pointer formatters, then any registered formatters, then a
 * contractless resolver that also reaches private members as a fallback. Registration and building
 * share one lock. Clearing the cached options after a registration makes the next read rebuild
 * with the new formatter. Pointer-sized values are widened to 64-bit integers on the wire.
 */
using System;
using System.Buffers;
using System.Collections.Generic;
using MessagePack;
using MessagePack.Formatters;
using MessagePack.Resolvers;

namespace Ranorex.Core.Ipc
{
    /// <summary>
    /// Shared, self-cached MessagePack IPC options used by NamedPipeClientProxy and
    /// NamedPipeServerHost. <see cref="Options"/> builds once and is reused;
    /// <see cref="RegisterFormatter"/> adds user-defined formatters and drops the cache under a lock.
    /// </summary>
    internal static class IpcMessagePack
    {
        private static readonly object Gate = new object();
        private static readonly List<IMessagePackFormatter> ExtraFormatters = new List<IMessagePackFormatter>();

        /// <summary>
        /// Volatile so a reader outside the lock sees either null or a fully built options object;
        /// null means the next read of Options rebuilds.
        /// </summary>
        private static volatile MessagePackSerializerOptions cachedOptions;

        internal static MessagePackSerializerOptions Options => cachedOptions ?? Build();

        internal static void RegisterFormatter(IMessagePackFormatter formatter)
        {
            if (formatter == null)
            {
                throw new ArgumentNullException(nameof(formatter));
            }

            lock (Gate)
            {
                foreach (var existing in ExtraFormatters)
                {
                    // Duplicates are judged by formatter type, so a second instance of an already
                    // registered formatter class is ignored and the first instance stays in use.
                    if (existing.GetType() == formatter.GetType())
                    {
                        return;
                    }
                }

                ExtraFormatters.Add(formatter);
                cachedOptions = null;
            }
        }

        private static MessagePackSerializerOptions Build()
        {
            lock (Gate)
            {
                // Rechecked under the lock because another thread may have built the options
                // between the unlocked null check and acquiring the lock.
                if (cachedOptions != null)
                {
                    return cachedOptions;
                }

                var resolvers = new List<IMessagePackFormatter>
                {
                    IntPtrFormatter.Instance,
                    UIntPtrFormatter.Instance
                };

                resolvers.AddRange(ExtraFormatters);

                cachedOptions = MessagePackSerializerOptions.Standard.WithResolver(
                    CompositeResolver.Create(
                        resolvers.ToArray(),
                        new IFormatterResolver[] { ContractlessStandardResolverAllowPrivate.Instance }));

                return cachedOptions;
            }
        }
    }

    /// <summary>
    /// Formatter for <see cref="IntPtr"/>, which travels as a 64-bit integer.
    /// </summary>
    internal sealed class IntPtrFormatter : IMessagePackFormatter<IntPtr>
    {
        internal static readonly IntPtrFormatter Instance = new IntPtrFormatter();

        public void Serialize(ref MessagePackWriter writer, IntPtr value, MessagePackSerializerOptions options)
        {
            writer.Write(value.ToInt64());
        }

        public IntPtr Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            return new IntPtr(reader.ReadInt64());
        }
    }

    internal sealed class UIntPtrFormatter : IMessagePackFormatter<UIntPtr>
    {
        internal static readonly UIntPtrFormatter Instance = new UIntPtrFormatter();

        public void Serialize(ref MessagePackWriter writer, UIntPtr value, MessagePackSerializerOptions options)
        {
            writer.Write(value.ToUInt64());
        }

        public UIntPtr Deserialize(ref MessagePackReader reader, MessagePackSerializerOptions options)
        {
            return new UIntPtr(reader.ReadUInt64());
        }
    }
}
