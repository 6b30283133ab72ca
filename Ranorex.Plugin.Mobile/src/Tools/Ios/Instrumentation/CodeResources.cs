/*
 * Builds the in-memory property list that goes into a bundle's _CodeSignature/CodeResources file
 * and serializes it as XML. The constructor does all the work. It walks the package entries under
 * the bundle directory twice: once to fill "files" with a SHA-1 digest per file, and once to fill
 * "files2" with SHA-1 and SHA-256 digests or a symlink target. It then adds two fixed rule sets.
 * SaveData only writes that finished dictionary, so repeated calls produce the same output.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Ranorex.Common;
using Ranorex.Common.Types;
using Ranorex.Common.Validation;
using PlistCS;

namespace Ranorex.Plugin.Mobile.Tools.Ios.Instrumentation
{
	#region --- class CodeResources ---
	internal sealed class CodeResources
	{
		/// <summary>
		/// Bundle directory whose descendants are hashed; the keys in both file tables are paths
		/// relative to it.
		/// </summary>
		private readonly CIString binaryDir;
		private readonly HashSet<IIpaPackageEntry> ipaPackageEntries;

		private const string	rules			= @"
		<dict>
			<key>.*</key>
			<true/>
		</dict>
		";

	    private const string	rules2			= @"
		<dict>
			<key>.*</key>
			<true/>
			<key>^(Frameworks|SharedFrameworks|PlugIns|Plug-ins|XPCServices|Helpers|MacOS|Library/(Automator|Spotlight|LoginItems))/</key>
			<dict>
				<key>nested</key>
				<true/>
				<key>weight</key>
				<real>0.0</real>
			</dict>
			<key>^[^/]+$</key>
			<dict>
				<key>top</key>
				<true/>
				<key>weight</key>
				<real>0.0</real>
			</dict>
		</dict>
	";

		/// <summary>
		/// Root dictionary of the output plist, filled once by CreateHashes with the keys files,
		/// files2, rules and rules2.
		/// </summary>
		private readonly Dictionary<string, object> infoPlistDict = new Dictionary<string, object>();

	    public CodeResources(CIString binaryDir, HashSet<IIpaPackageEntry> ipaPackageEntries)
	    {
            binaryDir.CheckNotNull("binaryDir");
            ipaPackageEntries.CheckNotNull("ipaPackageEntries");
	        this.binaryDir = binaryDir;
	        this.ipaPackageEntries = ipaPackageEntries;
	        CreateHashes();
	    }

	    #region -- interface CodeResourcesCreate --
		internal byte[] SaveData()
		{
			// Plist.UseIndentForDataElement is a static setting shared by every writer, so the
			// previous value is saved here and put back in the finally block even if writeXml
			// throws.
			bool save = Plist.UseIndentForDataElement;
			try
			{
				Plist.UseIndentForDataElement = true;

			    using (var inMemoryStream = new MemoryStream())
			    {
			        Plist.writeXml(infoPlistDict, inMemoryStream);
			        return inMemoryStream.ToArray();
			    }
			}
			finally
			{
				Plist.UseIndentForDataElement = save;
			}
		}
		#endregion

		#region -- class CodeResources --
		internal const string CodeResourcesDirName = "_CodeSignature";
		internal const string CodeResourcesName = "CodeResources";
		internal static readonly string CodeResourceFullName
			= "_CodeSignature/CodeResources";

		/// <summary>
		/// Shared walker for both hash tables. GetHashPListBlockFunc turns an entry's bytes and
		/// symlink flag into the value stored under its bundle-relative path, and a null result
		/// leaves the entry out. A later entry with the same relative path overwrites the earlier
		/// one.
		/// </summary>
		private static void InMemoryHashCreation<T>(CIString folder, HashSet<IIpaPackageEntry> ipaPackageEntries,
            Dictionary<string, T> filesDict, Func<byte[], bool, T> GetHashPListBlockFunc)
		{
			foreach (IIpaPackageEntry entry in ipaPackageEntries)
			{
                if(!entry.IsDirectory && IpaPackageEntry.IsDescendantOf(entry, folder))
                {
                    // binaries on the same level as the bundle directory are not hashed
                    if ( !(entry.IsBinary == true &&
                       IpaPackageEntry.IsMemberOfFolderSameLevel(entry, folder)) )
                    {
                        var relPath = IosUtil.GetRelativePath1(folder, entry.Path);
                        // no self referential signature of the CodeResources file
                        if(relPath.Equals(CodeResourceFullName))
                        {
                            continue;
                        }

                        // GetData is called for each matching entry on every pass, so over the
                        // whole constructor each file is read twice.
                        T hashPListBlock = GetHashPListBlockFunc(entry.GetData(), entry.IsSymLink);
                        if(hashPListBlock != null)
                        {
                            filesDict[relPath] = hashPListBlock;
                        }
                    }
                }
			}
		}

		private void CreateHashes()
		{
			var hashes = new Dictionary<string, byte[]>();

		    // Symlinks get no entry in "files": the lambda returns null for them, and the walker
		    // skips null results.
		    InMemoryHashCreation(binaryDir, ipaPackageEntries, hashes, (data, isSymlink) =>
		    {
                if(isSymlink)
                {
                    return null;
                }
                return IosUtil.GetSHA1Digest(data);
            });
            infoPlistDict.Add("files", hashes);

		    var hashes2 = new Dictionary<string, Dictionary<string, object>>();
		    InMemoryHashCreation(binaryDir, ipaPackageEntries, hashes2, (data, isSymlink) =>
		    {
		        var hashPlistBlock = new Dictionary<string, object>();

                if (isSymlink)
                {
                    // For a symlink the entry data is the link target, which is stored as UTF-8
                    // text instead of digests.
                    string symlink = Encoding.UTF8.GetString(data);
                    hashPlistBlock["symlink"] = symlink;
                }
                else
                {
                    byte[] hash = IosUtil.GetSHA1Digest(data);
                    hashPlistBlock["hash"] = hash;
                    byte[] hash2 = IosUtil.GetSHA256Digest(data);
                    hashPlistBlock["hash2"] = hash2;
                }
                return hashPlistBlock;
            });
            infoPlistDict.Add("files2", hashes2);

		    // The rule sets are fixed XML text passed as DocumentFragment objects rather than
		    // built as dictionaries.
		    infoPlistDict.Add("rules", new DocumentFragment(rules));
			infoPlistDict.Add("rules2", new DocumentFragment(rules2));
		}
		#endregion

	}
	#endregion
}
