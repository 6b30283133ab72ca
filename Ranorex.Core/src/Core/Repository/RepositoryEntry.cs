using System;
using System.Collections.Generic;
using System.Drawing;
using System.ComponentModel;
using System.Drawing.Imaging;
using Ranorex.Libs;
using Ranorex.Libs.Xml;
using Ranorex.Core.Data;
using Ranorex.Core.Blob;
using Ranorex.Controls;
using NLog;
using Ranorex.Core.Testing;

namespace Ranorex.Core.Repository
{
    /// <summary>
    /// Represents a single reporsitory entry.
    /// </summary>
    [System.Serializable]
    [TypeDescriptionProvider("Ranorex.Controls.RepositoryEntryDescriptionProvider, Ranorex.Controls")]
    public abstract class RepositoryEntry : IRepositoryEntry
    {
        const int MaxRepoNameLen = 260;
        internal const string RB_PATH = "robustPath";

        private static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

        /// <summary>
        /// Text representing the default adapter type.
        /// </summary>
        internal static readonly string DefaultAdapterTypeString = "(Default)";

        internal static readonly string ImageXmlNodeName = "image";
        internal static readonly string ImageIdXmlAttributeName = "guid";

#region AdapterTypeTypeConverter Class
        internal class AdapterTypeTypeConverter : TypeConverter
        {
            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                var values = new List<object> { DefaultAdapterTypeString };
                var repoItem = context.Instance as RepositoryEntry;
                if (repoItem != null) {
                    foreach (var c in repoItem.AdditionalCapabilities)
                        values.Add(c);
                }
                return new StandardValuesCollection(values);
            }

            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }
        }
#endregion

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Reopsitory containing the entry.</param>
        /// <param name="name">Name of the entry.</param>
        /// <param name="capabilityName">Capability name.</param>
        /// <param name="useEnsureVisible">Toggels usage of "ensureVisible"</param>
        /// <param name="parentFolder">Folder containing the entry.</param>
        /// <param name="images">Additional images.</param>
        /// <param name="additionalCapabilities">Additional capabilities.</param>
        protected RepositoryEntry(ElementRepository owner, string name, string capabilityName,
                                  bool? useEnsureVisible, RepositoryFolder parentFolder,
                                  SortedList<string, CompressedImage> images,
                                  IList<string> additionalCapabilities)
            : this(owner, parentFolder)
        {
            Init(name, capabilityName, useEnsureVisible);
            this.images = images;
            this.additionalCapabilities.AddRange(additionalCapabilities);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Reopsitory containing the entry.</param>
        /// <param name="name">Name of the entry.</param>
        /// <param name="capabilityName">Capability name.</param>
        /// <param name="useEnsureVisible">Toggels usage of "ensureVisible"</param>
        /// <param name="parentFolder">Folder containing the entry.</param>
        protected RepositoryEntry(ElementRepository owner, string name,
                                  string capabilityName, bool? useEnsureVisible, RepositoryFolder parentFolder)
            : this(owner, parentFolder)
        {
            Init(name, capabilityName, useEnsureVisible);
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="owner">Reopsitory containing the entry.</param>
        /// <param name="parentFolder">Folder containing the entry.</param>
        protected RepositoryEntry(ElementRepository owner, RepositoryFolder parentFolder)
        {
            Owner = owner;
            this.parentFolder = parentFolder;
        }

        /// <summary>
        /// Adds the state of the entry to the given change hash.
        /// </summary>
        /// <param name="h">Hash to add the state to.</param>
        internal virtual void AppendChangeStateHash(LongHash h)
        {
            h.Add((object)name);
            h.Add((object)id);
            h.Add((object)searchTimeout);
            h.Add((object)capabilityName);
            h.Add((object)capabilityNameOverride);
            h.Add((object)referencePath);
            h.Add((object)comment);
            foreach (var cap in additionalCapabilities)
                h.Add((object)cap);
            h.Add((object)useEnsureVisible);
            h.Add((object)refImageId);
            foreach (var kv in images) {
                h.Add((object)kv.Key);
                h.Add((object)kv.Value.Guid);
                h.Add((object)kv.Value.ToArray());
            }
        }

        /// <summary>
        /// Path relative to base path.
        /// </summary>
        [Browsable(false)]
        public abstract RxPath AbsolutePath { get; set; }

        /// <summary>
        /// Path relative to base path.
        /// </summary>
        [Browsable(false)]
        public abstract RxPath RobustPath { get; set; }

        /// <summary>
        /// Robust path override.
        /// </summary>
        /// After object creation, this is "null" until the RobustPath
        /// got edited by the user. From then on, this value is used
        /// instead of RobustPath.Override when exporting to XML.
        /// On loading from XML, this field will be cleared and the
        /// RobustPath.Override will be used to calculate the robust path.
        /// <value>A non empty robustPath that will be used
        /// to uniquely identify the element.
        /// </value>
        [Browsable(false)]
        public abstract string RobustPathOverride { get; set; }

        private Guid id = Guid.NewGuid();
        private Duration searchTimeout = Duration.Zero;
        private string comment = string.Empty;

        /// <summary>
        /// Unique identifier of that repository item.
        /// </summary>
        /// <value>Unique id</value>
        [Browsable(false)]
        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }
        /// <summary>
        /// Gets/sets the parent folder.
        /// </summary>
        /// <value>The parent folder.</value>
        [Browsable(false)]
        public RepositoryFolder ParentFolder
        {
            get { return parentFolder; }
            internal set { parentFolder = value; }
        }

        /// <summary>
        /// Repository the element belongs to.
        /// </summary>
        /// <value>Container repository</value>
        [Browsable(false)]
        public virtual ElementRepository Owner
        {
            get { return owner; }
            set {
                if (value == null) throw new ArgumentNullException("Owner");
                owner = value;
            }
        }


        private bool isNew;

        /// <summary>
        /// If this flag is set all data of the entry is written/synchronized to
        /// disk. (Needed to be able to update the repository without throwing
        /// away all inactive items.)
        /// </summary>
        /// <value><c>true</c> if new; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool IsNew
        {
            get { return isNew; }
            set { isNew = value; }
        }

        private string name;
        /// <summary>
        /// Gets/sets the name of the repository item.
        /// </summary>
        /// <value>Item's name.</value>
        public string Name
        {
            get { return name; }
            set {
                if (value == null)
                    throw new RanorexException(CoreResources.RepositoryEntryNameNotNull);
                var newName = StringTools2.FixName(value, false, string.Empty);
                if (newName.Trim() == string.Empty)
                    throw new RanorexException(CoreResources.RepositoryEntryInvalidName);
                if (newName.Length > MaxRepoNameLen) {
                    var exceptionMessage = string.Format(CoreResources.RepositoryEntryNameTooLong, MaxRepoNameLen);
                    throw new RanorexException(exceptionMessage);
                }
                if (!newName.Equals(name, StringComparison.InvariantCultureIgnoreCase)) {
                    var conflict = ParentFolder.IsNameUsed(newName);
                    if (conflict != null)
                        throw new RanorexException(conflict);
                }
                name = newName;
            }
        }

        private RepositoryFolder parentFolder;
        private string capabilityName;
        private string capabilityNameOverride;
        private string referencePath;
        private readonly List<string> additionalCapabilities = new List<string>();
        private readonly SortedList<string, CompressedImage> images =
            new SortedList<string, CompressedImage>();

        /// <summary>
        /// Path for capability name detection.
        /// </summary>
        [Browsable(false)]
        public IList<string> AdditionalCapabilities { get { return additionalCapabilities; } }

        /// <summary>
        /// Gets image dictionary that contains images associated with this repository item.
        /// Dictionary key is a string name for given image.
        /// </summary>
        [Browsable(false)]
        public IDictionary<string, CompressedImage> Images { get { return images; } }

        /// <summary>
        /// Toggles the usage of "ensureVisible" on recording.
        /// </summary>
        [TypeConverter(typeof(NullableBoolTypeConverter))]
        [DisplayName("Use Ensure Visible")]
        public virtual bool? UseEnsureVisible
        {
            get { return useEnsureVisible; }
            set { useEnsureVisible = value; }
        }

        private bool? useEnsureVisible;
        private RuntimeToken token;
        private Element liveElement;
        private ElementRepository owner;

        /// <summary>
        /// Examples of valid capability names:
        ///   - "simpleClass"
        ///   - "control"/"simpleClass"
        ///   - "scovery/control"/"simpleClass"
        ///   - "scovery/flavor/control"/"simpleClass"
        /// </summary>
        [Browsable(false)]
        public string CapabilityName
        {
            get {
                if (!string.IsNullOrEmpty(capabilityNameOverride))
                    return capabilityNameOverride;
                return capabilityName;
            }
            internal set { capabilityName = value; }
        }

        /// <summary>
        /// The last path that was used to launch, attach or open document.
        /// </summary>
        [Browsable(false)]
        public string ReferencePath
        {
            get { return referencePath; }
            set { referencePath = value; }
        }
        /// <summary>
        /// Comment.
        /// </summary>
        public string Comment
        {
            get { return comment; }
            set { comment = value; }
        }

        /// <summary>
        /// Override the used adapter type.
        /// </summary>
        [DisplayName("Adapter type")]
        [TypeConverter(typeof(AdapterTypeTypeConverter))]
        public string CapabilityNameOverride
        {
            get {
                if (!string.IsNullOrEmpty(capabilityNameOverride))
                    return capabilityNameOverride;
                return DefaultAdapterTypeString;
            }
            set {
                capabilityNameOverride =
                    (value == null || value == DefaultAdapterTypeString ||
                     value.ToLowerInvariant() == capabilityName.ToLowerInvariant())
                    ? null : value;
            }
        }

        [DisplayName("Search timeout")]
        public virtual Duration SearchTimeout
        {
            get { return searchTimeout; }
            set {
                if (Duration.ToMilliseconds(value) < 0)
                    throw new ArgumentOutOfRangeException("value", "must not be negative.");
                searchTimeout = value ?? Duration.Zero;
            }
        }

        [DisplayName("Effective timeout")]
        public virtual Duration EffectiveTimeout
        {
            get {
                if (ParentFolder == null)
                    return Duration.Zero;
                return Duration.FromMilliseconds(
                    Duration.ToMilliseconds(SearchTimeout) +
                    Duration.ToMilliseconds(ParentFolder.EffectiveTimeout));
            }
        }

        [Browsable(false)]
        internal RuntimeToken Token
        {
            get { return token; }
            set {
                if (token != null && owner.TokenCache.ContainsKey(token))
                    owner.TokenCache.Remove(token);
                token = value;
                if (token != null)
                    owner.TokenCache[token] = this;
            }
        }

        [Browsable(false)]
        public string FullName
        {
            get { return GetFullName(Owner.RootFolder); }
        }

        /// <summary>
        /// The GUID of the reference image.
        /// </summary>
        [Browsable(false)]
        public Guid RefImageId
        {
            get { return refImageId; }
            internal set { refImageId = value; }
        }

        internal CompressedImage RefImageToSave
        {
            get { return refImageToSave; }
            set { refImageToSave = value; }
        }

        /// <summary>
        /// Returns a string representation of the repository entry.
        /// </summary>
        /// <returns>Item's name.</returns>
        public override string ToString()
        {
            return FullName;
        }

        private Guid refImageId = Guid.Empty;
        private CompressedImage refImageToSave;

        /// <summary>
        /// Serializes repository folder object to XmlNode.
        /// </summary>
        /// <param name="parent">Parent Xml node.</param>
        /// <returns>Xml node corresponding to the repository object.</returns>
        public XmlNode GetXmlNode(XmlNode parent)
        {
            return GetXmlNode(parent, true, RefScreenshotStoreMode.IncludeUnflushed);
        }

        /// <summary>
        /// Serializes repository folder object to XmlNode.
        /// </summary>
        /// <param name="parent">Parent Xml node.</param>
        /// <param name="withTestImages">Flag if test images shall be exported.</param>
        /// <param name="refScMode">Flag if reference screenshot shall be exported.</param>
        /// <returns>Xml node corresponding to the repository object.</returns>
        public virtual XmlNode GetXmlNode(XmlNode parent, bool withTestImages, RefScreenshotStoreMode refScMode)
        {
            var node = parent.CreateElement("entry");
            node["name"] = name;
            node.Set("id", id);
            node.Set("searchtimeout", searchTimeout);
            node["capname"] = capabilityName;
            if (!String.IsNullOrEmpty(capabilityNameOverride))
                node["capnameuser"] = capabilityNameOverride;
            if (referencePath != null)
                node["refpath"] = referencePath;
            if (!string.IsNullOrEmpty(comment))
                node["comment"] = comment;
            if (additionalCapabilities.Count > 0)
                node["addcaps"] = string.Join(",", additionalCapabilities.ToArray());
            if (useEnsureVisible.HasValue)
                node.Set("ensurevisible", useEnsureVisible);
            if (!refImageId.Equals(Guid.Empty)) {
                node.Set("refimgid", refImageId);
            }
            if (refScMode == RefScreenshotStoreMode.IncludeUnflushed && HasReferenceImage ||
                refImageToSave != null && refScMode != RefScreenshotStoreMode.Omit) {
                var compressedImg = GetReferenceScreenshot();
                if (compressedImg != null)
                    node.AddElementChildWithText("refimgdata", compressedImg.ToBase64String());
                else {
                    logger.Info(() => String.Format(CoreResources.RepositoryEntryCouldNotGetReferenceScreenshot, this.refImageId));
                }
            }
            foreach (var kv in images) {    // Note that order is relevant for validation
                var imgNode = node.AddElementChildWithText(ImageXmlNodeName,
                                                           withTestImages ? ValueConverter.ToString(kv.Value) : string.Empty);
                imgNode["name"] = kv.Key;
                imgNode[ImageIdXmlAttributeName] = kv.Value.Guid;
            }
            return node;
        }

        /// <summary>
        /// Add an image to the image attributes if image has no duplicates.
        /// </summary>
        /// <param name="name">Name of the image.</param>
        /// <param name="screenShot">>The image object to add</param>
        /// <param name="makeUniqueName"><c>true</c> if the name should be made unique</param>
        /// <param name="wasDuplicate">Flag if the given image is already a test image.</param>
        /// <returns>The added key-value pair (<c>null,null</c> if the image wasn't added to the test images)</returns>
        /// <remarks>Note that if <paramref name="makeUniqueName"/> is <c>false</c> there might
        /// be an exception caused by a strict semantics of the underlying <see cref="SortedList"/>. In that case
        /// the name is equal another test image but the image is not a duplicate.</remarks>
        public KeyValuePair<string, CompressedImage> AppendImageChecked(string name, CompressedImage screenShot,
                                                                        bool makeUniqueName, out bool wasDuplicate)
        {
            using (var bmp = screenShot.Image)
                return AppendImageChecked(name, bmp, makeUniqueName, out wasDuplicate);
        }

        /// <summary>
        /// Add an image to the image attributes. If the new image is the same as an existing
        /// also a duplicate image will be added.
        /// </summary>
        /// <param name="name">Name of the image.</param>
        /// <param name="screenShot">>The image object to add</param>
        /// <param name="makeUniqueName"><c>true</c> if the name should be made unique</param>
        /// <param name="wasDuplicate">Flag if the given image is already a test image.</param>
        /// <returns>The added key-value pair (<c>null,null</c> if the image wasn't added to the test images)</returns>
        /// <remarks>Note that if <paramref name="makeUniqueName"/> is <c>false</c> there might
        /// be an exception caused by a strict semantics of the underlying <see cref="SortedList"/>. In that case
        /// the name is equal another test image but the image is not a duplicate.</remarks>
        public KeyValuePair<string, CompressedImage> AppendImageChecked(string name, Bitmap screenShot,
                                                                        bool makeUniqueName, out bool wasDuplicate)
        {
            wasDuplicate = false;
            if (screenShot.PixelFormat == PixelFormat.Undefined || screenShot.Width <= 0 || screenShot.Height <= 0)
                return new KeyValuePair<string, CompressedImage>();

            foreach (var kv in images) {
                if (Imaging.Compare(screenShot, kv.Value.Image, 1.0)) {
                    wasDuplicate = true;
                    return kv;
                }
            }
            return AppendImage(name, screenShot, makeUniqueName);
        }

        /// <summary>
        /// Add an image to the image attributes. If the new image is the same as an existing
        /// also a duplicate image will be added.
        /// </summary>
        /// <param name="name">Name of the image.</param>
        /// <param name="screenShot">>The image object to add</param>
        /// <param name="makeUniqueName"><c>true</c> if the name should be made unique</param>
        /// <returns>The added key-value pair (<c>null,null</c> if the image wasn't added to the test images)</returns>
        /// <remarks>Note that if <paramref name="makeUniqueName"/> is <c>false</c> there might
        /// be an exception caused by a strict semantics of the underlying <see cref="SortedList"/>. In that case
        /// the name is equal another test image but the image is not a duplicate.</remarks>
        public KeyValuePair<string, CompressedImage> AppendImage(string name, Bitmap screenShot, bool makeUniqueName)
        {
            return AppendImage(name, new CompressedImage(screenShot), makeUniqueName);
        }

        /// <summary>
        /// Add an image to the image attributes. If the new image is the same as an existing
        /// also a duplicate image will be added.
        /// </summary>
        /// <param name="name">Name of the image.</param>
        /// <param name="screenShot">>The image object to add</param>
        /// <param name="makeUniqueName"><c>true</c> if the name should be made unique</param>
        /// <returns>The added key-value pair (<c>null,null</c> if the image wasn't added to the test images)</returns>
        /// <remarks>Note that if <paramref name="makeUniqueName"/> is <c>false</c> there might
        /// be an exception caused by a strict semantics of the underlying <see cref="SortedList"/>. In that case
        /// the name is equal another test image but the image is not a duplicate.</remarks>
        public KeyValuePair<string, CompressedImage> AppendImage(string name, CompressedImage screenShot, bool makeUniqueName)
        {
            name = StringTools2.FixName(name);

            if (makeUniqueName) {
                var nameExt = 1;
                string tmp;
                do {
                    tmp = name + nameExt;
                    ++nameExt;
                } while (images.ContainsKey(tmp));
                name = tmp;
            } else {
                if (images.ContainsKey(name))
                    throw new RanorexException(string.Format(CoreResources.RepositoryEntryNameIsUsed, name));
            }
            var newKeyVal = new KeyValuePair<string, CompressedImage>(name, screenShot);

            images.Add(newKeyVal.Key, newKeyVal.Value);
            return newKeyVal;
        }

        /// <summary>
        /// Remove a given test image by name.
        /// </summary>
        /// <param name="name">Name of the image to remove.</param>
        /// <exception cref="RanorexException">If a test image with that name doesn't exist.</exception>
        public void RemoveImage(string name)
        {
            try {
                images.Remove(name);
            } catch (Exception) {
                throw new RanorexException(string.Format(CoreResources.RepositoryEntryImageNameNotExist, name));
            }
        }

        /// <summary>
        /// Find the name of an image.
        /// </summary>
        /// <returns>The name of the image or <c>null</c> if no image with
        /// the given GUID is in the list of test images.</returns>
        internal string GetImageName(string imgGuid)
        {
            string retVal = null;
            foreach (var kv in Images)
                if (kv.Value.Guid == imgGuid) {
                    retVal = kv.Key;
                    break;
                }
            return retVal;
        }

        /// <summary>
        /// Gets the reference screenshot that is stored in the temp image data store.
        /// </summary>
        /// <returns>The reference screenshot (<c>null</c> if no reference image is present).</returns>
        public CompressedImage GetReferenceScreenshot()
        {
            if (!HasReferenceImage)
                return null;

            if (refImageToSave != null)
                return refImageToSave;

            var currentStore = Owner.TempImageStore;
            BlobStore tempStore = null;
            if (Owner.TempImageStore == null) {
                tempStore = Owner.CreateImageStore(false);
                currentStore = tempStore;
            }
            if (currentStore != null) {
                try {
                    currentStore.BeginUpdate(true);
                    byte[] imageData;
                    currentStore.TryGet(refImageId, out imageData);
                    return imageData != null ? new CompressedImage(imageData) : null;
                } catch (BlobStoreException bsex) {
                    logger.Info(() => string.Format(CoreResources.RepositoryEntryFailedToReadImageFromStore, refImageId, bsex.Message));
                    return null;
                } finally {
                    currentStore.EndUpdate();
                    tempStore?.Dispose();
                }
            }
            return null;
        }

        /// <summary>
        /// Sets the reference image.
        /// </summary>
        /// <param name="refImg">The reference image.</param>
        public void SetReferenceImage(Bitmap refImg)
        {
            if (refImg == null) {
                ClearRefImage();
            } else {
                SetReferenceImage(new CompressedImage(refImg, ImageFormat.Jpeg, 60));
            }
        }

        /// <summary>
        /// Sets the reference image.
        /// </summary>
        /// <param name="refImg">The reference image.</param>
        public void SetReferenceImage(CompressedImage refImg)
        {
            if (refImg == null) {
                ClearRefImage();
            } else {
                refImageId = Guid.NewGuid();
                refImageToSave = refImg;
            }
        }

        private void ClearRefImage()
        {
            refImageToSave = null;
            refImageId = Guid.Empty;
        }

        /// <summary>
        /// Gets a value indicating whether this instance has reference image.
        /// </summary>
        /// <value><c>true</c> if this instance has reference image; otherwise, <c>false</c>.</value>
        [Browsable(false)]
        public bool HasReferenceImage
        {
            get { return refImageToSave != null || (!refImageId.Equals(Guid.Empty)); }
        }

        internal static Bitmap GetIcon(RepositoryEntry item)
        {
            if (item == null)
                return (Bitmap)Role.Unknown.Icon;
            Image icon = null;

            Capability capability;
            if (ElementEngine.Instance.Capabilities.TryGetValue(item.CapabilityName, out capability))
                icon = capability.Icon;

            if (item is RepositoryAppFolder) {
                var appFolder = (RepositoryAppFolder)item;
                if(icon == null || !appFolder.HasDefaultFolderIcon()) {
                    icon = appFolder.FolderIcon;
                }
            }
            return (Bitmap)icon;
        }

        /// <summary>
        /// Initialization.
        /// </summary>
        private void Init(string name, string capabilityName, bool? useEnsureVisible)
        {
            this.name = StringTools2.FixName(name, false, string.Empty);
            this.capabilityName = capabilityName;
            this.useEnsureVisible = useEnsureVisible;
        }

        /// <summary>
        /// Constructor loading from an XML node.
        /// </summary>
        /// <param name="node">XML description node.</param>
        /// <param name="owner">Owner repository.</param>
        /// <param name="parentFolder">Parent folder.</param>
        protected internal RepositoryEntry(XmlNode node, ElementRepository owner, RepositoryFolder parentFolder)
            : this(owner, parentFolder)
        {
            name = node["name"];
            id = node.Get("id", Guid.NewGuid());
            capabilityName = node.Get("capname", "unknown");
            capabilityNameOverride = node.Get<string>("capnameuser", null);
            referencePath = node.Get<string>("refpath", null);
            comment = node.Get("comment", string.Empty);
            if (node.HasChild("refimgdata")) {
                // Repository entry has reference screenshot
                var refImg = new CompressedImage(node.Child("refimgdata").InnerText);
                SetReferenceImage(refImg);
                refImageId = node.Get("refimgid", Guid.NewGuid());  // This one must not be deleted! Otherwise it can lead to a concurrent reference image list modification exception!
            } else {
                refImageId = node.Get("refimgid", Guid.Empty);
            }
            if (node.HasAttribute("addcaps")) {
                additionalCapabilities = new List<string>(
                    node.Get<string>("addcaps").Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            }
            useEnsureVisible = node.Get<bool?>("ensurevisible", null);
            foreach (var imgNode in node.GetChildren(ImageXmlNodeName)) {
                var guid = imgNode.Get<string>(ImageIdXmlAttributeName, null);
                var data = imgNode.InnerText;
                var img = ((guid != null) && StringTools2.ContainsOnlyWhiteSpaces(data))
                        ? owner.ExternalImages[guid]
                        : new CompressedImage(data, guid);
                images[imgNode.Get("name", "Screenshot")] = img;
            }
        }

        /// <summary>
        /// The live element, the repository item is describing.
        /// </summary>
        [DisplayName("Live element")]
        public virtual Element LiveElement
        {
            get { return liveElement; }
            set { UpdateLiveElement(value); }
        }

        IDataProvider IRepositoryEntry.DataProvider
        {
            get { return Owner.VariableStore; }
        }


        IRepositoryFolder IRepositoryEntry.ParentFolder
        {
            get { return ParentFolder; }
        }

        IRepositoryFolder IRepositoryEntry.GetBestRootedParentFolderOrSelf()
        {
            return GetBestRootedParentFolderOrSelf();
        }

        void IRepositoryEntry.UpdateLiveElement(Element element)
        {
            UpdateLiveElement(element);
        }

        /// <summary>
        /// Updates the live element.
        /// </summary>
        /// <param name="element">Element.</param>
        internal void UpdateLiveElement(Element element)
        {
            if (element != null && element.FlavorElement != null) {
                liveElement = element;
                Token = element.FlavorElement.Token;
            } else {
                liveElement = null;
                Token = null;
            }
        }

        /// <summary>
        /// Update the capability name base upon the tail node test of the
        /// given repository entry path.
        /// </summary>
        /// <param name="path"></param>
        protected void UpdateCapabilityName(RxPath path)
        {
            if (path.Length == 0)
                return;

            var lastTestShortName = path.GetCapabilityForTailNodeTest().Name;
            Capability capability;
            if (ElementEngine.Instance.CapabilityLookup.TryGetValue(CapabilityName, out capability) &&
                capability.ShortName == lastTestShortName)
                return;
            CapabilityName = lastTestShortName;
        }

        /// <summary>
        /// Gets the application folder of a repository item
        /// </summary>
        /// <returns>The containing application repository folder.</returns>
        public virtual RepositoryAppFolder GetContainingAppFolder()
        {
            for (RepositoryFolder folder = ParentFolder; folder != null; folder = folder.ParentFolder) {
                var appFolder = folder as RepositoryAppFolder;
                if (appFolder != null)
                    return appFolder;
            }
            return owner.RootFolder;
        }

        /// <summary>
        /// Gets the best rooted parent folder or the object itself if it is a rooted folder.
        /// </summary>
        /// <returns>The rooted parent folder</returns>
        public RootedRepositoryFolder GetBestRootedParentFolderOrSelf()
        {
            var me = this as RootedRepositoryFolder;
            if (me != null)
                return me;
            for (RepositoryFolder folder = ParentFolder; folder != null; folder = folder.ParentFolder) {
                if (folder.IsRooted)
                    return folder as RootedRepositoryFolder;
            }
            return Owner.RootFolder;
        }

        /// <summary>
        /// Gets the best rooted parent folder.
        /// </summary>
        /// <returns>The rooted parent folder</returns>
        public RootedRepositoryFolder GetBestRootedParentFolder()
        {
            for (RepositoryFolder folder = ParentFolder; folder != null; folder = folder.ParentFolder) {
                if (folder.IsRooted)
                    return folder as RootedRepositoryFolder;
            }
            return Owner.RootFolder;
        }
		
		public virtual RxPath GetOwnerAppFolderPath()
        {
            for (RepositoryFolder folder = ParentFolder; folder != null; folder = folder.ParentFolder) {
                if (folder is RepositoryAppFolder)
                    return folder.EffectiveBasePath;
            }
            return RxPath.Root;
        }
		
        internal string GetFullName(RepositoryFolder ancestorFolder)
        {
            string name = Name;
            for (RepositoryFolder folder = ParentFolder; folder != null && folder != ancestorFolder && folder != Owner.RootFolder; folder = folder.ParentFolder)
                name = folder.Name + "." + name;
            return name;
        }

        internal RepositoryFolder GetParentFolderOrSelf()
        {
            return (this as RepositoryFolder) ?? ParentFolder;
        }
    }
}
