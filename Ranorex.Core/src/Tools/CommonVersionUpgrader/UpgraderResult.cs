/*
 * Gathers the outcome of an upgrade as sets of added, deleted, moved and upgraded files plus
 * leveled messages, and combines partial outcomes through Merge. The constructor copies each
 * non-empty input into a HashSet, or a List for messages, and otherwise keeps the empty default,
 * so no collection property is null. Errors, Warnings and Info are filtered views over
 * OtherMessages, re-evaluated on each access, and the Has flags build on them. A canceled result
 * overrides everything when merged.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Ranorex.Common.Types;
using Ranorex.Common.Extensions;
using Ranorex.Libs.Linq;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal sealed class UpgraderResult
    {
        /// <summary>
        /// Null when the producing step set no report path. Merge keeps the first non-null value
        /// and rejects two differing ones.
        /// </summary>
        public AbsoluteFilePath? Report { get; }

        public AbsoluteFilePath? FileToUpgrade { get; }

        /// <summary>
        /// The empty default lets callers enumerate without null checks when the constructor got
        /// null or an empty sequence.
        /// </summary>
        public IEnumerable<AbsoluteFilePath> AddedFiles { get; } = Enumerable.Empty<AbsoluteFilePath>();

        public IEnumerable<AbsoluteFilePath> DeletedFiles { get; } = Enumerable.Empty<AbsoluteFilePath>();

        public IEnumerable<MovedFile> MovedFiles { get; } = Enumerable.Empty<MovedFile>();

        public IEnumerable<AbsoluteFilePath> UpgradedFiles { get; } = Enumerable.Empty<AbsoluteFilePath>();

        public IEnumerable<Message> OtherMessages { get; } = Enumerable.Empty<Message>();

        public bool CanceledByUser { get; }

        /// <summary>
        /// Ignores OtherMessages: a result holding only messages counts as not upgraded, while
        /// Empty reports it as non-empty.
        /// </summary>
        public bool AnythingUpgraded
        {
            get
            {
                if (CanceledByUser)
                    return false;
                return AddedFiles.Any()
                   || DeletedFiles.Any()
                   || MovedFiles.Any()
                   || UpgradedFiles.Any();
            }
        }

        public bool HasErrors
            => Errors.Any();

        public bool HasWarnings
            => Warnings.Any();

        public bool HasInfo
            => Info.Any();

        /// <summary>
        /// A lazy filter, so each enumeration walks OtherMessages again.
        /// </summary>
        public IEnumerable<Message> Errors
            => OtherMessages.Where(m => m.Level == Message.MessageLevel.Error);

        public IEnumerable<Message> Warnings
            => OtherMessages.Where(m => m.Level == Message.MessageLevel.Warning);

        public IEnumerable<Message> Info
            => OtherMessages.Where(m => m.Level == Message.MessageLevel.Info);

        public bool Empty
        {
            get
            {
                return !AddedFiles.Any()
                    && !DeletedFiles.Any()
                    && !MovedFiles.Any()
                    && !UpgradedFiles.Any()
                    && !OtherMessages.Any();
            }
        }

        /// <summary>
        /// Root fills FileToUpgrade. The HashSet copies drop repeated paths, so the same file
        /// passed twice gives one entry, while messages keep their order and duplicates.
        /// </summary>
        public UpgraderResult(
            IEnumerable<AbsoluteFilePath> addedFiles = null,
            IEnumerable<AbsoluteFilePath> deletedFiles = null,
            IEnumerable<MovedFile> movedFiles = null,
            IEnumerable<AbsoluteFilePath> upgradedFiles = null,
            IEnumerable<Message> messages = null,
            AbsoluteFilePath? report = null,
            AbsoluteFilePath? root = null,
            bool canceledByUser = false)
        {
            this.CanceledByUser = canceledByUser;
            this.Report = report;
            this.FileToUpgrade = root;
            // IsNullOrEmpty lets null and empty inputs alike keep the shared empty default.
            if (!addedFiles.IsNullOrEmpty())
                this.AddedFiles = new HashSet<AbsoluteFilePath>(addedFiles);
            if (!deletedFiles.IsNullOrEmpty())
                this.DeletedFiles = new HashSet<AbsoluteFilePath>(deletedFiles);
            if (!movedFiles.IsNullOrEmpty())
                this.MovedFiles = new HashSet<MovedFile>(movedFiles);
            if (!upgradedFiles.IsNullOrEmpty())
                this.UpgradedFiles = new HashSet<AbsoluteFilePath>(upgradedFiles);
            if (!messages.IsNullOrEmpty())
                this.OtherMessages = new List<Message>(messages);
        }

        public static UpgraderResult CreateEmptyResult()
        {
            return new UpgraderResult();
        }

        /// <summary>
        /// Carries only the canceled flag, with no files, messages, Report or FileToUpgrade.
        /// </summary>
        public static UpgraderResult CreateCanceledByUser()
        {
            return new UpgraderResult(canceledByUser: true);
        }

        /// <summary>
        /// Each section prints its header, then its entries joined by newlines. An empty section
        /// still prints its header followed by a blank line.
        /// </summary>
        public override string ToString()
        {
            var stringBuilder = new StringBuilder();
            // Other message
            stringBuilder.Append("Other messages:");
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append(string.Join(Environment.NewLine, OtherMessages));
            stringBuilder.Append(Environment.NewLine);
            // Added files
            stringBuilder.Append("Added files:");
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append(string.Join(Environment.NewLine, AddedFiles));
            stringBuilder.Append(Environment.NewLine);
            // Deleted files
            stringBuilder.Append("Deleted files:");
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append(string.Join(Environment.NewLine, DeletedFiles));
            stringBuilder.Append(Environment.NewLine);
            // Moved files
            stringBuilder.Append("Moved files:");
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append(string.Join(Environment.NewLine, MovedFiles));
            stringBuilder.Append(Environment.NewLine);
            // Upgraded files
            stringBuilder.Append("Upgraded files:");
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append(string.Join(Environment.NewLine, UpgradedFiles));
            stringBuilder.Append(Environment.NewLine);

            // Upgrade canceled by user
            stringBuilder.Append(Environment.NewLine);
            stringBuilder.Append("Upgrade canceled by user:");
            stringBuilder.Append(CanceledByUser);
            return stringBuilder.ToString();
        }

        public UpgraderResult Merge(UpgraderResult other)
        {
            return Merge(this, other);
        }

        public static UpgraderResult Merge(UpgraderResult first, UpgraderResult other)
        {
            // Null arguments are reported by name before any other check.
            if (first == null || other == null)
                throw new ArgumentNullException(first == null ? nameof(first) : nameof(other));

            // Merging an instance with itself throws rather than returning a copy.
            if (ReferenceEquals(first, other))
                throw new InvalidOperationException("You are trying to merge one object with itself.");

            // Each side may lack a Report, but two non-null values must match. This runs before
            // the cancel check, so differing paths throw even when one side is canceled.
            if (first.Report != null
                && other.Report != null
                && first.Report != other.Report)
                throw new InvalidOperationException($"The two UpgraderResult classes you are trying to merge have different Report properties." +
                    $"{nameof(first)}:{first.Report}, {nameof(other)}:{other.Report}");

            if (first.FileToUpgrade != null
                && other.FileToUpgrade != null
                && first.FileToUpgrade != other.FileToUpgrade)
                throw new InvalidOperationException($"The two UpgraderResult classes you are trying to merge have different FileToUpgrade properties." +
                    $"{nameof(first)}:{first.FileToUpgrade}, {nameof(other)}:{other.FileToUpgrade}");

            // Cancellation wins: the returned result drops the files, messages, Report and
            // FileToUpgrade of both inputs.
            if (first.CanceledByUser || other.CanceledByUser)
                return CreateCanceledByUser();

            // Union removes repeats; added {A,B} and {B,C} merge to {A,B,C}.
            var added = new HashSet<AbsoluteFilePath>(first.AddedFiles.Union(other.AddedFiles));
            var deleted = new HashSet<AbsoluteFilePath>(first.DeletedFiles.Union(other.DeletedFiles));
            var moved = new HashSet<MovedFile>(first.MovedFiles.Union(other.MovedFiles));
            var upgraded = new HashSet<AbsoluteFilePath>(first.UpgradedFiles.Union(other.UpgradedFiles));
            // Unlike the constructor, Union here also drops duplicate messages by Message
            // equality, keeping first-seen order.
            var others = new List<Message>(first.OtherMessages.Union(other.OtherMessages));
            var report = first.Report ?? other.Report;
            var fileToUpgrade = first.FileToUpgrade ?? other.FileToUpgrade;
            // The canceled flag stays false, since any canceled input has already returned above.
            return new UpgraderResult(added, deleted, moved, upgraded, others, report, fileToUpgrade);
        }
    }
}
