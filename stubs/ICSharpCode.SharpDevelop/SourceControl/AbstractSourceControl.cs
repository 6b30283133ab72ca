// Stand-in of the IDE framework fork's source-control provider base (ICSharpCode.SharpDevelop, not served): file
// status and check-out through the provider's own members.
using System.Collections.Generic;
using System.Linq;

namespace ICSharpCode.SharpDevelop.SourceControl
{
    public abstract class AbstractSourceControl
    {
        public abstract string Name { get; }

        public virtual bool CanBeReadOnlyOnFileSystem => false;

        public StatusKind GetStatus(string fileName) => GetStatus(fileName, true);

        public StatusKind GetStatus(string fileName, bool useCachedData)
        {
            var status = GetStatus(new[] { fileName }, useCachedData);
            return status.TryGetValue(fileName, out var kind) ? kind : StatusKind.Unknown;
        }

        public string[] Checkout(string[] fileNames, string comment)
        {
            return CheckoutInternal(fileNames, comment);
        }

        public virtual string[] GetModifiedFiles(string[] fileNames)
        {
            var status = GetStatus(fileNames, false);
            return fileNames.Where(f => status.TryGetValue(f, out var kind) && kind == StatusKind.Modified).ToArray();
        }

        public virtual string[] GetCheckedOutFiles(string[] fileNames)
        {
            var status = GetStatus(fileNames, false);
            return fileNames.Where(f => status.TryGetValue(f, out var kind) && kind == StatusKind.CheckedOut).ToArray();
        }

        protected abstract string[] CheckoutInternal(string[] fileNames, string comment);

        protected abstract IDictionary<string, StatusKind> GetStatus(string[] fileNames, bool useCachedData, params object[] additionalOptions);
    }
}
