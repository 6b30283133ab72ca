using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics.CodeAnalysis;
using System.Diagnostics.Contracts;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using ICSharpCode.SharpZipLib.Zip;
using Ranorex.Common;
using Ranorex.Core.Blob;
using Ranorex.Core.Data;
using Ranorex.Core.Path;
using Ranorex.Core.Testing;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.Xml;
using XmlNames = Ranorex.Libs.Domain.XmlNodeNames.ElementRepository;
using XmlAttrNames = Ranorex.Libs.Domain.XmlAttributeNames;
using Ranorex.Common.Types;
using Ranorex.Common.IO;

namespace Ranorex.Core.Repository
{
    using DateTime = System.DateTime;
	/// <summary>
	/// A Repository containing <see cref="RepositoryEntry">RepositoryEntries</see>.
	/// </summary>
	[Serializable]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[Description("Define a repository containing the structure of various graphical user interfaces.")]
	public class ElementRepository : ICloneable, IVariableBindingContainer
	{
		internal static readonly string RepositoryNameXmlAttributeName = "name";
		internal static readonly string RepositoryXmlNodeName = XmlNames.Repository;
		internal static readonly string RootFolderXmlNodeName = "rootfolder";
		internal static readonly string FolderXmlNodeName = "folder";
		internal static readonly string ItemXmlNodeName = "item";

		internal static readonly string RepositoryImagesFolderName = "RepositoryImages";

		private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
		private static readonly Guid RepoIdGuid = new Guid("21E9E8D663EF497884DFBB1C9E80D627");
		private static readonly IFileSystemService FileSvc = BaseServices.FileSystem;

		private readonly Dictionary<RuntimeToken, RepositoryEntry> tokenCache =
			new Dictionary<RuntimeToken, RepositoryEntry>();

		private const string IdAttribute = "id";
		private const int SaveBufferSize = 256 * 1024;

		private string name;
		private string rxversion; // version of Ranorex that created/last saved this repo file
		private Guid id = Guid.NewGuid();
		private string fileName;
		private string relativeFilePath;
		private string generatedCodeClassName;
		private string generatedCodeNamespace;
		private long capturedChangeStateHash;
		private IDictionary<RxPath, ElementInfo> pathElementMap = new RxSyncDictionary<RxPath, ElementInfo>();
		private RepositoryRootFolder rootFolder;
		[NonSerialized]
		private VariableStore variableStore;
		private string imageResourceBaseDirectory;


		private readonly Dictionary<Guid, RepositoryEntry> flatEntryListById = new Dictionary<Guid, RepositoryEntry>();
		private readonly Dictionary<RxPath, List<RepositoryEntry>> entriesByPath = new Dictionary<RxPath, List<RepositoryEntry>>();

		/// <summary>
		/// Creates a new <see cref="ElementRepository"/>.
		/// </summary>
		public ElementRepository(string name)
			: this(name, null)
		{
		}

		/// <summary>
		/// Creates a new <see cref="ElementRepository"/>.
		/// </summary>
		public ElementRepository(string name, VariableStore variableStoreReference)
		{
			this.name = StringTools2.FixName(name, false, "");
			rootFolder = RepositoryRootFolder.Create(this, "Root");
			variableStore = variableStoreReference != null ? variableStoreReference.Clone(this) : new VariableStore(this);
			CaptureChangeState();
		}

		/// <summary>
		/// Event raised when FileName changes
		/// </summary>
		public event EventHandler FileNameChanged;
		/// <summary>
		/// Event raised when the repo image store is opened for reading between begin and end update calls
		/// </summary>
		public static event FileNameResolveEventHandler ImageStoreFileNameResolving;

		/// <summary>
		/// Event raised when the repo image store is newly created during begin and end update
		/// </summary>
		public static event FileNameResolveEventHandler ImageStoreFileCreated;
		/// <summary>
		/// Event raised before the repo image store is opened for writing.
		/// </summary>
		public static event EventHandler ImageStoreBeginUpdating;
		/// <summary>
		/// Event raised after the repo image store has been closed for writing.
		/// </summary>
		public static event EventHandler ImageStoreEndUpdating;

		/// <summary>
		/// Returns a hash evaluation all informations of the <see cref="ElementRepository">Repository</see> excluding the images.
		/// </summary>
		/// <remarks>
		/// This hash is used in RXC to determine if a repository is dirty and to detect if it has changed since loading. It gets
		/// recalculated right after loading or saving the repository.
		/// </remarks>
		public long CapturedChangeStateHash => capturedChangeStateHash;
		/// <summary>
		/// Gets or sets the <see cref="Data.VariableStore"/> of this repository.
		/// </summary>
		[Category("Design")]
		[Description("Table with all the variables needed to create strings for the recognition and search path")]
		public VariableStore VariableStore
		{
			get => variableStore;
			set
			{
				variableStore = value ?? throw new ArgumentNullException("value");
				variableStore.Container = this;
			}
		}

		/// <summary>
		/// Gets or sets the unique identifier of this <see cref="ElementRepository">Repository</see>.
		/// </summary>
		[Browsable(false)]
		public Guid Id
		{
			get => id;
			set
			{
				if (id != value)
				{
					// change variable registry to not use ProcessWide Registry
					variableStore = variableStore.Clone(true);
					id = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the name of this <see cref="ElementRepository">Repository</see>.
		/// </summary>
		[Category("Repository")]
		[Description("Repository name")]
		public string Name
		{
			get => name;
			set => name = StringTools2.FixName(value, false, "");
		}

		/// <summary>
		/// Gets or sets the ImageStore filename of this <see cref="ElementRepository">Repository</see>.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public string ImageStoreFileName { get; set; }

		/// <summary>
		/// Gets or sets the <see cref="PathElementMap"/> of this <see cref="ElementRepository">Repository</see>.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public IDictionary<RxPath, ElementInfo> PathElementMap
		{
			get => pathElementMap;
			set => pathElementMap = value;
		}

		/// <summary>
		/// Gets or sets the file name of this <see cref="ElementRepository">Repository</see>.
		/// </summary>
		[Browsable(false)]
		public string FileName
		{
			get => fileName;
			set
			{
				if (fileName != value)
				{
					fileName = value;
					FileNameChanged?.Invoke(this, EventArgs.Empty);
				}
			}
		}

		internal string RelativeFilePath
		{
			get => relativeFilePath;
			set => relativeFilePath = value;
		}

		internal IDictionary<string, CompressedImage> ExternalImages { get; private set; }

		/// <summary>
		/// Gets or sets the class name for the generated code representation of the <see cref="ElementRepository">Repository</see>.
		/// </summary>
		[Category("Repository")]
		[Description("Repository name to use when generating code.")]
		[TypeConverter(typeof(RepositoryCodeConvertFromStringConverter))]
		public string GeneratedCodeClassName
		{
			get => generatedCodeClassName ?? Configuration.Current.Repository.GeneratedCodeClassName;
			set
			{
				string name;
				if (CheckGeneratedCodeClassName(value, out name) != null)
					return;

				generatedCodeClassName = name;
			}
		}

		/// <summary>
		/// Gets or sets the namespace for the generated code representation of the <see cref="ElementRepository">Repository</see>.
		/// </summary>
		[Category("Repository")]
		[Description("Namespace to use when generating code.")]
		[TypeConverter(typeof(RepositoryCodeConvertFromStringConverter))]
		public string GeneratedCodeNamespace
		{
			get => generatedCodeNamespace ?? Configuration.Current.Repository.GeneratedCodeNamespace;
			set
			{
				string namespc;
				if (CheckGeneratedCodeNamespace(value, out namespc) != null)
					return;

				generatedCodeNamespace = namespc;
			}
		}

		/// <summary>
		/// Gets or sets the base directory for loading referenced image resources for the generated code representation
		/// of the <see cref="ElementRepository">Repository</see>.
		/// </summary>
		/// <remarks>
		/// If the value is a relative path, it is relative to the current directory.
		/// If it is null or empty, referenced image images are not loaded.
		/// </remarks>
		[Category("Repository")]
		[Description("Base directory for loading referenced image resources.")]
		public string ImageResourceBaseDirectory
		{
			get => imageResourceBaseDirectory ?? (imageResourceBaseDirectory = string.Empty);
			set
			{
				CheckImageResourceBaseDirectory(value);
				imageResourceBaseDirectory = value;
			}
		}

		/// <summary>
		/// Gets the root folder of this repository.
		/// </summary>
		[Browsable(false)]
		public RepositoryRootFolder RootFolder => rootFolder;

		/// <summary>
		/// Gets the value indicating if this<see cref="ElementRepository"/> has unsaved changes.
		/// </summary>
		/// <value>
		///   <c>true</c> if [this repository contains unsaved changes]; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[ReadOnly(true)]
		public bool IsDirty => ComputeChangeStateHash()!= capturedChangeStateHash;

		/// <summary>
		/// Gets a value indicating whether this <see cref="ElementRepository" /> is internal.
		/// </summary>
		/// <value>
		///   <c>true</c> if he repository has not been saved to disk yet; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[ReadOnly(true)]
		public bool IsInternal => string.IsNullOrEmpty(FileName);

		/// <summary>
		/// Gets a value indicating whether this <see cref="ElementRepository" /> is empty.
		/// </summary>
		/// <value>
		///   <c>true</c> if the repository contains no child entries; otherwise, <c>false</c>.
		/// </value>
		[Browsable(false)]
		[ReadOnly(true)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public bool IsEmpty => flatEntryListById.Count == 0;

		/// <summary>
		/// Gets or sets a value indicating whether this repository is readonly.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public bool IsReadOnly { get; set; }

		/// <summary>
		/// Gets a value indicating whether this repository is a clone.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public bool IsClone { get; private set; } = false;

		/// <summary>
		/// Gets the file name of the image resource used by the generated code.
		/// </summary>
		public string ImageResourceFileName => GetImageResourceFileName(ImageResourceBaseDirectory);

		/// <summary>
		/// Gets all <see cref="RepositoryItem">RepositoryItems</see>.
		/// </summary>
		public IList<RepositoryItem> AllItems
		{
			get
			{
				var list = new List<RepositoryItem>();
				foreach (RepositoryEntry e in flatEntryListById.Values)
				{
					if (e is RepositoryItem item)
						list.Add(item);
				}
				return list;
			}
		}

		/// <summary>
		/// Gets all <see cref="RepositoryEntry">RepositoryEntries</see>.
		/// </summary>
		public IList<RepositoryEntry> AllEntries => new List<RepositoryEntry>(flatEntryListById.Values);

		/// <summary>
		/// Gets all <see cref="RepositoryFolder">RepositoryFolders</see>.
		/// </summary>
		public IList<RepositoryFolder> AllFolders
		{
			get
			{
				var list = new List<RepositoryFolder>();
				foreach (RepositoryEntry e in flatEntryListById.Values)
				{
					if (e is RepositoryFolder folder)
						list.Add(folder);
				}
				return list;
			}
		}

		/// <summary>
		/// Gets a collection with the names of all variables used by this repository.
		/// </summary>
		/// <value>
		/// The variable names.
		/// </value>
		[Browsable(false)]
		[ReadOnly(true)]
		public ICollection<CaseInsensitiveString> VariableNames => new List<CaseInsensitiveString>(CorrectVariableNamesCase(CollectVariableNames()).Keys);

		/// <summary>
		/// Gets a collection with the names which are forbidden for this repository.
		/// </summary>
		[Browsable(false)]
		[ReadOnly(true)]
		public ICollection<CaseInsensitiveString> ForbiddenVariableNames
		{
			get => new CaseInsensitiveString[] { GeneratedCodeClassName, "Location" };
		}

		/// <summary>
		/// Gets a dictionary, containing all the saved "live" RepositoryEntries with their tokens as their keys.
		/// </summary>
		internal Dictionary<RuntimeToken, RepositoryEntry> TokenCache => tokenCache;

		/// <summary>
		/// Gets or sets a temporary blob data structrue that is used to pass as file format stream when serializing
		/// </summary>
		internal Blob.BlobStore TempImageStore { get; set; }

		/// <summary>
		/// Searches for the <see cref="RepositoryEntry">RepositoryEntry</see> with the given <paramref name="id"/>.
		/// </summary>
		/// <returns>
		/// The <see cref="RepositoryEntry">RepositoryEntry</see> with the given <paramref name="id"/> or <c>null</c> if none
		/// was found.
		/// </returns>
		public RepositoryEntry this[Guid id]
		{
			get
			{
				flatEntryListById.TryGetValue(id, out var res);
				return res;
			}
		}

		/// <summary>
		/// Searches for the <see cref="RepositoryItem">RepositoryItems</see> with the given <paramref name="path"/>.
		/// </summary>
		/// <returns>
		/// The list of all <see cref="RepositoryItem">RepositoryItems</see>s with the given <paramref name="path"/>.
		/// or an empty list if none was found.
		/// </returns>
		public IList<RepositoryEntry> this[RxPath path] =>
			entriesByPath.TryGetValue(path, out List<RepositoryEntry> res) && res.Count > 0
			? res
			: (IList<RepositoryEntry>)new RepositoryEntry[0];

		/// <summary>
		/// Helper function for getting the repository version from a file
		/// </summary>
		/// <param name="recordTableFilename">Repository file path</param>
		/// <returns>Version string</returns>
		public static string ResolveVersion(string recordTableFilename)
		{
			return XmlTools.PreviewXmlAttribute(recordTableFilename, new PreviewXmlData(XmlNames.Repository, XmlAttrNames.RxVersionAttributeName));
		}

		/// <summary>
		/// Creates a repository from the given XML string.
		/// </summary>
		/// <param name="memento">The memento containing the XML string to load the repository from.</param>
		/// <param name="current">Pass an already loaded repo to update the structure from the given memento if possible
		/// (otherwise a new instance will be created).</param>
		public static ElementRepository CreateFromMemento(Memento memento, ElementRepository current)
		{
			ElementRepository repo = CreateFromXmlNode(XmlDoc.CreateFromString(memento.XmlString, false), false, current, memento.ExternalImages);

			if (current != null)
				repo.FileName = current.FileName;

			return repo;
		}

		/// <summary>
		/// Creates a repository from the given XML node.
		/// External images are loaded from the specified path if available.
		/// </summary>
		public static ElementRepository CreateFromXmlNode(XmlNode node, bool newGuids, ElementRepository changeStateRef, IDictionary<string, CompressedImage> externalImages)
		{
			try
			{
				ElementRepository repository = CreateFromXmlNode(node, externalImages,
					changeStateRef != null ? changeStateRef.capturedChangeStateHash : 0);

				if (newGuids)
				{
					repository.Id = Guid.NewGuid();
					repository.RootFolder.Id = Guid.NewGuid();
				}
				return repository;
			}
			catch (Exception ex)
			{
				throw new RanorexException("Repository XML format is invalid.", ex);
			}
		}

		/// <summary>
		/// Creates a repository from the given XML node.
		/// </summary>
		public static ElementRepository CreateFromXmlNode(XmlNode node)
		{
			return CreateFromXmlNode(node, (IDictionary<string, CompressedImage>)null, 0);
		}

		/// <summary>
		/// Creates a repository from the given XML node. External images are specified externally
		/// and not contained in the given XML node.
		/// </summary>
		public static ElementRepository CreateFromXmlNode(XmlNode node, IDictionary<string, CompressedImage> externalImages, long oldChangeStateHash)
		{
			try
			{
				var repository = new ElementRepository(node[RepositoryNameXmlAttributeName])
				{
					ExternalImages = externalImages
				};

				repository.rxversion = node.Get<string>(XmlAttrNames.RxVersion, null);

				bool repoIdRetrieved = false;
				if (node.HasAttribute(IdAttribute))
					repository.id = node.Get<Guid>(IdAttribute);
				else
				{
					repository.id = Guid.NewGuid();
					repoIdRetrieved = true;
				}

				if (node.HasChild("codegen"))
				{
					repository.GeneratedCodeClassName = node.Child("codegen")["classname"];
					repository.GeneratedCodeNamespace = node.Child("codegen")["namespace"];
				}
				string folderNodeName = FolderXmlNodeName;
				if (node.HasChild(RootFolderXmlNodeName))
					folderNodeName = RootFolderXmlNodeName;
				repository.rootFolder = node.HasChild(folderNodeName)
											? RepositoryRootFolder.Create(node.Child(folderNodeName), repository)
											: RepositoryRootFolder.Create(repository, "empty");

				bool changeDetected = false;
				if (node.HasChild("variables"))
					repository.variableStore = new VariableStore(repository, node.Child("variables"), out changeDetected);

				repository.ExternalImages = null;

				// calculate current changestate hash
				if (oldChangeStateHash == 0)
					repository.CaptureChangeState();
				else
					repository.capturedChangeStateHash = oldChangeStateHash;

				// if repository antry ids had changed we need to make sure that the repository is saved
				if (repoIdRetrieved | changeDetected)
					repository.capturedChangeStateHash++;

				return repository;
			}
			catch (Exception ex)
			{
				throw new RanorexException("Repository XML format is invalid.", ex);
			}
		}

		/// <summary>
		/// Creates a repository from a file.
		/// </summary>
		public static ElementRepository CreateFromFile(string fileName, Stream stream)
		{
			ElementRepository repository = CreateFromXmlNode(
				stream != null
					? new XmlDoc(stream)
					: XmlDoc.CreateFromString(StringTools.ReadUtf8StringFromFileOrStream(fileName, stream)), // load from given stream (if provided) or from given file
				null, 0);

			// explicitly set repo.FileName to null if the repo file cannot be found (otherwise a file based save will fail)
			if (File.Exists(fileName))
			{
				repository.FileName = System.IO.Path.GetFullPath(fileName);
				repository.Name = System.IO.Path.GetFileNameWithoutExtension(repository.FileName);
			}
			else if (!string.IsNullOrEmpty(repository.FileName))
			{
				repository.Name = System.IO.Path.GetFileNameWithoutExtension(repository.FileName);
			}

			return repository;
		}

		/// <summary>
		/// Creates a repository from a file.
		/// </summary>
		public static ElementRepository CreateFromFile(string fileName)
		{
			using (var stream = new FileStream(fileName, FileMode.Open, FileAccess.Read, FileShare.Read, SaveBufferSize))
				return CreateFromFile(fileName, stream);
		}

		/// <summary>
		/// Updates the resource file used by the generated code in <paramref name="outputDirectory"/>.
		/// </summary>
		public static void UpdateImageResource(string repoFilePath, string outputDirectory)
		{
			var reader = new RepositoryXmlReader(repoFilePath);
			UpdateImageResource(GetImageResourceFileName(outputDirectory, reader.RepoName, reader.RootFolderId),
								reader.GetImagesFromXml);
		}

		/// <summary>
		/// Gets the directory where repositories are saved by default.
		/// </summary>
		public static string GetRepositoryDirectory()
		{
			return System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.MyDocuments), "Ranorex\\Repositories");
		}

		/// <summary>
		/// Creates a unique name for a new entry under the given parent folder, starting with
		/// the given name and appending a number.
		/// </summary>
		public static string MakeUniqueName(RepositoryFolder parentFolder, string name)
		{
			// Make name unique
			string newName = name;
			int cnt = 1;
			while (parentFolder.IsNameUsed(newName) != null)
			{
				newName = name + cnt;
				cnt++;
			}

			return newName;
		}

		/// <summary>
		/// Creates an appropriate repository entry from the given XML node.
		/// </summary>
		/// <param name="owner">The repository owning the new entry.</param>
		/// <param name="parentFolder">The parent folder.</param>
		/// <param name="node">The XML node describing the entry to be created.</param>
		/// <returns>A <see cref="RepositoryEntry"/>.</returns>
		public static RepositoryEntry CreateRepositoryEntryFromXmlNode(ElementRepository owner, RepositoryFolder parentFolder, XmlNode node)
		{
			bool isRooted = node.Get("isrooted", false);
			RepositoryEntry entry = null;
			if (node.Name==ItemXmlNodeName)
				 entry= new RepositoryItem(node, owner, parentFolder);
			else if (node.Name == FolderXmlNodeName && isRooted)
				entry = new RootedRepositoryFolder(node, owner, parentFolder);
			else if (node.Name == FolderXmlNodeName && !isRooted)
				entry = new SimpleRepositoryFolder(node, owner, parentFolder);
			else if (node.Name == "appfolder")
				entry = RepositoryAppFolder.Create(node, owner, parentFolder);
			return entry;
		}

		/// <summary>
		/// Tries reading the repo image storage file name from the stable repo file with the given filename.
		/// </summary>
		public static bool TryGetRepoIdFromStoreFile(string fileName, out Guid result)
		{
			result = default(Guid);
			try
			{
				BlobStore repoImageStore = new BlobStore(fileName, false);
				if(repoImageStore.TryGet(RepoIdGuid, out var repoIdBytes))
				{
					result = new Guid(repoIdBytes);
					return true;
				}
				return false;
			}
			catch
			{
				return false;
			}
		}

		/// <summary>
		/// Stores internally a hash of all repository data. The reported dirty state is based on this
		/// hash being identical after loading, saving, etc.
		/// This method should be normally called after loading, saving, etc.
		/// </summary>
		public void CaptureChangeState()
		{
			capturedChangeStateHash = ComputeChangeStateHash();
		}

		/// <summary>
		/// Calculates the hashcode of the current repository.
		/// </summary>
		public long ComputeChangeStateHash()
		{
			var hash = LongHash.Begin();
			hash.Add(name);
			hash.Add(id);
			hash.Add(rxversion);
			hash.Add(GeneratedCodeClassName);
			hash.Add(GeneratedCodeNamespace);
			rootFolder.AppendChangeStateHash(hash);
			variableStore.AppendChangeStateHash(hash);
			return hash.Finish();
		}

		/// <summary>
		/// Gets an XML representation of this repository.
		/// </summary>
		public string ToXmlString()
		{
			return ToXmlDoc(true, RefScreenshotStoreMode.IncludeUnflushed, false).ToXmlString(XmlFormattingMode.Multiline);
		}

		/// <summary>
		/// Gets an XML document representation of this repository.
		/// </summary>
		public XmlDoc ToXmlDoc() => ToXmlDoc(true, RefScreenshotStoreMode.IncludeUnflushed, false);

		/// <summary>
		/// Gets an XML document representation of this repository.
		/// </summary>
		/// <param name="withTestImages">If true, includes reference images (snapshots) in the XML, otherwise no snapshots are being exported</param>
		/// <param name="refScMode">Determines whether unflushed reference screenshots are included or omitted</param>
		/// <param name="repoNodeOnly">If true the xml only has basic data and the root folder but no entries</param>
		public XmlDoc ToXmlDoc(bool withTestImages, RefScreenshotStoreMode refScMode, bool repoNodeOnly)
		{
			var doc = new XmlDoc(XmlNames.Repository);

			doc[RepositoryNameXmlAttributeName] = Name;
			doc.Set(IdAttribute, id);
			if (rxversion != null)
				doc.AddAttribute(XmlAttrNames.RxVersion, rxversion);

			XmlNode codegen = doc.CreateElement("codegen");
			codegen["classname"] = GeneratedCodeClassName;
			codegen["namespace"] = GeneratedCodeNamespace;
			doc.AddChild(codegen);
			if (!repoNodeOnly)
			{
				XmlNode rootNode;
				using (BlobStore imageResourceStore = (refScMode == RefScreenshotStoreMode.IncludeUnflushed) && !string.IsNullOrEmpty(GetImageStoreFilename(FileName)) ? CreateImageStore(false) : null)
				{
					TempImageStore = imageResourceStore;
					try
					{
						imageResourceStore?.BeginUpdate(true);
						doc.AddChild(rootFolder.GetXmlNode(doc, withTestImages, refScMode));
					}
					finally
					{
						imageResourceStore?.EndUpdate();
						TempImageStore = null;
					}
				}
				rootNode = variableStore.GetXmlNode(doc);
				doc.AddChild(rootNode);
			}
			else
			{
				XmlNode rootNode = doc.CreateElement(RootFolderXmlNodeName);
				rootNode["name"] = "_rootdummy_";
				rootNode[IdAttribute] = rootFolder.Id.ToString();
				doc.AddChild(rootNode);
			}
			return doc;
		}

		/// <summary>
		/// Creates a memento of this repository.
		/// </summary>
		public Memento CreateMemento()
		{
			XmlDoc doc = ToXmlDoc(false, RefScreenshotStoreMode.IncludeUnflushed, false);
			IDictionary<string, CompressedImage> images = CreateExternalImages();
			return new Memento(doc.ToXmlString(XmlFormattingMode.Compact), images);
		}

		/// <summary>
		/// Deep-clones the reposotory.
		/// </summary>
		public object Clone()
		{
			XmlDoc doc = ToXmlDoc(false, RefScreenshotStoreMode.IncludeUnflushed, false);
			IDictionary<string, CompressedImage> images = CreateExternalImages();
			var eta = CreateFromXmlNode(doc, false, this, images);
			eta.ImageResourceBaseDirectory = ImageResourceBaseDirectory;
			eta.FileName = FileName;
			eta.RelativeFilePath = RelativeFilePath;
			eta.IsClone = true;
			return eta;
		}

		/// <summary>
		/// Create the code representation of this repository.
		/// </summary>
		/// <param name="language">Language is either CS or VB Structure, not including the "Structure" keyword.</param>
		/// <param name="createImageResource">Create Image ResourceFile</param>
		/// <param name="usingImageResource">If true, puts the generated code into a bin, otherwise
		/// puts the generated code into an obj, which will get deleted in case of recompilation</param>
		/// <returns>The generated code.</returns>
		public string CreateCodeWithClass(CodeGenLanguage language, bool createImageResource, bool usingImageResource, string rootNamespace = "")
		{
			string resourceFileName;
			if (createImageResource)
				UpdateImageResource();

			resourceFileName = GetImageResourceFileName($".{System.IO.Path.DirectorySeparatorChar}");
			return RepositoryClassGenerator.Generate(this, language, resourceFileName, usingImageResource, rootNamespace);
		}

		/// <summary>
		/// Update the resource file used by the generated code.
		/// </summary>
		public void UpdateImageResource()
		{
			UpdateImageResource(ImageResourceFileName, CreateExternalImages);
		}

		/// <summary>
		/// Save the repository to a file.
		/// </summary>
		/// <param name="forceSaveAs">If repository has already been saved, force saving to another location.</param>
		/// <returns>True if the repository was saved or false if the user cancelled a dialog.</returns>
		public bool SaveToFile(bool forceSaveAs)
		{
			return SaveToFile(null, forceSaveAs);
		}

		/// <summary>
		/// Save the repository to a file.
		/// </summary>
		/// <param name="stream">Stream to save. If a stream is specified, forceSaveAs and FileName is not considered.</param>
		/// <param name="forceSaveAs">If repository has already been saved, force saving to another location.</param>
		/// <returns>True if the repository was saved or false if the user cancelled a dialog.</returns>
		public bool SaveToFile(Stream stream, bool forceSaveAs)
		{
			var oldFileName = FileName;
			var recordTableName = FileName ?? (Name + "." + FileExtensions.RepositoryExtension);
			if (stream == null && !forceSaveAs)
				forceSaveAs = !File.Exists(recordTableName);

			if ((stream == null) && ((FileName == null) || forceSaveAs))
			{
				// prompt the user for a filename
				System.Windows.Forms.SaveFileDialog dlg = new System.Windows.Forms.SaveFileDialog { RestoreDirectory = true, InitialDirectory = GetRepositoryDirectory() };

				FileSystem.TryCreateDirectory(dlg.InitialDirectory);
				dlg.OverwritePrompt = true;
				dlg.Filter = string.Format("Ranorex Repository(*.{0})|*.{0}", FileExtensions.RepositoryExtension);
				dlg.FileName = recordTableName;

				if (System.Windows.Forms.DialogResult.OK != dlg.ShowDialog())
					return false;

				recordTableName = dlg.FileName;
			}

			Name = System.IO.Path.GetFileNameWithoutExtension(recordTableName);

			if (GeneratedCodeClassName == Configuration.GlobalDefaults.Repository.GeneratedCodeClassName || GeneratedCodeClassName == "Default")
				GeneratedCodeClassName = Name;

			ResetAllNewItemFlags();
			FileName = recordTableName;
			CaptureChangeState();
			XmlDoc doc = ToXmlDoc(true, RefScreenshotStoreMode.Omit, false);
			if (stream == null)
			{
				using (var fileStream = new FileStream(fileName, FileMode.Create, FileAccess.Write, FileShare.None, 65536))
				{
					stream = fileStream;
					doc.Write(stream, XmlFormattingMode.Multiline);
				}
				if (oldFileName != null && fileName != oldFileName)
				{
					string oldImageStoreName = GetImageStoreFilename(oldFileName);
					ImageStoreFileName = null;
					if (System.IO.File.Exists(oldImageStoreName))
					{
						using (BlobStore oldImageStore = new BlobStore(oldImageStoreName, false))
						{
							oldImageStore.CloneToFile(GetImageStoreFilename(fileName));
						}
					}
				}
			}
			else
				doc.Write(stream, XmlFormattingMode.Multiline);

			return true;
		}

		/// <summary>
		/// Get the <see cref="RepositoryEntry"/> of the image with the given guid.
		/// </summary>
		public RepositoryEntry GetEntryByImageId(string guid, out string imageName)
		{
			imageName = null;
			foreach (RepositoryEntry entry in flatEntryListById.Values)
				if ((imageName = entry.GetImageName(guid)) != null)
					return entry;
			return null;
		}

		/// <summary>
		/// Returns the first <see cref="RepositoryItem"/> with the given path or null if none is found.
		/// </summary>
		/// <param name="path">The path to search for.</param>
		public RepositoryItem GetItemByPath(RxPath path)
		{
			return this[path].OfType<RepositoryItem>().FirstOrDefault();
		}

		/// <summary>
		/// Gets an repository entry from an live element info. First the ID is check, if that fails the path is
		/// checked if fallback is raquired.
		/// </summary>
		public RepositoryEntry GetEntryByInfo(ElementInfo info, bool pathFallback)
		{
			RepositoryEntry entry = null;
			if (info != null)
			{
				entry = this[info.Id];
				if (entry == null && pathFallback)
				{
					IList<RepositoryEntry> entries = this[info.Path];
					if (entries.Count > 0 || (entries = this.GetEntriesByResolvedPath(info.Path)).Count > 0)
					{
						entry = entries[0];
						info.Id = entry.Id;
					}
				}
			}
			return entry;
		}

		/// <summary>
		///  Returns all <see cref="RepositoryItem">RepositoryItems</see> that match the given parameters.
		///  Supports PathVariables in probed names.
		/// </summary>
		/// <param name="name">The item name.</param>
		/// <returns>A list of <see cref="RepositoryItem">RepositoryItems</see> or an empty list if none was found.</returns>
		public IList<RepositoryEntry> GetEntriesByName(string name)
		{
			return GetEntriesBy(entry => entry.Name == name);
		}

		/// <summary>
		///  Returns all <see cref="RepositoryItem">RepositoryItems</see> that match the given parameters.
		///  Supports PathVariables in probed names.
		/// </summary>
		/// <param name="name">The item name.</param>
		/// <returns>A list of <see cref="RepositoryItem">RepositoryItems</see> or an empty list if none was found.</returns>
		public IList<RepositoryEntry> GetEntriesByFullName(string name)
		{
			return GetEntriesBy(entry => entry.FullName == name);
		}

		/// <summary>
		/// Returns all <see cref="RepositoryItem">RepositoryItems</see> that match the given parameters.
		/// Supports PathVariables in probed names.
		/// </summary>
		/// <param name="guid">The item guid.</param>
		/// <returns>A list of <see cref="RepositoryItem">RepositoryItems</see> or an empty list if none was found.</returns>
		public IList<RepositoryEntry> GetEntriesByGuid(Guid guid)
		{
			return GetEntriesBy(entry => entry.Id == guid);
		}

		/// <summary>
		/// Returns a list of the <see cref="RepositoryEntry">RepositoryEntries</see> with the given path. If no occurrence
		/// is found, an empty list is returned
		/// </summary>
		public IList<RepositoryEntry> GetEntryByPath(RxPath path)
		{
			return this[path];
		}

		/// <summary>
		/// Resolves all application folders and updates there tokens.
		/// </summary>
		public void RefreshApplicationFolderTokens()
		{
			using (Ranorex.Libs.PerformanceLogger.Performance.ThreadScope(30, "Repository.RefreshApplicationFolderTokens"))
			{
				using (new CacheSessionContext())
				{
					foreach (RepositoryFolder folder in rootFolder.AllRootedFolders)
					{
						if (folder is RepositoryAppFolder appFolder)
						{
							if (appFolder.Token == null)
							{
								try
								{
									var resolved = appFolder.AbsolutePath.Apply(Host.Current.Element, Duration.FromMilliseconds(2000));
									if (resolved.Count > 0)
									{
										appFolder.Token = resolved[0].FlavorElement.Token;
										tokenCache[appFolder.Token] = appFolder;
									}
								}
								catch (RanorexException)
								{
									logger.Warn(() => "Failed to refresh token for folder '" + appFolder.Name + "'.");
								}
							}
							else
								tokenCache[appFolder.Token] = appFolder;
						}
					}
				}
			}
		}

		/// <summary>
		/// Removes all tokens, used to speed-up the Apply.
		/// </summary> 
		public void FlushApplicationFolderTokens()
		{
			tokenCache.Clear();
		}

		/// <summary>
		/// Reset the isNew flag for all RepositoryEntries.
		/// </summary>
		public void ResetAllNewItemFlags()
		{
			foreach (RepositoryEntry entry in flatEntryListById.Values)
				entry.IsNew = false;
		}

		/// <summary>
		/// Gets the application folder with the given base path.
		/// </summary>
		/// <param name="basePath">The process path.</param>
		/// <returns>The application folder with the given path or null if none is found.</returns>
		public RepositoryAppFolder GetAppFolderByBasePath(RxPath basePath)
		{
			foreach (RepositoryEntry testEntry in rootFolder.Children)
				if (testEntry is RepositoryAppFolder folder)
					// compare process paths
					if (folder.AbsolutePath.Equals(basePath))
						return folder;

			return null;
		}

		/// <summary>
		/// Tries to find an repository entry with an equivalent path and an "equal" element.
		/// </summary>
		/// <param name="onlyItems">sets whether to consider only items, otherwise considering only entries</param>
		public RepositoryEntry GetEntryWithEquivalentPath(Element newElement, RxPath path, bool onlineCheck, bool onlyItems)
		{
			if (onlyItems ? GetItemByPath(path) != null : this[path].Count > 0)
				return null;
			int minCost = int.MaxValue;
			RepositoryEntry bestMatching = null;
			foreach (var entry in flatEntryListById.Values)
			{
				if (entry.AbsolutePath == null ||
					(onlyItems && !(entry is RepositoryItem)))
					continue;
				RxPath entryResolvedPath = entry.ReferencePath != null ? RxPath.Parse(entry.ReferencePath) : entry.AbsolutePath;
				if (RxPath.IsSimilar(path, entryResolvedPath, out int cost, variableStore) && cost <= minCost)
				{
					RepositoryEntry match = null;
					if (onlineCheck && newElement != null && newElement.Valid)
					{
						try
						{
							using (new DataProviderContext(variableStore))
							{
								var newElemEntry = newElement.FindSingle(RxPath.Invert(entryResolvedPath));
								if (newElemEntry.Role == Role.Host)
								{
									if (entry.ReferencePath != null)
										newElemEntry = newElement.FindSingle(RxPath.Invert(entry.AbsolutePath));
									if (newElemEntry.Role == Role.Host && (entry.LiveElement == null || !entry.LiveElement.Valid ||
																		   entry.LiveElement.IsEqual(newElement)))
										match = entry;
								}
							}
						}
						catch (Exception)
						{ /* try other matches */
						}
					}
					if (!onlineCheck && cost == 0)
						match = entry;		// ignore cost and take a perfect match always

					if (match!=null)
					{
						minCost = cost;
						bestMatching = match;
					}
				}
			}
			return bestMatching;
		}

		/// <summary>
		///  Rename a variable in the repository
		/// </summary>
		public void RenameVariable(CaseInsensitiveString oldName, CaseInsensitiveString newName)
		{
			foreach (RepositoryEntry entry in flatEntryListById.Values)
			{
				var pp = entry.AbsolutePath;
				if (pp != null)
					PathUtil.RenameVariableInPath(pp, oldName, newName);
			}
		}

		/// <summary>
		/// Gets an collection of variables for associating variables between containers
		/// </summary>
		public IDictionary<CaseInsensitiveString, CaseInsensitiveString> GetAssociatedVariables(IVariableBindingContainer associatedContainer)
		{
			// For an ER returns empty collection because there are no parametrized loop fields
			return new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
		}

		/// <summary>
		/// Gets variables also those who cant be associated
		/// </summary>
		public IDictionary<CaseInsensitiveString, CaseInsensitiveString> GetAssociatedVariablesWithoutOverrides(IVariableBindingContainer associatedContainer)
		{
			// For an ER returns empty collection because there are no parametrized loop fields
			return new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
		}

		internal static object CheckGeneratedCodeClassName(object stringValue)
		{
			Exception e = CheckGeneratedCodeClassName((string)stringValue, out var name);
			if (e != null) throw e;
			return name;
		}

		internal static object CheckGeneratedCodeNamespace(object stringValue)
		{
			Exception e = CheckGeneratedCodeNamespace((string)stringValue, out var name);
			if (e != null) throw e;
			return name;
		}

		internal static void TrackPathChange(RepositoryEntry entry, RxPath oldPath, RxPath newPath)
		{
			var repository = entry.Owner;
			if (repository.entriesByPath.ContainsKey(oldPath))
				repository.entriesByPath[oldPath].Remove(entry);

			if (!repository.entriesByPath.ContainsKey(newPath))
				repository.entriesByPath[newPath] = new List<RepositoryEntry>();

			repository.entriesByPath[newPath].Add(entry);

			entry.Owner.AddVariablesToStore(newPath);
		}

		internal static IReadOnlyList<ValidationError> QuickValidate(AbsoluteFilePath path)
		{
			try
			{
				using (Stream stream = FileSvc.File.OpenRead(path))
					return QuickValidate(stream);
			}
			catch (Exception ex)
			{
				return ValidationError.ValidationFailed(ex);
			}
		}

		internal static IReadOnlyList<ValidationError> QuickValidate(Stream stream)
		{
			try
			{
				var doc = XDocument.Load(stream, LoadOptions.SetLineInfo);

				var duplicateIds =
					doc.Descendants().Attributes(IdAttribute).Select(a => a.Value).
						GroupBy(id => id).Where(g => g.Count() > 1).Select(g => g.Key).ToList();

				var invalidItems = new List<XElement>();
				if (duplicateIds.Any())
				{
					invalidItems = doc.Descendants().
						Where(n => n.Attribute(IdAttribute) != null && duplicateIds.Contains(n.Attribute(IdAttribute).Value)).
						ToList();
				}

				return invalidItems.Select(n => ValidationError.DuplicateId(n)).ToList();
			}
			catch (Exception ex)
			{
				return ValidationError.ValidationFailed(ex);
			}
		}

		internal IDictionary<string, CompressedImage> CreateExternalImages()
		{
			var images = new Dictionary<string, CompressedImage>();

			foreach (RepositoryEntry entry in flatEntryListById.Values)
				foreach (CompressedImage image in entry.Images.Values)
					images[image.Guid] = image;

			return images;
		}

		/// <summary>
		/// Gets used variable names (including both use inside repositorie path and repository field values) 
		/// which exist in our repository variable store with a correct casing (i.e. new casing from_ repository paths not considered).
		/// </summary>
		internal IDictionary<CaseInsensitiveString, CaseInsensitiveString> GetUsedVariableNames(IEnumerable<RepositoryEntry> repoEntries)
		{
			return CorrectVariableNamesCase(CollectVariableNames(repoEntries));
		}
		
		internal void AddToGlobalList(RepositoryEntry entry)
		{
			if (flatEntryListById.ContainsKey(entry.Id))
				return;

			flatEntryListById[entry.Id] = entry;
			if (entry.AbsolutePath != null)
			{
				if (!entriesByPath.TryGetValue(entry.AbsolutePath, out List<RepositoryEntry> list))
				{
					list = new List<RepositoryEntry>();
					entriesByPath[entry.AbsolutePath] = list;
				}
				list.Add(entry);
			}

			if (entry is RepositoryFolder folder)
				foreach (RepositoryEntry child in folder.Children)
					AddToGlobalList(child);
		}

		internal void AddVariablesToStore(RxPath path)
		{
			var variables = new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
			// gather all new name variable
			PathUtil.GetVariableNamesFromPath(path, variables);
			foreach (CaseInsensitiveString name in variables.Keys)
			{
				if (ForbiddenVariableNames.Contains(name))
				{
					throw new ArgumentException("The variable '" + name + "' is forbidden, please try some other variable name.");
				}

				variableStore.TryAddVariable(name, null);
			}
		}

		internal void RemoveFromGlobalList(RepositoryEntry entry)
		{
			if (!flatEntryListById.Remove(entry.Id))
				return;
			if (entry.AbsolutePath != null && entriesByPath.TryGetValue(entry.AbsolutePath, out List<RepositoryEntry> list))
				list.Remove(entry);
			if (entry.Token != null && tokenCache.ContainsKey(entry.Token))
				tokenCache.Remove(entry.Token);

			if (entry is RepositoryFolder folder)
				foreach (RepositoryEntry child in folder.Children)
					RemoveFromGlobalList(child);
		}

		internal void AssertRepositoryConsistency()
		{
			var folders = new List<RepositoryFolder>();
			var stack = new Stack<RepositoryFolder>();
			stack.Push(RootFolder);

			while (stack.Count > 0)
			{
				var folder = stack.Pop();
				if (folder != RootFolder)
					folders.Add(folder);

				foreach (RepositoryEntry e in folder.Children)
					if (e is RepositoryFolder)
						stack.Push(e as RepositoryFolder);
			}

			int folderCnt = 0;

			foreach (RepositoryEntry e in flatEntryListById.Values)
			{
				if (e is RepositoryFolder testFolder)
				{
					foreach (RepositoryEntry child in testFolder.Children)
					{
						if (child.ParentFolder != testFolder)
						{
							logger.Error(() => "Folder parent/child relationship does not match.");
						}

						if (e is RepositoryFolder)
							stack.Push(e as RepositoryFolder);
					}

					folderCnt++;
				}
			}

			if (folders.Count != folderCnt)
			{
				logger.Error(() => "Folder count does not match (tree=" + folders.Count + ", list=" + folderCnt + ").");
			}
		}


		internal void FixIds()
		{
			var query = from entry in RootFolder.AllEntries
						group entry by entry.Id into g
						where g.Count() > 1
						select g;

			foreach (IGrouping<Guid, RepositoryEntry> grouping in query)
				AssignNewIds(grouping);

			void AssignNewIds(IGrouping<Guid, RepositoryEntry> group)
			{
				foreach (var entry in group.Skip(1))
					entry.Id = Guid.NewGuid();
			}
		}

		internal IList<RepositoryEntry> GetEntriesByResolvedPath(RxPath path)
		{
			// No path, return empty collection.
			if (path == null)
				return new RepositoryEntry[0];

			using (new DataProviderContext(variableStore))
			{
				// The given path is resolved with its variables being resolved, in case the path changes during variable resolution
				RxPath currPathResolved = (RxPath)path.Clone();
				PathUtil.ResolveVariables(currPathResolved);

				foreach (var entry in this.entriesByPath)
				{
					IList<RepositoryEntry> entries = entry.Value;
					if (entries.Count > 0)
					{
						// For each path's resolved variables
						RxPath comparedPathResolved = (RxPath)entry.Key.Clone();
						PathUtil.ResolveVariables(comparedPathResolved);
						if (currPathResolved == comparedPathResolved)
							return entries;
					}
				}
			}

			return new RepositoryEntry[] { };
		}

		internal RepositoryEntry GetEntryByToken(RuntimeToken token)
		{
			if (tokenCache.ContainsKey(token))
			{
				return tokenCache[token];
			}
			else
			{
				return null;
			}
		}

		/// <summary>
		/// Creates a new image store
		/// </summary>
		internal BlobStore CreateImageStore(bool createNewIfNotExists)
		{
			BlobStore result = null;
			string storeFilename = GetImageStoreFilename(FileName);
			if (storeFilename != null)
			{
				if (!createNewIfNotExists &&
					(!File.Exists(storeFilename) || (new FileInfo(storeFilename).Length == 0)))
				{
					return null;
				}
				result = new BlobStore(storeFilename, createNewIfNotExists);
				bool repoIdInitialized = false;
				if (createNewIfNotExists)
				{
					try
					{
						ImageStoreFileName = storeFilename;
						OnImageStoreBeginUpdate();
						repoIdInitialized = result.InitializeFile();
					}
					finally
					{
						OnImageStoreEndUpdate();
					}
				}
				if (repoIdInitialized && (ImageStoreFileCreated != null))
				{
					ImageStoreFileCreated(this, new FileNameResolveEventArgs { FileName = storeFilename });
				}
			}
			return result;
		}

		static Exception CheckGeneratedCodeClassName(string value, out string fixedValue)
		{
			return CheckName(value, "", out fixedValue);
		}

		static Exception CheckGeneratedCodeNamespace(string value, out string fixedValue)
		{
			return CheckName(value, ".", out fixedValue);
		}

		static void CheckImageResourceBaseDirectory(string value)
		{
			if (!string.IsNullOrEmpty(value))
				try
				{
					System.IO.Path.IsPathRooted(value);
				}
				catch (ArgumentException ex)
				{
					throw new RanorexException("The value for ImageResourceBaseDirectory is invalid. " +
											   ExceptionHelper.GetExceptionFullMessage(ex));
				}
		}

		static Exception CheckName(string name, string allowedChars, out string fixedName)
		{
			fixedName = StringTools2.FixName(name, false, allowedChars);
			return string.IsNullOrEmpty(fixedName) ? new ArgumentException("must not be empty.") : null;
		}

		IList<RepositoryEntry> GetEntriesBy(Func<RepositoryEntry, bool> predicate)
		{
			return flatEntryListById.Values.Where(predicate).ToList();
		}

		private string GetImageResourceFileName(string baseDirectory)
		{
			return GetImageResourceFileName(baseDirectory, Name, RootFolder.Id.ToString());
		}

		private static string GetImageResourceFileName(string baseDirectory, string repoName, string rootFolderId)
		{
			return !string.IsNullOrEmpty(baseDirectory) ?
				System.IO.Path.Combine(
					System.IO.Path.Combine(baseDirectory, RepositoryImagesFolderName),
					repoName + rootFolderId.Substring(0, 8) + "." + FileExtensions.ImageResourceExtension)
				: string.Empty;
		}

		private static bool IsImageResourceUpdateRequired(string resourceFileName, IDictionary<string, CompressedImage> images)
		{
			var imagesCnt = images.Count;
			var resourceExists = File.Exists(resourceFileName);

			if (!resourceExists && (imagesCnt > 0))
				return true;

			if (resourceExists && (imagesCnt == 0))
				return true;

			// check whether zipfile has the same images that we want to add
			if (resourceExists && (imagesCnt > 0))
			{
				using (var z = new ZipFile(resourceFileName))
				{
					if (z.Count == imagesCnt)
					{
						foreach (ZipEntry entry in z)
							if (!images.ContainsKey(entry.Name))
								return true;
					}
					else return true;
				}
			}

			return false;
		}

		private delegate IDictionary<string, CompressedImage> GetRepositoryImagesHandler();

		private static void UpdateImageResource(string resourceFileName, GetRepositoryImagesHandler getImages)
		{
			if (string.IsNullOrEmpty(resourceFileName))
				return;

			string folderName = System.IO.Path.GetDirectoryName(resourceFileName);
			FileSystem.TryCreateDirectory(folderName);

			if (Directory.Exists(folderName))
			{
				IDictionary<string, CompressedImage> images = getImages();

				// Only update image resource if it is required
				if (IsImageResourceUpdateRequired(resourceFileName, images))
				{
					using (var output = new ZipOutputStream(File.Open(resourceFileName, FileMode.Create, FileAccess.Write)))
					{
						// No use to compress the number ressources
						output.SetLevel(0);

						foreach (var i in images)
						{
							var entry = new ZipEntry(i.Key) { DateTime = DateTime.MinValue, CompressionMethod = CompressionMethod.Stored, IsUnicodeText = true };

							output.PutNextEntry(entry);
							byte[] result = i.Value.ToArray();
							output.Write(result, 0, result.Length);
							output.Flush();
						}
					}
				}
			}
		}

		/// <summary>
		/// Collects variable names (including their current case) used inside the specified <paramref name="repoEntries"/>.
		/// </summary>
		private static IDictionary<CaseInsensitiveString, CaseInsensitiveString> CollectVariableNames(IEnumerable<RepositoryEntry> repoEntries)
		{
			var variableNames = new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
			foreach (RepositoryEntry entry in repoEntries)
			{
				RxPath entryPath = entry.AbsolutePath;
				if (entryPath != null)
					PathUtil.GetVariableNamesFromPath(entryPath, variableNames);
			}
			return variableNames;
		}

		/// <summary>
		/// collects variable names (including their current case) which occur in repoentries fields 
		/// </summary>
		IDictionary<CaseInsensitiveString, CaseInsensitiveString> CollectVariableNames()
		{
			return CollectVariableNames(flatEntryListById.Values);
		}

		IDictionary<CaseInsensitiveString, CaseInsensitiveString> CorrectVariableNamesCase(
			IDictionary<CaseInsensitiveString, CaseInsensitiveString> variableNames)
		{
			var newDict = new Dictionary<CaseInsensitiveString, CaseInsensitiveString>();
			foreach (CaseInsensitiveString name in variableNames.Keys)
			{
				VariableStore.Entry storeEntry;
				if (variableStore.TryGetVariableStoreEntry(name, out storeEntry))
				{//is a valuable entry
					newDict[storeEntry.VariableName] = null;
				}
			}
			return newDict;
		}

		private void UpdateRepoIdInStore(BlobStore store)
		{
			store.Remove(RepoIdGuid);
			store.Put(RepoIdGuid, id.ToByteArray());
		}

		private Dictionary<Guid, CompressedImage> CollectRefImagesToAdd(out List<RepositoryEntry> entriesToFlush)
		{
			logger.Trace(() => "CollectAndRemoveRefImagesToAdd");
			entriesToFlush = new List<RepositoryEntry>();
			var imageContainer = new Dictionary<Guid, CompressedImage>();
			foreach (var pair in flatEntryListById)
			{
				var entry = pair.Value;
				if (entry.RefImageToSave != null)
				{
					imageContainer[entry.RefImageId] = entry.RefImageToSave;
					entriesToFlush.Add(entry);
					logger.Trace(() => "  added image guid " + entry.RefImageId.ToString());
				}
			}
			return imageContainer;
		}

		private void OnImageStoreEndUpdate()
		{
			ImageStoreEndUpdating?.Invoke(this, EventArgs.Empty);
		}

		private void OnImageStoreBeginUpdate()
		{
			ImageStoreBeginUpdating?.Invoke(this, EventArgs.Empty);
		}

		/// <summary>
		/// Flushes unsaved images to the image store if there is any modification and the image store filename is known.
		/// </summary>
		public void FlushNewImagesToStore(bool ignoreStoreUnavailable)
		{
			List<RepositoryEntry> entriesToFlush;
			var imageContainer = CollectRefImagesToAdd(out entriesToFlush);
			if (imageContainer.Count == 0)
				return;
			try
			{
				using (BlobStore imageResourceStore = CreateImageStore(true))
				{
					if (imageResourceStore == null)
					{
						if (ignoreStoreUnavailable)
							return;
						else
							throw new InvalidOperationException("Image store file name is not available.");
					}
					else
					{
						try
						{
							ImageStoreFileName = imageResourceStore.FileName;
							OnImageStoreBeginUpdate();
							imageResourceStore.BeginUpdate(false);
							UpdateRepoIdInStore(imageResourceStore);
							foreach (var i in imageContainer)
							{
								try
								{
									imageResourceStore.Put(i.Key, i.Value.ToArray());
								}
								catch (BlobStoreException x)
								{
									var bsex = x;
									logger.Warn(() => "Unexpected error in FlushNewImagesToStore when trying to rw open repo image blob store: " + bsex);
								}
							}
							foreach (var entry in entriesToFlush)
								entry.RefImageToSave = null;
						}
						finally
						{
							imageResourceStore.EndUpdate();
							OnImageStoreEndUpdate();
						}
					}
				}
			}
			catch (UnauthorizedAccessException aax)
			{
				logger.Info(() => "Unexpected error in FlushNewImagesToStore when trying to rw open repo image blob store: " + aax);
			}
			catch (BlobStoreException x)
			{
				var bsex = x;
				logger.Error(() => "Unexpected error in FlushNewImagesToStore when trying to rw open repo image blob store: " + bsex);
			}
		}

		/// <summary>
		/// updates the repo id in the image store file
		/// </summary>
		public void UpdateRepoIdInImageStore()
		{
			using (BlobStore imageResourceStore = CreateImageStore(true))
			{
				if (imageResourceStore == null)
				{
					throw new InvalidOperationException("Image store file name is not available.");
				}
				else
				{
					try
					{
						ImageStoreFileName = imageResourceStore.FileName;
						OnImageStoreBeginUpdate();
						imageResourceStore.BeginUpdate(false);
						UpdateRepoIdInStore(imageResourceStore);
					}
					finally
					{
						imageResourceStore.EndUpdate();
						OnImageStoreEndUpdate();
					}
				}
			}
		}

		/// <summary>
		/// Removes all unused reference images (snapshots) from the repository storage, i.e.
		/// purges all unreferenced entries from the store.
		/// </summary>
		public void RemoveUnusedImages()
		{
			logger.Trace(()=>"RemoveUnusedImages");
			Dictionary<Guid, string> usedImageGuids = new Dictionary<Guid, string>();
			foreach (var item in flatEntryListById)
			{
				RepositoryEntry entry = item.Value;
				if (!entry.RefImageId.Equals(Guid.Empty))
				{
					usedImageGuids[entry.RefImageId] = string.Empty;
					logger.Trace(() => "  used guid " + entry.RefImageId.ToString());
				}
			}
			try
			{
				using (BlobStore imageResourceStore = CreateImageStore(false))
				{
					if (imageResourceStore != null)
					{
						var unusedGuids = new List<Guid>();
						try
						{
							imageResourceStore.BeginUpdate(true); // quick read-only preview pass
							foreach (Guid imageGuid in imageResourceStore.GetAllGuids())
							{
								if (!imageGuid.Equals(RepoIdGuid) && !usedImageGuids.ContainsKey(imageGuid))
								{
									var tmp = imageGuid;
									logger.Trace(() => "  remove unused guid " + tmp.ToString());
									unusedGuids.Add(imageGuid);
								}
							}
						}
						finally
						{
							imageResourceStore.EndUpdate();
						}

						if (unusedGuids.Count > 0)
						{
							try
							{
								ImageStoreFileName = imageResourceStore.FileName;
								OnImageStoreBeginUpdate();
								imageResourceStore.BeginUpdate(false); // new read-write exclusive transaction
								foreach (var imageGuid in unusedGuids)
								{
									imageResourceStore.Remove(imageGuid);
								}
							}
							finally
							{
								imageResourceStore.EndUpdate();
								OnImageStoreEndUpdate();
							}
						}
					}
				}
			}
			catch (UnauthorizedAccessException aax)
			{
				logger.Info(() => "Unexpected error in RemoveUnusedImages when loading repo image blob store: " + aax);
			}
			catch (BlobStoreException bsex)
			{
				logger.Warn(() => "Unexpected error in RemoveUnusedImages when loading repo image blob store: " + bsex);
			}
		}

		/// <summary>
		/// Gets the name of the reference image store file corresponding to the repo file with the given name
		/// (honoring changes by the image store called from within the UI application).
		/// </summary>
		public string GetImageStoreFilename(string repFileName)
		{
			string tmpname = null;
			try
			{
				FileNameResolveEventArgs args = new FileNameResolveEventArgs();
				ImageStoreFileNameResolving?.Invoke(this, args);
				tmpname = args.FileName ?? (repFileName == FileName ? ImageStoreFileName : null);
			}
			catch (Exception ex)
			{
				logger.Warn(() => "Unhandled exception in ImageStoreFileNameResolving event handler. " + ex);
			}
			if (tmpname == null && !string.IsNullOrEmpty(repFileName))
			{ // infere name from repo filename
				tmpname = System.IO.Path.Combine(System.IO.Path.GetDirectoryName(repFileName),
									   System.IO.Path.GetFileNameWithoutExtension(repFileName) + "." +
									   FileExtensions.ImageBlobExtension);
			}
			return tmpname;
		}

		/// <summary>
		/// create a preview dictionary containing the given list of image guids, mapping to the corresponding new image data if provided
		/// </summary>
		public Dictionary<Guid, CompressedImage> GetRefImagesFromGuids(List<Guid> selectedEntryImageGuids)
		{
			var result = new Dictionary<Guid, CompressedImage>();
			var guidhash = new Dictionary<Guid, string>();
			foreach (var guid in selectedEntryImageGuids)
				guidhash[guid] = string.Empty;

			using (BlobStore imageResourceStore = this.CreateImageStore(false))
			{
				try
				{
					imageResourceStore?.BeginUpdate(true);
					foreach (var item in flatEntryListById)
					{
						RepositoryEntry entry = item.Value;
						if (!entry.RefImageId.Equals(Guid.Empty) && guidhash.ContainsKey(entry.RefImageId))
						{
							if (entry.RefImageToSave != null)
							{
								result[entry.RefImageId] = entry.RefImageToSave;
							}
							else if (imageResourceStore != null)
							{
								result[entry.RefImageId] = new CompressedImage(imageResourceStore.Get(entry.RefImageId));
							}
						}
					}
				}
				finally
				{
					imageResourceStore?.EndUpdate();
				}
			}
			return result;
		}

		/// <summary>
		/// Set the given dictionary of refimages (snapshots) as the images to save for all entries where the corresponding image guid matches.
		/// </summary>
		public void SetRefImagesData(Dictionary<Guid, CompressedImage> imgs)
		{
			foreach (var item in flatEntryListById)
			{
				RepositoryEntry entry = item.Value;
				Guid guid = entry.RefImageId;
				if (!guid.Equals(Guid.Empty) && imgs.TryGetValue(entry.RefImageId, out var newImg))
					entry.RefImageToSave = newImg;
			}
		}

		/// <summary>
		/// Copies all reference image snapshots inside the store of the repository to a new store associated with
		/// the specified repository filename (newRepoFilename).
		/// </summary>
		public void CopyImagesToNewFile(string newRepoFilename)
		{
			using (BlobStore imageResourceStore = this.CreateImageStore(false))
			{
				if (imageResourceStore != null && !string.IsNullOrEmpty(newRepoFilename))
				{
					BlobStore store = imageResourceStore;
					//rebuild new repo store
					BlobStore newStore = new BlobStore(GetImageStoreFilename(newRepoFilename), true);
					try
					{
						store.BeginUpdate(true);
						newStore.BeginUpdate(false);
						foreach (var guidToClone in store.GetAllGuids())
						{
							if (!newStore.Contains(guidToClone))
								newStore.Put(guidToClone, store.Get(guidToClone));
						}
					}
					finally
					{
						store.EndUpdate();
						newStore.EndUpdate();
					}
				}
			}
		}

		internal sealed class ValidationError
		{
			public string Message { get; }
			public int Line { get; }
			public int Col { get; }

			private ValidationError(string message, int line, int col)
			{
				Message = message;
				Line = line;
				Col = col;
			}

			public static ValidationError DuplicateId(XElement e)
			{
				var att = e.Attribute(IdAttribute);
				int lineNumber = ((System.Xml.IXmlLineInfo)att)?.LineNumber ?? 0;
				int linePosition = ((System.Xml.IXmlLineInfo)att)?.LinePosition ?? 0;
				var entryName = e.Attribute("name")?.Value ?? string.Empty;
				var repoGuid = att?.Value ?? string.Empty;
				var message = string.Format(CoreResources.RepoEleNonUniqueId3A, entryName, e.Name, repoGuid);

				return new ValidationError(message, lineNumber, linePosition);
			}

			public static IReadOnlyList<ValidationError> ValidationFailed(Exception exc)
			{
				return new List<ValidationError>
				{
					new ValidationError(exc.Message, -1, -1)
				};
			}
		}

		public class Memento
		{
			public Memento(string xmlString, IDictionary<string, CompressedImage> externalImages)
			{
				XmlString = xmlString;
				ExternalImages = externalImages;
			}

			public string XmlString { get; private set; }
			public IDictionary<string, CompressedImage> ExternalImages { get; private set; }

			/// <inheritdoc />
			public override bool Equals(object obj)
			{
				var memento = obj as Memento;
				if (memento == null)
					return false;

				return XmlString == memento.XmlString;
			}

			/// <inheritdoc />
			public override int GetHashCode()
			{
				return XmlString.GetHashCode();
			}
		}


		private class RepositoryXmlReader
		{
			private readonly Dictionary<string, CompressedImage> images = new Dictionary<string, CompressedImage>();
			public RepositoryXmlReader(string repoFilePath)
			{
				using (var reader = RxXmlTextReader.FromFile(repoFilePath))
				{
					while (reader.Read())
					{
						if (reader.NodeType == System.Xml.XmlNodeType.Element)
						{
							if (reader.Name == XmlNames.Repository)
								RepoName = reader.GetAttribute(RepositoryNameXmlAttributeName);
							else
							{
								if (RepoName != null)
								{
									if (reader.Name == RootFolderXmlNodeName)
										RootFolderId = reader.GetAttribute(IdAttribute);
									else if (RootFolderId != null && reader.Name == RepositoryEntry.ImageXmlNodeName)
									{
										var imageId = reader.GetAttribute(RepositoryEntry.ImageIdXmlAttributeName);
										var imageSource = reader.ReadElementContentAsString();
										images[imageId] = new CompressedImage(imageSource, imageId);
									}
								}
							}
						}
					}
				}
			}
			public string RepoName { get; private set; }
			public string RootFolderId { get; private set; }

			public IDictionary<string, CompressedImage> GetImagesFromXml()
			{
				return images;
			}
		}
	}
}
