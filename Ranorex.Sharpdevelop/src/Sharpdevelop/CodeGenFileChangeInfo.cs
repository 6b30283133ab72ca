/*
 * Records, for each project file item, a change hash, the last code-generation timestamp and the
 * file length, plus child entries for related code files keyed case-insensitively by item id.
 * CreateXmlNode writes an entry as a "codegenfilechangeinfo" element with attributes and nested
 * child elements. FromNode reads such elements back and drops any entry, at any depth, whose item
 * no longer exists in the project. FromPrimaryFpiID builds a fresh entry from the file's current
 * length, then AddChildCodeItemsFromFile attaches children for a repository's code file or a
 * recording's code files.
 */
using System;
using System.Collections.Generic;
using System.IO;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Sharpdevelop
{
	public class CodeGenFileChangeInfo
	{
		/// <summary>
		/// Backing field for LastCodeGenTimeStamp; the property traces whenever this is read or
		/// written as null.
		/// </summary>
		private long? lastCodeGenTimeStamp;
		
		public CodeGenFileChangeInfo(string fileItemId)
		{
			FileItemId = fileItemId;
		    ChildCodeItems = new Dictionary<string, CodeGenFileChangeInfo>(StringComparer.OrdinalIgnoreCase);
		}
		
		private CodeGenFileChangeInfo(XmlNode node)
		{
			FileItemId = node.Get<string>("fileitemid", "");
			// A missing changehash attribute leaves ChangeHash null; a present one is read as a
			// Guid and wrapped in a GuidHash.
			var hashGuid = node.Get<Guid?>("changehash", null);
			ChangeHash = hashGuid == null ? null : GuidHash.FromGuid(hashGuid.Value);
			LastCodeGenTimeStamp = node.Get("lastcodegentimestamp", (long?)null);
			FileLength = node.Get("filelength", 0L);

			ChildCodeItems = new Dictionary<string, CodeGenFileChangeInfo>(StringComparer.OrdinalIgnoreCase);
			if (node.Children != null)
			{
				foreach (var childNode in node.Children)
				{
					// FromNode returns null for unexpected element names and for items no longer
					// in the project, so such children are skipped here.
					CodeGenFileChangeInfo info = FromNode(childNode);
					if (info != null) {
						// Indexer assignment means a later child with the same id, in any letter
						// case, replaces an earlier one.
						ChildCodeItems[info.FileItemId] = info;
					}
				}
			}
		}

		public Dictionary<string, CodeGenFileChangeInfo> ChildCodeItems
		{
			get; set;
		}

		public string FileItemId { get; private set; }

		public GuidHash? ChangeHash { get; set; }

		public long? LastCodeGenTimeStamp
		{
			get {
				// The project lookup runs only when tracing is enabled, so ordinary reads cost a
				// null check.
				if (LoggingService.IsTraceEnabled && lastCodeGenTimeStamp == null) {
					var file = ProjectService.FindFileByID(FileItemId);
					if (file != null) {
						LoggingService.Trace("Get LastCodeGenTimeStamp is null for: " + file.FileName);
					}
				}
				return lastCodeGenTimeStamp;
			}
			set {
				lastCodeGenTimeStamp = value;
				if (LoggingService.IsTraceEnabled && lastCodeGenTimeStamp == null) {
					var file = ProjectService.FindFileByID(FileItemId);
					if (file != null) {
						LoggingService.Trace("Set LastCodeGenTimeStamp is null for: " + file.FileName);
					}
				}
			}
		}

		public long FileLength { get; set; }

		public static CodeGenFileChangeInfo FromNode(XmlNode node)
		{
			// Null nodes and elements with any other name yield null, so callers must handle a
			// null result.
			if (node != null && node.Name == "codegenfilechangeinfo")
			{
				var info = new CodeGenFileChangeInfo(node);
				// only return item, if fileitem actually still exists in project
				if (ProjectService.FindFileByID(info.FileItemId) != null)
					return info;
			}
			return null;
		}
		
		public XmlNode CreateXmlNode(XmlNode parent)
		{
			var node = new XmlNode(XmlNodeType.Element, "codegenfilechangeinfo", parent);
			node.AddAttribute("fileitemid", FileItemId);
			if (ChangeHash != null)
				node.AddAttribute("changehash", ChangeHash.ToString());
			if (LastCodeGenTimeStamp != null)
				node.AddAttribute("lastcodegentimestamp", LastCodeGenTimeStamp.ToString());
			node.AddAttribute("filelength", FileLength.ToString());

			foreach (var childCodeItem in ChildCodeItems.Values)
			{
				var xmlChildNode = childCodeItem.CreateXmlNode(node);
				node.AddChild(xmlChildNode);
			}
			return node;
		}
		
		static internal void AddChildCodeItemsFromFile(CodeGenFileChangeInfo primaryInfo)
		{
			var primaryFpi = ProjectService.FindFileByID(primaryInfo.FileItemId);
			if (primaryFpi != null) {
				if (primaryFpi.IsRepository) {   // Add CodeFpi info
					var codeFpi = RepositoryUtil.GetRepoCodeFpi(primaryFpi);
					// Existing entries are left alone, keeping their stored hash and length; only
					// missing children are created.
					if (codeFpi != null && !primaryInfo.ChildCodeItems.ContainsKey(codeFpi.IdGuid)) {
						primaryInfo.ChildCodeItems[codeFpi.IdGuid] = GetChildCodeGenInfo(codeFpi);
					}
				} else { // Add recording fpi infos
					RecorderUtil.GetRecordingCodeFpis(primaryFpi, out var recCodeFpi, out var recBaseCodeFpi, out var recBaseManualCodeFpi,
						                            out var recBaseRecCodeFpi);
					if (recCodeFpi != null && !primaryInfo.ChildCodeItems.ContainsKey(recCodeFpi.IdGuid)) {
						primaryInfo.ChildCodeItems[recCodeFpi.IdGuid] = GetChildCodeGenInfo(recCodeFpi);
					}
					if (recBaseCodeFpi != null && !primaryInfo.ChildCodeItems.ContainsKey(recBaseCodeFpi.IdGuid)) {
						primaryInfo.ChildCodeItems[recBaseCodeFpi.IdGuid] = GetChildCodeGenInfo(recBaseCodeFpi);
					}
					if (recBaseManualCodeFpi != null && !primaryInfo.ChildCodeItems.ContainsKey(recBaseManualCodeFpi.IdGuid)) {
						primaryInfo.ChildCodeItems[recBaseManualCodeFpi.IdGuid] = GetChildCodeGenInfo(recBaseManualCodeFpi);
					}
				}
			}
		}

		internal static CodeGenFileChangeInfo FromPrimaryFpiID(string primaryFileId)
		{
		    var primaryFcgi = new CodeGenFileChangeInfo(primaryFileId);
		    var primaryFpi = ProjectService.FindFileByID(primaryFileId);
            // If the file is missing, reading FileInfo.Length throws; the error is logged and the
            // entry is returned with length 0 and no children.
            try {
				if (primaryFpi != null)
				{
					var managedCodeFile = new FileInfo(primaryFpi.FileName);
					// A new primary entry starts with no hash and no timestamp; only the length
					// reflects the file.
					primaryFcgi.SetValues(null, null, managedCodeFile.Length);
				    AddChildCodeItemsFromFile(primaryFcgi);
				}
			} catch (Exception e) {
				LoggingService.Error(e);
			}
		    return primaryFcgi;
		}

		internal void SetValues(GuidHash? changeHash, long? codeGenTimeStamp, long fileLength)
		{
			ChangeHash = changeHash;
			FileLength = fileLength;
			LastCodeGenTimeStamp = codeGenTimeStamp;
		}

		internal void Invalidate()
		{
			LastCodeGenTimeStamp = null;
			ChangeHash = null;
			// Children lose only their timestamps; their hashes and lengths stay as they were.
			foreach (var childCodeItem in ChildCodeItems.Values)
			{
				childCodeItem.LastCodeGenTimeStamp = null;
			}
		}

		private static CodeGenFileChangeInfo GetChildCodeGenInfo(FileProjectItem codeFpi)
		{
			var managedCodeFile = new FileInfo(codeFpi.FileName);
			var childInfo = new CodeGenFileChangeInfo(codeFpi.IdGuid);
			var content = StringTools.ReadUtf8StringFromFileOrStream(codeFpi.FileName, null);
			// The hash is built from the content string's GetHashCode in the first long, with zero
			// as the second. The timestamp stays null until code generation sets it.
			childInfo.SetValues(GuidHash.FromLongs(content.GetHashCode(), 0), null, managedCodeFile.Length);
			return childInfo;
		}
	}
}
