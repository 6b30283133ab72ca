using System;
using OmniSharp.Models;

namespace Ranorex.Rox.Shared.Protocol
{
    public class FileRequest : OmniSharp.Models.Request
    {
    }

    /// <summary>
    /// A file request that can stream progress lines tied to SequenceId.
    /// </summary>
    public class FileRequestWithProgress : FileRequest
    {
        /// <summary>
        /// The sequence id is used to associate received status messages (Progress)
        /// with a given request (RequestId). The sequence id must be greater than 0.
        /// Progress is omitted if this value is unset (i.e. 0).
        /// </summary>
        public int SequenceId { get; set; }

        /// <summary>
        /// Not settable from outside this assembly, so only the constructor with a progress sink
        /// gives one.
        /// </summary>
        internal IProgress<RequestProgress> Progress { get; private set; }

        public FileRequestWithProgress()
        {
        }

        public FileRequestWithProgress(string fileName, IProgress<RequestProgress> progress)
        {
            FileName = fileName;
            // That constructor needs a sink; the parameterless one leaves Progress null.
            Progress = progress ?? throw new ArgumentNullException(nameof(progress));
        }
    }
}
