/*
 * Code-generation state for one repository file: the loaded repository, the copy used to generate
 * code, and the path of the generated code file. Initalize must run before most members. It stores
 * the repository ids on the project item, aligns the generated namespace with the file's folder
 * namespace, computes the code file path, and registers one code file whose initializer generates
 * the class from the copy. It then either clones the repository or uses it directly, in which case
 * it may seed the change-state hash. IsDirty, PrimaryChangeStateHash, SavePrimaryFile and code
 * initialization read what Initalize sets.
 */
using System.Collections.Generic;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Libs;
using Ranorex.Libs.Xml;

namespace Ranorex.Sharpdevelop {
	public class RepositoryCodeGenInfo : CodeGenInfo {

		private string repoCodeFullFileName;
		
		#region Constructor
		public RepositoryCodeGenInfo(FileProjectItem primaryFpi, bool versionCheckRequired)
			: base(primaryFpi, versionCheckRequired) {
		}
		#endregion
		
		#region Properties and Methods
		public ElementRepository RepositoryClone {
			get; private set;
		}
		
		/// <summary>
		/// Computed lazily from the clone's change state with the upper 64 bits zero; stays null
		/// while RepositoryClone is null.
		/// </summary>
		internal override GuidHash? PrimaryChangeStateHash {
			get {
				if (primaryChangeStateHash == null && RepositoryClone != null) {
					primaryChangeStateHash = GuidHash.FromLongs(0, RepositoryClone.ComputeChangeStateHash());
				}
				return primaryChangeStateHash;
			}
		}
		
		internal override string RepositoryCodeFullFileName {
			get {
				return repoCodeFullFileName;
			}
		}
		
		internal override bool IsRepositoryOwner {
			get {
				return true;
			}
		}
		
		/// <summary>
		/// The combination of secondary valid and the check if the secondary was empty was the 
		/// result of many lost data cases (many recordings).
		/// </summary>
		internal override bool IsValid {
			get {
				// A clone that has been pointed at a different file than the primary file makes
				// the info invalid.
				return base.IsValid && (RepositoryClone == null || RepositoryClone.FileName == PrimaryFileName);
			}
		}
		
		internal bool IsInitalized {
			get {
				return this.Repository != null;
			}
		}
		
		/// <summary>
		/// Read from the clone, so it requires Initalize to have run.
		/// </summary>
		internal override bool IsDirty {
			get {
				return RepositoryClone.IsDirty;
			}
		}
		
		private ElementRepository Repository { get; set; }
		
		public override void Dispose() {
		}

		/// <summary>
		/// Serializes Repository, not the clone, to XML and saves it at the primary file path.
		/// </summary>
		internal override void SavePrimaryFile() {
			XmlDoc xmlDoc = Repository.ToXmlDoc();
			ICSharpCode.SharpDevelop.FileService.SafeFileSave(PrimaryFileName, xmlDoc, false);
		}

		internal void Initalize(ElementRepository repository, bool cloneNeeded) {
			// Cleared when the namespace or class name changes. The captured hash is then not
			// seeded, and PrimaryChangeStateHash computes it from the current state instead.
			bool updateRequired = true;
			if (repository == null) {
				throw new RanorexException("Failed to initialize code generation. The repository is not loaded.");
			}
			RepositoryUtil.SetRepoId(PrimaryFpi, repository.Id.ToString());
			RepositoryUtil.SetRepoRootId(PrimaryFpi, repository.RootFolder.Id.ToString());

			FileProjectItem resultFpi = null;
			// The first non-linked project item for the file decides which project the relative
			// namespace is taken from.
			foreach (FileProjectItem fpi in FpiUtil.FindAllFileProjectItems(PrimaryFileName)) {
				if (!fpi.IsLink) {
					resultFpi = fpi;
					break;
				}
			}
			
			if (resultFpi != null) {
				string relNamespace = CodeGenUtil.GetRelativeNamespaceFromFilename(resultFpi.Project, PrimaryFileName);
				if (!string.IsNullOrEmpty(relNamespace) && repository.GeneratedCodeNamespace != relNamespace) {
					repository.GeneratedCodeNamespace = relNamespace;
					updateRequired = false;
				}
			}
			repository.ImageResourceBaseDirectory = Project.Directory;
			this.Repository = repository;
			string codeFileName = RepositoryUtil.GetRepositoryCodeFileName(Repository.FileName, Project);
			repoCodeFullFileName = CodeGenUtil.GetFullPathForCodeFile(Project, codeFileName, PrimaryFileName);
			codeItems = new List<CodeFileInfo>(1)
			{
				new CodeFileInfo(repoCodeFullFileName, Project, codefileInfo => InitializeRepoCode(codefileInfo), "RepositoryCode")
			};

			// A false result from UpdateRepoClassName also clears updateRequired.
			if (!UpdateRepoClassName(repository)) {
				updateRequired = false;
			}
			if (cloneNeeded) {
				RepositoryClone = (ElementRepository)repository.Clone();
			} else {
				RepositoryClone = repository;
				if (updateRequired) {
					primaryChangeStateHash = GuidHash.FromLongs(0, repository.CapturedChangeStateHash);
				}
			}
		}

		/// <summary>
		/// Remove link if exist so the repository link can be superseded by the real item.
		/// </summary>
		internal override void UpdateCodeFileProjectItems() {
			// Only the first linked Compile item that depends on the primary item is removed, and
			// only when the primary item itself is a link.
			if (this.PrimaryFpi.IsLink) {
				foreach (FileProjectItem fpi in Project.FindDependentUponID(PrimaryFpi.IdGuid)) {
					if (fpi.IsLink && fpi.ItemType == ICSharpCode.SharpDevelop.Project.ItemType.Compile) {
						ProjectUtil.RemoveFileProjectItem(fpi);
						break;
					}
				}
			}
		
			base.UpdateCodeFileProjectItems();
		}
		
		/// <summary>
		/// Generates code from the clone, re-indents it only when an update is required, then
		/// updates the repository item names.
		/// </summary>
		private void InitializeRepoCode(CodeFileInfo codeFileInfo) {
			codeFileInfo.InitCode(RepositoryClone.CreateCodeWithClass(Language, false, true, Project.RootNamespace));

			if (IsCodeUpdateRequired(codeFileInfo) != UpdateRequiredResult.No) {
				codeFileInfo.Code = CodeGenUtil.UpdateIndent(codeFileInfo.Code);
			}
			UpDateRepoItemNames(RepositoryClone);
		}
		#endregion
	}
}
