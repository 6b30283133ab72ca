/*
 * Holds a file-lookup callback and grants full control on a folder to the everyone group. Init
 * must run before TryGetExistingFile is read, because the callback stays null until then. Granting
 * access reports failure as false rather than throwing.
 */
using System;
using System.IO;
using System.Security.AccessControl;
using Ranorex.Common.Types;

namespace Infralution.Licensing
{
    internal static class FileSystem
    {
        public static void Init(Func<AbsoluteFilePath, Opt<AbsoluteFilePath>> tryGetExistingFile)
        {
            TryGetExistingFile = tryGetExistingFile;
        }

        private static readonly string InvalidCharacters = new string(Path.GetInvalidFileNameChars());

        public static Func<AbsoluteFilePath, Opt<AbsoluteFilePath>> TryGetExistingFile { get; private set; }

        // https://stackoverflow.com/questions/9920750/granting-permission-to-a-folder-for-everyone-in-c-sharp/9921223
        public static bool GrantAccessToEverybody(string fullPath)
        {
            try
            {
                var folderPath = new DirectoryInfo(fullPath);
                var dSecurity = folderPath.GetAccessControl();
                // Subfolders and files inherit the rule, but NoPropagateInherit limits inheritance
                // to immediate children.
                dSecurity.AddAccessRule(new FileSystemAccessRule("everyone", FileSystemRights.FullControl,
                    InheritanceFlags.ContainerInherit | InheritanceFlags.ObjectInherit, PropagationFlags.NoPropagateInherit,
                    AccessControlType.Allow));
                folderPath.SetAccessControl(dSecurity);
                return true;
            }
            catch
            {
                // Any exception, such as a missing path or insufficient rights, is turned into
                // false.
                return false;
            }
        }
    }
}
