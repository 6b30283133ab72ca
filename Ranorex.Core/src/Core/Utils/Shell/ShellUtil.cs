/*
 * Creates and reads Windows shortcut files through the Shell.Application COM object, created once
 * on first use. Both operations find the file as an item of its folder's shell namespace and take
 * its link object. Failures while reading are logged and give null.
 */
using System;

using NLog;

using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using Shell32;

namespace Ranorex.Core.Utils.Shell
{
    internal static class ShellUtil
    {
        /// <summary>
        /// The as cast gives null if the object lacks IShellDispatch5, and Lazy builds it once, on
        /// first access.
        /// </summary>
        private static readonly Lazy<IShellDispatch5> Shell = new(() => (Activator.CreateInstance(Type.GetTypeFromProgID("Shell.Application")) as IShellDispatch5));

        private static Logger logger = LogManager.GetCurrentClassLogger();

        public static IShellLinkDual CreateShortcut(AbsoluteFilePath linkFile, AbsoluteFilePath linkTarget, string arguments = "", string description = "", string workingDirectory = null)
        {
            // The link is found as an existing folder item, so an empty file is written first,
            // replacing any file already at that path.
            System.IO.File.WriteAllBytes(linkFile.Value, new byte[0]);
            var link = GetLink(linkFile);
            if (link == null)
            {
                throw new InvalidOperationException($"Could not create link object for '{linkFile}'.");
            }

            link.Path = linkTarget.Value;
            link.Description = description;
            link.Arguments = arguments;
            if (workingDirectory != null)
            {
                link.WorkingDirectory = workingDirectory;
            }

            // Only Save writes the property values into the file.
            link.Save(linkFile.Value);
            return link;
        }

        public static string GetDescription(AbsoluteFilePath linkFile)
        {
            try
            {
                return GetLink(linkFile)?.Description;
            }
            catch (Exception ex)
            {
                logger.Warn(() => $"Failed to get link description for '{linkFile}'. {ex}");
                return null;
            }
        }

        public static IShellLinkDual GetLink(AbsoluteFilePath linkFile)
        {
            linkFile.CheckNotNull(nameof(linkFile));
            try
            {
                // Any null along the chain, such as a missing folder or file, gives null instead
                // of an exception.
                var file = Shell.Value.NameSpace(linkFile.Directory.Value)?.Items()?.Item(linkFile.File.Value);
                return (IShellLinkDual)file?.GetLink;
            }
            catch (Exception ex)
            {
                logger.Warn(() => $"Failed to get link for '{linkFile}'. {ex}");
                return null;
            }
        }
    }
}
