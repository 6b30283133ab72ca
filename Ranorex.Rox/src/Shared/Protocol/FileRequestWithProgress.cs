/*
 * File request that reports progress through a required reporter; passing null throws
 * ArgumentNullException. The reporter is internal, so code outside this assembly cannot read it,
 * while SequenceId stays public.
 */
using System;

namespace Ranorex.Rox.Shared.Protocol
{
    public class FileRequestWithProgress : FileRequest
    {
        public int SequenceId { get; set; }
        internal IProgress<RequestProgress> Progress { get; private set; }

        public FileRequestWithProgress(string fileName, IProgress<RequestProgress> progress)
        {
            FileName = fileName;
            Progress = progress ?? throw new ArgumentNullException(nameof(progress));
        }
    }
}
