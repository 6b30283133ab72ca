using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Threading;
using Ranorex.Common;
using Ranorex.Common.IO;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Libs
{
    /// <summary>
    /// Represents a file which supports blocking access by different processes.
    /// </summary>
    /// <remarks>
    /// The interface is deliberately the same as System.IO.File
    /// </remarks>
    internal sealed class SharedFile
    {
        private readonly AbsoluteFilePath filePath;
        private readonly EventWaitHandle sharedAccessHandle;
        private readonly IFileSystemService fileSystem = new FileSystemService();

        public SharedFile(AbsoluteFilePath filePath)
        {
            this.filePath = filePath;
            // The named event is shared by every process that uses the same name. It starts
            // signalled, so the first caller gets in. AutoReset lets one waiter through per Set.
            // Only the file name forms the event name, so same-named files in different folders
            // share one lock.
            this.sharedAccessHandle = new EventWaitHandle(initialState: true, mode: EventResetMode.AutoReset, name: @"RxSharedFile_" + filePath.File.Name.Value);
        }

        public void AppendAllLines(string path, IEnumerable<string> contents)
        {
            using (Access.Aquire(sharedAccessHandle))
            {
                var currentContents = fileSystem.ReadTextFile(filePath);
                // The capacity is only an estimate and does not affect the content.
                var newContentsBuilder = new StringBuilder(capacity:currentContents.Length + contents.Aggregate(currentContents.Length + 10, (a, s) => a + s.Length));
                newContentsBuilder.Append(currentContents);
                foreach (var line in contents)
                {
                    // When the file does not end with a line break, the first new line continues
                    // its last line.
                    newContentsBuilder.AppendLine(line);
                }
                
                fileSystem.WriteTextFile(filePath, newContentsBuilder.ToString());
            }
        }

        /// <summary>
        /// Read the file, process it, then write it back.
        /// The whole transaction is atomic.
        /// </summary>
        /// <param name="process">The function which processes the content of the file.</param>
        public void AtomicReadWrite(Func<string, string> process)
        {
            process.CheckNotNull(nameof(process));

            // The lock covers read, process and write. Nothing else using the same event writes in
            // between. If process throws, Dispose still releases the lock.
            using (Access.Aquire(this.sharedAccessHandle))
            {
                var content = fileSystem.ReadTextFile(filePath);
                var newContent = process.Invoke(content);
                fileSystem.WriteTextFile(filePath, newContent);
            }
        }

        /// <summary>
        /// Ensures that the file exists.
        /// </summary>
        public void EnsureExists()
        {
            using (Access.Aquire(this.sharedAccessHandle))
            {
                if (!fileSystem.File.Exists(filePath))
                {
                    fileSystem.WriteTextFile(filePath, string.Empty);
                }
            }
        }

        /// <summary>
        /// Reads the whole contents of the file as a text file of lines.
        /// </summary>
        /// <returns></returns>
        public string ReadTextFile()
        {
            using (Access.Aquire(this.sharedAccessHandle))
            {
                return fileSystem.ReadTextFile(filePath);
            }
        }

        /// <summary>
        /// Pair each Aquire with exactly one Dispose. The event is not re-entrant, so a nested
        /// Aquire on the same handle blocks forever.
        /// </summary>
        private sealed class Access : IDisposable
        {
            private readonly EventWaitHandle handle;

            private Access(EventWaitHandle handle)
            {
                this.handle = handle;
            }

            public static IDisposable Aquire(EventWaitHandle handle)
            {
                var result = new Access(handle);
                // WaitOne has no timeout.
                handle.WaitOne();
                return result;
            }

            void IDisposable.Dispose()
            {
                this.handle.Set();
            }
        }
    }
}
