using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using Ranorex.Common.Types;

namespace Ranorex.Dex.Common.Util
{
    /// <summary>
    /// Hashes of folder contents, to tell whether the files changed.
    /// </summary>
    public static class FolderHash
    {
        /// <summary>
        /// Hash over the files' paths relative to the folder, their sizes and last write times;
        /// None when there are no files.
        /// </summary>
        public static Opt<string> FileWriteTime(AbsoluteDirPath folder, IEnumerable<AbsoluteFilePath> files)
        {
            var lines = files.Select(f => new FileInfo(f.Value))
                             .Select(i => $"{i.FullName.Substring(folder.Value.Length)}|{i.Length}|{i.LastWriteTimeUtc.Ticks}")
                             .OrderBy(l => l, StringComparer.OrdinalIgnoreCase)
                             .ToList();
            if (lines.Count == 0)
            {
                return Opt<string>.None;
            }

            using (var sha = SHA256.Create())
            {
                var hash = sha.ComputeHash(Encoding.UTF8.GetBytes(string.Join("\n", lines)));
                return Opt.From(BitConverter.ToString(hash).Replace("-", string.Empty));
            }
        }
    }
}
