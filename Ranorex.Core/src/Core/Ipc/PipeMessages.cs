namespace Ranorex.Core.Ipc
{
    /// <summary>
    /// Request envelope for the named-pipe transport: a method name plus its serialized arguments.
    /// Method resolution is by name only; overloads are not supported on pipe contracts. The wire
    /// codec is MessagePack.
    /// </summary>
    internal sealed class PipeRequest
    {
        /// <summary>
        /// Name of the method to invoke on the server-side instance.
        /// </summary>
        public string Method { get; set; }

        /// <summary>
        /// Per-argument serialized payloads. <c>null</c> (or a null element) denotes a null argument.
        /// </summary>
        public byte[][] Args { get; set; }
    }

    /// <summary>
    /// Response envelope for the named-pipe transport. Exactly one of <see cref="Result"/> /
    /// <see cref="Error"/> is meaningful per request; void methods put neither (no <c>System.Void</c> is
    /// ever serialized).
    /// </summary>
    internal sealed class PipeResponse
    {
        /// <summary>
        /// Serialized return value. <c>null</c> for void methods or null results.
        /// </summary>
        public byte[] Result { get; set; }

        /// <summary>
        /// Human-readable exception text (<c>Exception.ToString()</c>) when the target method throws; <c>null</c> otherwise.
        /// </summary>
        public string Error { get; set; }

        /// <summary>
        /// Full round-trippable encoding of the server-side exception when available; see
        /// <see cref="Injection.Pipes.RemoteExceptionReconstructor"/>.
        /// </summary>
        public string ErrorEncoded { get; set; }

        /// <summary>
        /// Serialized array of per-argument write-back payloads for by-ref (out/ref) parameters. <c>null</c> when
        /// the method has no by-ref parameters. An element is <c>null</c> when the server-side by-ref arg was null.
        /// </summary>
        public byte[] OutParams { get; set; }
    }
}
