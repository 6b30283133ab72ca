/*
 * Base class for upgraders that bring one kind of file from an older format version to a newer
 * one. A subclass supplies its meta information (file extension, accepted version range, result
 * version), reads the file's version, and performs the conversion in DoUpgrade. Upgrade wraps that
 * call with checks on file existence, extension and version range. Messages that subclasses record
 * through AddError, AddWarning and AddInfo collect in a shared list and are merged into the result
 * that Upgrade returns.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Common.Util;
using Ranorex.Libs.Collections;
using Ranorex.Core;

namespace Ranorex.Tools.CommonVersionUpgrader
{
    internal abstract class Upgrader
    {
        /// <summary>
        /// Outcome of IsUpgradeRequired; only Yes lets Upgrade proceed.
        /// </summary>
        private enum UpgradeRequired
        {
            Yes,
            No,
            UpgraderNotCompatibleWithFile
        }

        protected abstract IUpgraderMetaInfo MetaInfoImpl { get; }
        protected abstract UpgraderResult DoUpgrade();
        protected abstract Version GetVersionImpl();

        /// <summary>
        /// File-system access used by the existence check in Upgrade; it is protected and not
        /// readonly, so subclasses can replace it.
        /// </summary>
        protected ISystemIO io = new SystemIO();

        /// <summary>
        /// Holds the target path, which the constructor sets once after file.Check() has run on the
        /// argument.
        /// </summary>
        private readonly InitOnce<AbsoluteFilePath> file = new InitOnce<AbsoluteFilePath>();

        /// <summary>
        /// Filled by AddMessage and by the missing-file case; it is never cleared, so messages stay
        /// with the instance across calls.
        /// </summary>
        private readonly IList<Message> messages = new List<Message>();

        protected Upgrader(AbsoluteFilePath file)
        {
            file.Check();

            this.file.SetValue(file);
        }

        /// <summary>
        /// The Common Files Path. E.g. "C:\MyPojects\MyAssembly.cs".
        /// </summary>
        public AbsoluteFilePath File
        {
            get
            {
                return file.Value;
            }
        }

        /// <summary>
        /// Gets the meta information.
        /// </summary>
        public IUpgraderMetaInfo MetaInfo
        {
            get
            {
                return MetaInfoImpl;
            }
        }

        /// <summary>
        /// Performs the upgrade on the Common File defined by Path.
        /// </summary>
        /// <returns>
        /// Result of the operation.
        /// </returns>
        /// <exception cref="System.Exception">
        /// Throws if an error occured.
        /// </exception>
        public UpgraderResult Upgrade()
        {
            if (!file.IsValueSet)
            {
                throw new InvalidOperationException("Set " + @"File" + " property before calling " + "Upgrade");
            }

            if (!io.FileExists(File))
            {
                messages.Add(new Message(Message.MessageLevel.Error, "File does not exist", File));
                // A missing file yields a result carrying only the error message, with false as
                // its last argument, instead of an exception.
                return new UpgraderResult(null, null, null, null, messages, null, null, false);
            }

            if (File.File.Extension != MetaInfo.FileExtension)
            {
                throw new InvalidOperationException("We are expecting a file with the following extension: " + MetaInfo.FileExtension + ". " +
                    "Instead you are passing an extension with the following extension: " + File.File.Extension);
            }

            // Files whose version cannot be read, or whose version lies outside
            // MetaInfo.UpgradeRange, stop here with an exception.
            var isUpgraderNecessary = IsUpgradeRequired();

            if (isUpgraderNecessary != UpgradeRequired.Yes)
            {
                throw new InvalidOperationException("Before calling upgrade check whether an upgrade is necessary by calling IsUpgradeRequired()");
            }

            var result = DoUpgrade();

            // Recorded messages are appended by merging a message-only result into the result of
            // DoUpgrade.
            if (messages.Any())
            {
                result = result.Merge(new UpgraderResult(null, null, null, null, messages, null, null, false));
            }

            return result;
        }

        /// <summary>
        /// Gets the current version of the file can be upgraded by the upgrader.
        /// </summary>
        /// <returns>The current version of the file. Returns null if the version can not be resolved.</returns>
        public Version GetVersion()
        {
            Version version = GetVersionImpl();
            if (version == null) return null;
            // A readable version is normalized with MakeTwoDigits before it is returned.
            return version.MakeTwoDigits();
        }

        private UpgradeRequired IsUpgradeRequired()
        {
            Version version = GetVersionImpl();
            // An unreadable version marks a file this upgrader does not understand, which is kept
            // apart from a readable version outside the range.
            if (version == null) return UpgradeRequired.UpgraderNotCompatibleWithFile;
            if (!MetaInfo.UpgradeRange.Contains(version)) return UpgradeRequired.No;
            return UpgradeRequired.Yes;
        }

        protected void AddError(string message)
        {
            AddMessage(Message.MessageLevel.Error, message);
        }

        protected void AddWarning(string message)
        {
            AddMessage(Message.MessageLevel.Warning, message);
        }

        protected void AddInfo(string message)
        {
            AddMessage(Message.MessageLevel.Info, message);
        }

        /// <summary>
        /// Every message is tagged with the upgrader's file path.
        /// </summary>
        private void AddMessage(Message.MessageLevel l, string msg)
        {
            messages.Add(new Message(l, msg, File));
        }
    }
}
