/*
 * Captures a UI element as a snapshot together with its paths, an optional compressed screenshot,
 * an id and a source name, and carries that data through XML and binary serialization. The static
 * Create overloads all end in one method that snapshots the target, computes or clones its path,
 * optionally grabs an image and, when asked, builds an ElementInfo for each ancestor into
 * PathElementMap through CaptureLineage. The public constructors chain to a private base
 * constructor for id, source name and paths, then SetScreenshot stores the snapshot through the
 * validating Element setter and compresses the image. AddToXmlNode and FromParentNode write and
 * read a matching "info" node, while the serialization hooks turn the non-serialized element and
 * reference image into strings only for the length of a binary serialization pass.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.Serialization;
using Ranorex.Libs;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Libs.Xml;

namespace Ranorex.Core
{
    ///<summary>
    ///Defines all necessary information of an element that was captured with the Ranorex Spy.
    ///</summary>
    [Serializable]
    public class ElementInfo
    {
        /// <summary>
        /// Initializes a new instance of the<see cref="ElementInfo"/>class.
        /// </summary>
        /// <param name="path">Abstract path of the element.</param>
        /// <param name="screenshot">Screenshot of the element.</param>
        /// <param name="sourceName">String value of the source.</param>
        /// <param name="id">Id of the element.</param>
        public ElementInfo(Element capturedElement, RxPath path, Image screenshot, string sourceName, Guid id) : this(sourceName, path, null, id)
        {
            // Runs after the chained constructor, so the Element setter checks the element here: a
            // live, non-snapshot element throws ArgumentException, while null is accepted. The
            // robust path stays null in this overload.
            SetScreenshot(capturedElement, screenshot);
        }

        /// <summary>
        /// Initializes a new instance of the<see cref="ElementInfo"/>class.
        /// </summary>
        /// <param name="path">Regular path of the element.</param>
        /// <param name="robustPath">Robust path of the element.</param>
        /// <param name="screenshot">Screenshot of the element.</param>
        /// <param name="sourceName">String value of the source.</param>
        /// <param name="id">Id of the element.</param>
        public ElementInfo(Element capturedElement, RxPath path, RxPath robustPath, Image screenshot, string sourceName, Guid id) : this(sourceName, path, robustPath, id)
        {
            // Same as the overload above, except that the robust path is stored as well.
            SetScreenshot(capturedElement, screenshot);
        }

        /// <summary>
        /// Internal constructor for deep copies.
        /// </summary>
        private ElementInfo(string sourceName, Element element, RxPath path, RxPath robustPath, CompressedImage screenshot, Guid id) : this(sourceName, path, robustPath, id)
        {
            // Assigns the field directly, so the snapshot check in the Element setter is skipped
            // and the copy refers to the same element object as its source.
            this.element = element;

            if (screenshot != null)
            {
                // Only the screenshot goes through Clone; a null screenshot stays null.
                this.screenshot = screenshot.Clone();
            }
        }

        /// <summary>
        /// Initializes a new instance of the<see cref="ElementInfo"/>class.
        /// </summary>
        /// <param name="path">Abstract path of the element.</param>
        /// <param name="robustPath">Robust path of the element.</param>
        /// <param name="relativePath">Relative path of the element.</param>
        /// <param name="screenshot">Screenshot of the element.</param>
        /// <param name="sourceName">String value of the source.</param>
        private ElementInfo(Element capturedElement, RxPath path, RxPath relativePath, RxPath robustPath, Image screenshot, string sourceName) : this(sourceName, path, robustPath, Guid.NewGuid())
        {
            // relativePath is readonly, so only this constructor can set it; every other
            // constructor, Clone included, leaves it null.
            this.relativePath = relativePath;
            SetScreenshot(capturedElement, screenshot);
        }

        /// <summary>
        /// Not serialized, so it would be null after deserialization; OnDeserialized creates a new
        /// empty set instead.
        /// </summary>
        [NonSerialized] private HashSet<object> recorderTags = new HashSet<object>();
        private readonly RxPath relativePath;
        /// <summary>
        /// The snapshot is not serialized as an object; it travels as an XML string in
        /// elementSerializationData.
        /// </summary>
        [NonSerialized] Element element;
        /// <summary>
        /// Never serialized, so a deserialized instance always falls back to the snapshot in
        /// LiveElementOrSnapshot.
        /// </summary>
        [NonSerialized] Element liveReferenceElement;
        /// <summary>
        /// These two strings hold data only between OnSerializing and OnSerialized, and briefly
        /// during OnDeserialized.
        /// </summary>
        string elementSerializationData;
        string refScreenshotSerializationData;
        RxPath path;
        RxPath robustPath;
        CompressedImage screenshot;
        Guid id;
        string sourceName;
        string referencePath;

        /// <summary>
        /// Keyed by path and filled by CaptureLineage with this instance and the ancestors it
        /// creates.
        /// </summary>
        private readonly Dictionary<RxPath, ElementInfo> pathElementMap = new Dictionary<RxPath, ElementInfo>();
        /// <summary>
        /// Built from whatever element is set when GetElementXmlNode is first called, then reused
        /// on every later call.
        /// </summary>
        XmlNode cachedXmlNode;

        private ElementInfo(string sourceName, RxPath path, RxPath robustPath, Guid id)
        {
            this.id = id;
            this.sourceName = sourceName;
            this.path = path;
            this.robustPath = robustPath;
        }

        private void SetScreenshot(Element capturedElement, Image screenshot)
        {
            Element = capturedElement;
            // The image is wrapped before returning; Create disposes its Bitmap as soon as the
            // constructor call finishes.
            this.screenshot = screenshot != null ? new CompressedImage(screenshot) : null;
        }

        /// <summary>
        /// Used for the live reference system internally in the ranorex deligthing edit mode for the ElementInfoSystem. 
        /// Never use this outside. To retrieve the Element instance from an ElementInfo please use LiveElementOrSnapshot.
        /// </summary>
        public Element Element
        {
            get { return element; }
            set
            {
                // With the null-conditional, null yields null, which is not equal to false, so
                // only a non-null live element is rejected.
                if (value?.IsSnapshot == false)
                {
                    throw new ArgumentException("The passed element must be a snapshot.");
                }

                element = value;
            }
        }

        /// <summary>
        /// Returns the element instance of the element info. If a live element is available, it is returned. 
        /// Otherwise the cached snapshot of the element is returned.
        /// Use this in repository item definitions for registering change state parts in order to 
        /// optimize performance. If no live reference is required, just use <code>Element</code> instead.
        /// </summary>
        public Element LiveElementOrSnapshot
        {
            get
            {
                // The live element wins only when it is non-null and Valid is true; otherwise the
                // snapshot is returned, which can itself be null.
                return (liveReferenceElement?.Valid == true) ? liveReferenceElement : element;
            }
        }

        public string SourceName
        {
            get { return sourceName; }
            set { sourceName = value; }
        }

        public RxPath Path
        {
            get { return path; }
            set { path = value; }
        }

        public RxPath RobustPath
        {
            get { return robustPath; }
            set { robustPath = value; }
        }

        public RxPath RelativePath
        {
            get { return relativePath; }
        }

        public Bitmap ReferenceImage { get; set; }

        public CompressedImage ScreenShot
        {
            get { return screenshot; }
            set { screenshot = value; }
        }

        public Guid Id
        {
            get { return id; }
            set { id = value; }
        }

        public IDictionary<RxPath, ElementInfo> PathElementMap
        {
            get { return pathElementMap; }
        }

        public ElementInfo Parent { get; private set; }

        /// <summary>
        /// Returns a reference string to be used for ReportElement.
        /// </summary>
        public string ReferencePath
        {
            get { return referencePath; }
            set { referencePath = value; }
        }

        public Element LiveReferenceElement
        {
            get { return liveReferenceElement; }
            set
            {
                // Unlike the Element setter, a snapshot is ignored silently instead of throwing;
                // passing null clears the live reference.
                if (value?.IsSnapshot == true) return;
                liveReferenceElement = value;
            }
        }

        #region create
        public static ElementInfo Create(Element target, bool captureImage, bool captureLineage, string sourceName)
        {
            // A null path makes the full overload compute both path and reference path from the
            // target itself.
            return Create(target, null, null, captureImage, captureLineage, sourceName);
        }

        public static ElementInfo Create(
                                        Element target,
                                        RxPath path,
                                        string refPath,
                                        bool captureImage,
                                        bool captureLineage,
                                        string sourceName
                                    )
        {
            // Dynamic attribute values are included by default.
            return Create(target, path, refPath, captureImage, captureLineage, sourceName, true);
        }
        
        public static ElementInfo Create(Element target,
                                        RxPath path,
                                        string refPath,
                                        bool captureImage,
                                        bool captureLineage,
                                        string sourceName,
                                        bool includeDynamicAttributeValues)
        {
            // Without a root element no relative path is computed.
            return Create(target, null, path, refPath, captureImage, captureLineage, sourceName, includeDynamicAttributeValues);
        }

        public static ElementInfo Create(Element target,
                                        Element rootElement,
                                        RxPath path,
                                        string refPath,
                                        bool captureImage,
                                        bool captureLineage,
                                        string sourceName,
                                        bool includeDynamicAttributeValues)
        {
			// The snapshot and every path are computed inside one cache session context.
			using (Performance.ThreadScope(30, "ElementInfo.Create"))
            using (new CacheSessionContext())
            {
                RxPath relativePath = null;
	            var context = Core.Path.SelectorContext.Create();
                var elemSnapshot = target.CreateSnapshot(new CacheSession(), 0, null, includeDynamicAttributeValues, true);

                // When no path is given, the refPath argument is discarded and rebuilt as well; a
                // relative path is only computed here, and only when a root element with a parent
                // is given.
                if (path == null)
                {
                    path = target.GetPath(PathBuildMode.Default);
                    refPath = target.GetPath(PathBuildMode.ReduceForRef).ToString();

                    if (rootElement != null && rootElement.Parent != null)
                    {
                        relativePath = context.BuildElementPath(rootElement, target, PathBuildMode.Default);
                    }
                }
                else
                {
                    // A supplied path is stored as a clone, and refPath is kept exactly as passed.
                    path = (RxPath)path.Clone();
                }

                // The robust path always comes from the target, whether or not a path was
                // supplied.
                RxPath robustPath = target.GetRobustPath();
                ElementInfo elementInfo;
                // Without captureImage the screenshot is null, so ScreenShot ends up null; a
                // captured Bitmap is disposed right after construction.
                using (Bitmap screenshot = captureImage ? Imaging.CaptureImageAuto(target) : null)
                {
                    elementInfo = new ElementInfo(elemSnapshot,
                                                    path,
                                                    relativePath,
                                                    robustPath,
                                                    screenshot,
                                                    sourceName);
                }
                // Only a live target becomes the live reference; a snapshot target leaves it null.
                if (!target.IsSnapshot)
                {
                    elementInfo.liveReferenceElement = target;
                }
                elementInfo.referencePath = refPath;
                // Lineage comes last because CaptureLineage reads the finished instance's Path and
                // RobustPath.
                if (captureLineage)
                    CaptureLineage(elementInfo, target, includeDynamicAttributeValues);

                return elementInfo;
            }
        }

        /// <summary>
        /// Collects the ancestors root first and skips index 0, the topmost one. For root A &gt; B
        /// &gt; C &gt; target T, the list is [A, B, C], so B and then C are created, C.Parent is B,
        /// C's snapshot is added to B's snapshot children, and T.Parent becomes C. When an
        /// ancestor's path is already in the map it is skipped, and the next one created links to
        /// the last one created.
        /// </summary>
        private static void CaptureLineage(ElementInfo instance, Element liveElem, bool includeDynamicAttributeValues)
        {
            var curPath = instance.Path;
            // The key is a clone of the path object rather than the Path value itself.
            instance.pathElementMap[(RxPath)curPath.Clone()] = instance;
            var parent = liveElem.Parent;

            List<Element> ancestors = new List<Element>();
            while(parent != null)
            {
                ancestors.Add(parent);
                parent = parent.Parent;
            }
            ancestors.Reverse();

            ElementInfo parentInfo = null;
            for (int i = 1; i < ancestors.Count; ++i)
            {
                var ancestor = ancestors[i];
                RxPath parentPath = ancestor.GetPath(PathBuildMode.Default);
                var refPath = ancestor.GetPath(PathBuildMode.ReduceForRef).ToString();
                if (!instance.PathElementMap.ContainsKey(parentPath))
                {
                    // Ancestors are created without an image or lineage, so this call does not
                    // recurse back into CaptureLineage.
                    var elemInfo = ElementInfo.Create(ancestor, parentPath, refPath, false, false, "Lineage", includeDynamicAttributeValues);
                    // Each ancestor gets the target's robust path instead of one computed for
                    // itself.
                    elemInfo.RobustPath = instance.RobustPath;

                    if (parentInfo != null)
                    {
                        elemInfo.Parent = parentInfo;
                        // Links the snapshots too, not only the ElementInfo objects, so the
                        // snapshot tree mirrors the chain.
                        parentInfo.element.Children.Add(elemInfo.element);
                    }

                    parentInfo = elemInfo;
                    instance.PathElementMap[(RxPath)parentPath.Clone()] = elemInfo;
                }
            }

            // With one ancestor or none, no info is created and Parent stays null.
            instance.Parent = parentInfo;
        }
        #endregion

        #region deepCopy
        /// <summary>
        /// Keeps the id and shares the element; the relative path, live reference, reference path,
        /// tags, path map, Parent and ReferenceImage are not carried over.
        /// </summary>
        public ElementInfo Clone()
        {
            return new ElementInfo(sourceName, element, path, robustPath, screenshot, id);
        }
        #endregion

        /// <summary>
        /// Returns null when the node has no "info" child. The element is optional, and the robust
        /// path stays null when its child is missing or empty, which matches the empty node
        /// AddToXmlNode writes for a null robust path. The screenshot is always null here.
        /// </summary>
        internal static ElementInfo FromParentNode(XmlNode node)
        {
            ElementInfo elemInfo = null;
            if (node.HasChild("info"))
            {
                var elemInfoNode = node.Child("info");
                Element elem = null;
                if (elemInfoNode.HasChild("element"))
                {
                    elem = ElementSnapshot.GetElementFromXmlNode(null, elemInfoNode.Child("element"), new CacheSession());
                }
                RxPath path = new RxPath(elemInfoNode.Child("path").InnerText);
                RxPath robustPath = null;
                if (elemInfoNode.HasChild("robustPath") && !string.IsNullOrEmpty(elemInfoNode.Child("robustPath").InnerText))
                {
                    robustPath = new RxPath(elemInfoNode.Child("robustPath").InnerText);
                }
                elemInfo = new ElementInfo(elem, path, robustPath, null,
                                            elemInfoNode["sourcename"], elemInfoNode.Get<Guid>("id"));

            }
            return elemInfo;

        }

        /// <summary>
        /// Tags form a set: adding a duplicate or removing an absent tag changes nothing.
        /// </summary>
        internal void AddTag(object tag)
        {
            recorderTags.Add(tag);
        }

        internal void RemoveTag(object tag)
        {
            recorderTags.Remove(tag);
        }

        internal bool HasTag(object tag)
        {
            return recorderTags.Contains(tag);
        }

        internal XmlNode GetElementXmlNode()
        {
            if (cachedXmlNode == null)
            {
                // Built once against an empty XmlDoc.
                cachedXmlNode = ElementSnapshot.GetElementXmlNode(new XmlDoc(""), element, element, false);
            }

            // Callers get the result of Clone, never the cached node itself.
            return cachedXmlNode.Clone();
        }

        /// <summary>
        /// Combines source name, id, element text, path text and robust path text; the screenshot,
        /// relative path and tags do not affect the hash. The element and robust path may be null,
        /// but Path is used without a null check.
        /// </summary>
        internal LongHash AppendChangeStateHash(LongHash hash)
        {
            return hash.Add(sourceName)
                       .Add(id)
                       .Add(element?.ToString())
                       .Add(this.Path.ToString())
                       .Add(RobustPath?.ToString());
        }

        internal void AddToXmlNode(XmlNode node)
        {
            // Writes an "info" node holding sourcename and id, an optional element child, and
            // "path" and "robustPath" children, in the layout FromParentNode reads.
            var infoNode = node.CreateElement("info");
            infoNode["sourcename"] = SourceName;
            infoNode["id"] = Id.ToString();
            // A null element writes no element child, so FromParentNode restores it as null.
            if (this.Element != null)
            {
                infoNode.AddChild(GetElementXmlNode());
            }

            var pathNode = node.CreateElement("path");
            pathNode.AddText(this.Path.ToString());
            // The robustPath node is always written and stays empty when there is no robust path.
            var robustPathNode = node.CreateElement("robustPath");
            if (RobustPath != null)
            {
                robustPathNode.AddText(RobustPath.ToString());
            }
            infoNode.AddChild(pathNode);
            infoNode.AddChild(robustPathNode);

            node.AddChild(infoNode);
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // Turns the non-serialized snapshot into an XML string just before serialization,
            // built fresh rather than taken from cachedXmlNode.
            elementSerializationData = ElementSnapshot.GetElementXmlNode(new XmlDoc(""), element, element)
                                                       .ToXmlString(XmlFormattingMode.None);
            // A reference image is carried as the Base64 text of a compressed image; without one,
            // the string stays null.
            if (ReferenceImage != null)
            {
                refScreenshotSerializationData = new CompressedImage(ReferenceImage).ToBase64String();
            }
        }

        [OnSerialized]
        private void OnSerialized(StreamingContext context)
        {
            // The strings are cleared once serialization is done so they do not stay on the live
            // instance.
            elementSerializationData = null;
            refScreenshotSerializationData = null;
        }

        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            // Restores a usable tag set; tags from before serialization are not kept.
            recorderTags = new HashSet<object>();
            if (elementSerializationData != null)
            {
                // Rebuilds the snapshot from the XML string with a fresh cache session, then drops
                // the string.
                element = ElementSnapshot.GetElementFromXmlNode(null, XmlDoc.CreateFromString(elementSerializationData, false), new CacheSession());
                elementSerializationData = null;
            }
            if (refScreenshotSerializationData != null)
            {
                // The reference image is restored as the Image of a CompressedImage rebuilt from
                // the Base64 text.
                ReferenceImage = new CompressedImage(refScreenshotSerializationData).Image;
            }
        }

    }

}
