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

        // fork: a provider that cannot reach its server works offline (no status, no check-out)
        protected bool offlineMode;

        // fork: the last known state of each file
        protected readonly IDictionary<string, StatusKind> fileStatusCache = new Dictionary<string, StatusKind>(System.StringComparer.OrdinalIgnoreCase);

        public bool OfflineMode
        {
            get => offlineMode;
            set => offlineMode = value;
        }

        /// <summary>Reads anew the state of the files whose known state is one of <paramref name="states"/> (all when omitted).</summary>
        public void UpdateStates(string[] fileNames, StatusKind states = (StatusKind)(-1))
        {
            var toUpdate = fileNames.Where(f => !fileStatusCache.TryGetValue(f, out var kind) || (kind & states) != 0 || kind == StatusKind.Unknown).ToArray();
            if (toUpdate.Length > 0)
            {
                GetStatus(toUpdate, false);
            }
        }

        public void UpdateStatus(string fileName)
        {
            UpdateStates(new[] { fileName });
        }

        public string[] GetControlledFiles(string[] fileNames)
        {
            return GetFiles(fileNames, s => s != StatusKind.Unknown && s != StatusKind.NotVersioned && s != StatusKind.New);
        }

        public string[] GetCheckedInFiles(string[] fileNames)
        {
            return GetFiles(fileNames, new[] { StatusKind.CheckedIn, StatusKind.Normal, StatusKind.UpToDate });
        }

        protected string[] GetUncontrolledFiles(string[] fileNames)
        {
            return GetFiles(fileNames, new[] { StatusKind.NotVersioned, StatusKind.New });
        }

        protected string[] GetAddedFiles(string[] fileNames)
        {
            return GetFiles(fileNames, new[] { StatusKind.Added, StatusKind.TakenForAdd });
        }

        protected string[] GetCheckedOutOrModifiedFiles(string[] fileNames)
        {
            return GetFiles(fileNames, new[] { StatusKind.CheckedOut, StatusKind.CheckedOutModified, StatusKind.Modified, StatusKind.TakenForEdit });
        }

        protected string[] GetFiles(string[] fileNames, StatusKind[] states)
        {
            return GetFiles(fileNames, states.Contains);
        }

        string[] GetFiles(string[] fileNames, System.Func<StatusKind, bool> matches)
        {
            var status = GetStatus(fileNames, true);
            return fileNames.Where(f => status.TryGetValue(f, out var kind) && matches(kind)).ToArray();
        }

        public StatusKind GetStatus(string fileName) => GetStatus(fileName, true);

        public StatusKind GetStatus(string fileName, bool useCachedData)
        {
            var status = GetStatus(new[] { fileName }, useCachedData);
            return status.TryGetValue(fileName, out var kind) ? kind : StatusKind.Unknown;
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
