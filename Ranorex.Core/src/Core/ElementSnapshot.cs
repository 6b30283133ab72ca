/*
 * Captures an element together with its ancestor path and subtree into a detached tree of Element
 * objects, and converts that tree to and from an XML document or file. Capture walks up to the
 * top-most ancestor below the root, optionally grabs compressed images, and builds the snapshot
 * elements through one CacheSession. SerializeXmlDoc writes metadata plus one recursive "element"
 * node per element, flagging the captured element with a snapElem attribute. DeserializeXml
 * rebuilds the elements from those nodes, stores attribute values in a shared CacheSession keyed
 * by element Id, and recovers the flagged element. The rootElement and element fields connect the
 * two directions.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using NLog;
using Ranorex.Libs;
using Ranorex.Libs.Domain;
using Ranorex.Libs.PerformanceLogger;
using Ranorex.Libs.Xml;
using ICSharpCode.SharpZipLib.Zip;
using static Ranorex.Core.Util;

#endregion

using System.Text;
namespace Ranorex.Core {
    using DateTime = System.DateTime;

    /// <summary>
    /// Creates a snapshot of a Ranorex element.
    /// A snapshot can be serialized to Xml and can even be recreated in a new environment
    /// </summary>
    public class ElementSnapshot {
        /// <summary>
        /// Top of the snapshot tree; the constructor forces its ChildIndex to 0, and that index is
        /// written out by serialization.
        /// </summary>
        readonly Element rootElement;
        /// <summary>
        /// The captured element inside the tree. After deserialization it is null when no node
        /// carries the snapElem marker, and Element then falls back to the root.
        /// </summary>
        readonly Element element;

        /// <summary>Gets or sets the description of the snapshot.</summary>
        /// <value>A short description.</value>
        public string Description { get; set; } = string.Empty;

        /// <summary>
        /// Used by Capture, so the timestamp is the local time at which the snapshot object is
        /// built, after all capturing has finished.
        /// </summary>
        ElementSnapshot(Element element, Element root) : this(element, root, DateTime.Now) { }

        ElementSnapshot(Element element, Element root, DateTime timeStamp) {
            this.element = element;
            this.rootElement = root;
            // Mutates the passed root element, so a root that was the third child of its parent
            // (index 2) is written back out with index 0.
            this.rootElement.ChildIndex = 0;
            this.TimeStamp = timeStamp;
        }

        /// <summary>Gets the timestamp when this snapshot was created.</summary>
        /// <value>The timestamp when this snapshot was created.</value>
        public DateTime TimeStamp { get; }

        /// <summary>
        /// Gets the highest element directly below the desktop.
        /// </summary>
        /// <returns>
        /// A Ranorex.Core.Element object.
        /// </returns>
        public Element RootElement => rootElement;

        /// <summary>
        /// Gets the actual element.
        /// </summary>
        /// <returns>
        /// A Ranorex.Core.Element object.
        /// </returns>
        public Element Element => element != null ? element : rootElement;

        /// <summary>
        /// Gets the screenshot.
        /// </summary>
        public CompressedImage ScreenShot => rootElement.Screenshot;

        /// <summary>Configuration at the time of snapshot capturing.</summary>
        /// <value>The configuration.</value>
        public Configuration Config { get; private set; }

        /// <summary>
        /// Captures the specified element into a snapshot instance.
        /// </summary>
        /// <param name="element">The element.</param>
        /// <param name="includeImage">if set to true the image of the element will be captured.</param>
        /// <returns>The newly created snapshot instance.</returns>
        public static ElementSnapshot Capture(Element element, bool includeImage) {
            // Whether the ancestor path is included comes from the current Spy configuration at
            // the time of the call.
            return Capture(element, includeImage, Configuration.Current.Spy.CompleteAncestorSnapshot);
        }

        internal static ElementSnapshot Capture(Element element, bool includeImage, Action<Element> elementCallback) {
            return Capture(element, includeImage, Configuration.Current.Spy.CompleteAncestorSnapshot, elementCallback);
        }

        static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();
        /// <summary>
        /// Create a snapshot of the passed element and the path to the passed element.
        /// </summary>
        /// <param name="element">Element to be snapshotted.</param>
        /// <param name="topLevelSnapshot">If set to true then snapshot will be added to the hierarchy of it's ancestors.</param>
        /// <returns>Top level snapshot containing all ancestors and the subtree of the specified element.</returns>
        public static ElementSnapshot Capture(Element element, bool includeImage, bool topLevelSnapshot) {
            return Capture(element, includeImage, topLevelSnapshot, null);
        }

        internal static ElementSnapshot Capture(Element element, bool includeImage, bool topLevelSnapshot, Action<Element> elementCallback) {
            // All snapshotting runs inside a cache session context and shows a wait cursor; both
            // contexts are disposed on every exit path, including exceptions.
            using(var perf = Performance.ThreadScope(10, "ElementSnapshot.Capture")) {
                using(new CacheSessionContext())
                using(new CursorContext(Cursors.WaitCursor)) {
                    // The performance scope can be null, so the label is only attached when a
                    // scope exists.
                    if(perf != null) perf.Label = new { includeImage, topLevelSnapshot };
                    // find top-most ancestor of element
                    var ancestor = element; // including image we need to start at the top-most element
                    CompressedImage topImage = null;
                    CompressedImage elemImage = null;
                    {
                        var rect = element.ScreenRectangle;
                        // A using over a null expression does nothing, so the HideFormsContext
                        // around the element rectangle is only created when an image is requested
                        // for a non-remote element. It stays active over both image captures and
                        // the ancestor walk.
                        using(!includeImage || element.IsRemote ? null : new HideFormsContext(rect)) {
                            if(includeImage)
                                elemImage = CaptureImage(element);

                            if(includeImage || topLevelSnapshot) {
                                // Climbs until the ancestor's grandparent is null, so it stops at
                                // a child of the topmost element. For desktop > window > pane >
                                // button, it moves from button to pane to window and stops there.
                                while(ancestor.Parent != null && ancestor.Parent.Parent != null)
                                    ancestor = ancestor.Parent;
                            }

                            // A second image is only needed when the walk moved above the element.
                            if(includeImage && element != ancestor)
                                topImage = CaptureImage(ancestor);

                        }
                    }

                    // This one session is passed to every CreateSnapshot call below.
                    var session = new CacheSession();

                    Element topElement;
                    Element result;
                    // Taken only when topLevelSnapshot is set and the walk moved above the
                    // element.
                    if(topLevelSnapshot && element != ancestor) {
                        // The ancestor's parent is snapshotted with depth 0 to act as a root
                        // without captured children. The ancestor subtree is then captured with
                        // unlimited depth and attached by hand as its only child.
                        var w = ancestor.Parent.CreateSnapshot(session, 0, null, elementCallback); // dummy root
                        ancestor = ancestor.CreateSnapshot(session, int.MaxValue, w, elementCallback);
                        w.Children.Add(ancestor);
                        // snapshot may have truncated upper path
                        if(!w.TryFindSingle(element.GetPath(PathBuildMode.Volatile), out result))
                            result = ancestor;
                        // w becomes the snapshot root, so the top image set below lands on the
                        // ancestor copy at Children[0].
                        topElement = w;
                    }
                    else {
                        // ancestor computation produced not a separate tree
                        result = element.CreateSnapshot(session, true, out topElement, elementCallback);
                    }
                    // Set unconditionally, so without includeImage the result's Screenshot is
                    // null.
                    result.Screenshot = elemImage;
                    // The top image goes to the first child of the snapshot root, which in the
                    // top-level branch is the ancestor copy added above.
                    if(topImage != null && topElement.Children.Count > 0) topElement.Children[0].Screenshot = topImage;
                    // Config records the configuration current at capture time and is written into
                    // the XML by SerializeXmlDoc.
                    return new ElementSnapshot(result, topElement) {
                        Config = Configuration.Current
                    };
                }
            }
        }

        /// <summary>
        /// Serializes this ElementSnapshot instance to xml.
        /// </summary>
        public string SerializeXml() {
            return SerializeXmlDoc().ToXmlString(XmlFormattingMode.Multiline);
        }

        /// <summary>
        /// Serializes this ElementSnapshot instance to xml.
        /// </summary>
        public XmlDoc SerializeXmlDoc() {
            // Writes version attributes, then the timestamp, license number and description
            // elements, then the element tree, then the configuration. DeserializeXml looks these
            // nodes up by name, not by position.
            var result = new XmlDoc("snapshot");
            result[XmlAttributeNames.RxVersionAttributeName] = RanorexEnvironment.FormatVersionName("", 4);
            result["runtimeversion"] = Environment.Version.ToString();
            // The invariant culture keeps the timestamp parseable by DeserializeXml under any
            // machine locale.
            result.AddElement("timestamp", TimeStamp.ToString(CultureInfo.InvariantCulture));
            result.AddElement("LicenseNo", GetLicenseNumber());
            result.AddElement("description", Description);
            // The root's node recursively holds the whole tree; passing element marks the captured
            // element with snapElem.
            result.AddChild(GetElementXmlNode(result, rootElement, element));
            result.AddChild(Config.ToXmlNode(result, false));
            return result;
        }

        static string GetLicenseNumber() {
            var license = ElementEngine.GetCurrentlyUsedLicense();
            // Falls back to the text Trial when no license is in use.
            return license != null ? license.SerialNo.ToString() : "Trial";
        }

        /// <summary>
        /// Creates a simple clone of the element and its ancestors up to and including depth levels.
        /// </summary>
        /// <param name="element">Element to be cloned.</param>
        /// <param name="depth">Depth level.</param>
        public static Element CreateSimpleClone(Element element, int depth) {
            // Dynamic attributes are included by default.
            return CreateSimpleClone(element, depth, true);
        }

        /// <summary>
        /// Creates a simple clone of the element and its ancestors up to and including depth levels.
        /// </summary>
        /// <param name="element">Element to be cloned.</param>
        /// <param name="depth">Depth level.</param>
        public static Element CreateSimpleClone(Element element, int depth, bool includeDynamicAttributes) {
            // Each clone gets its own fresh CacheSession, so clones do not share a session. The
            // flag is passed to both boolean options of CreateSnapshot.
            return element.CreateSnapshot(new CacheSession(), depth, null, includeDynamicAttributes, includeDynamicAttributes, null);
        }

        // de-serialization procedures

        /// <summary>
        /// Creates an ElementSnapshot instance from the xml data.
        /// </summary>
        /// <param name="xml">Xml to deserialize into an ElementSnapshot.</param>
        /// <returns>New ElementSnapshot instance.</returns>
        public static ElementSnapshot DeserializeXml(string xml) {
            return DeserializeXml(XmlDoc.CreateFromString(xml, false));
        }

        /// <summary>
        /// Creates an ElementSnapshot instance from the xml data.
        /// </summary>
        /// <param name="xmlDoc">Xml document containing the serialized snapshot.</param>
        /// <returns>New ElementSnapshot instance.</returns>
        public static ElementSnapshot DeserializeXml(XmlDoc xmlDoc) {
            Element topSnapElem;
            // The tree is rebuilt first, so the element flagged with snapElem is known when the
            // snapshot object is constructed.
            var topElem = GetElementFromXmlNode(null, xmlDoc.Child("element"), new CacheSession(), out topSnapElem);

            var timeString = xmlDoc.Child("timestamp").InnerText;
            // When the timestamp element has no text, the current time is used. Both formatting
            // and parsing use the invariant culture, so the round trip matches.
            if(timeString == null) timeString = DateTime.Now.ToString(CultureInfo.InvariantCulture);
            var timeStamp = DateTime.Parse(timeString, CultureInfo.InvariantCulture);
            // topSnapElem may be null, in which case Element returns the root.
            var result = new ElementSnapshot(topSnapElem, topElem, timeStamp) {
                Description = xmlDoc.Child("description").InnerText
            };
            // A document-level screenshot node, when present, is assigned to the root. Screenshots
            // stored inside element nodes were already restored by GetElementFromXmlNode.
            if(xmlDoc.HasChild("screenshot")) {
                var ssNode = xmlDoc.Child("screenshot");
                result.rootElement.Screenshot = ValueConverter.FromString<CompressedImage>(ssNode.InnerText);
            }
            if(xmlDoc.HasChild(Configuration.ConfigTagName)) {
                var configNode = xmlDoc.Child(Configuration.ConfigTagName);
                // The configuration is rebuilt against the current one; without a config node,
                // Config stays null.
                result.Config = Configuration.CreateFromXml(configNode, Configuration.Current, false, null);
            }
            return result;
        }

        /// <summary>
        /// Creates an ElementSnapshot instance from the xml data.
        /// </summary>
        /// <param name="fileName">File name containing the serialized snapshot.</param>
        /// <returns>New ElementSnapshot instance.</returns>
        public static ElementSnapshot CreateFromFile(string fileName) {
            try {
                // The stream is disposed before the catch runs. Any read, parse or conversion
                // failure surfaces as a RanorexException that names the file.
                using(var sr = StringTools.CreateFileStream(fileName, true))
                {
                  return DeserializeXml(new XmlDoc(sr));
                }
            }
            catch(Exception exc) {
                throw new RanorexException("Failed to create snapshot from file '" + fileName + "'.", exc);
            }
        }

        /// <summary>Saves the snapshot to a file.</summary>
        /// <param name="fileName">Name of the file that the snapshot is saved to. If no file with this filename exists, a new one will be created.</param>
        /// <param name="compress">If true the snapshot will be submitted as compress format else not compressed.</param>
        public void SaveToFile(string fileName, bool compress = true) {
            try {
              // Serialization happens inside the try, so its failures are wrapped the same way as
              // write failures.
              var doc = SerializeXmlDoc();
              // The document is written through a callback onto the stream the helper opens;
              // compress is passed on to that helper.
              StringTools.WriteUtf8StringToFileOrStream(fileName, null, (s) =>
              {
                doc.Write(s, XmlFormattingMode.Multiline);
              }, false, compress);
            }
            catch(Exception exc) {
                throw new RanorexException("Failed to save snapshot to file '" + fileName + "'.", exc);
            }
        }

        internal static XmlNode GetElementXmlNode(XmlNode parent, Element elem, Element snapElem) {
            // This overload always includes children. The recursive children lambda below also
            // calls it, so a full subtree is written.
            return GetElementXmlNode(parent, elem, snapElem, true);
        }

        static readonly string DYNAMIC_ACTION_NODE_NAME = @"dynamicaction";

        /// <summary>
        /// Writes one element node with its state as attributes, then attribute, dynamic attribute,
        /// dynamic action and limitation child nodes, then optionally a children node and a
        /// screenshot. GetElementFromXmlNode reads the same names back.
        /// </summary>
        internal static XmlNode GetElementXmlNode(XmlNode parent, Element elem, Element snapElem, bool includeChildren) {
            var result = parent.CreateElement("element");
            result["role"] = elem.Role.Name;
            result["prefcap"] = elem.PreferredCapability.Name;
            result["capabilities"] = MakeCapList(elem.Capabilities);
            result["flavor"] = elem.FlavorName;
            result.Set("visible", elem.Visible);
            result.Set("valid", elem.Valid);
            result.Set("enabled", elem.Enabled);
            result.Set("hasfocus", elem.HasFocus);
            result.Set("dontcache", elem.DontCache);
            // minattr and uidroot are only written when they differ from the reader's defaults of
            // 0 and false.
            if(elem.MinPathAttributes > 0) {
                result.Set("minattr", elem.MinPathAttributes);
            }
            if(elem.IsUidDomainRoot) {
                result.Set("uidroot", elem.IsUidDomainRoot);
            }
            result.Set("index", elem.ChildIndex);
            // Stored as left,top,width,height and parsed back into a Rectangle by ValueConverter.
            result["rect"] = elem.ScreenRectangle.Left + "," + elem.ScreenRectangle.Top + "," + elem.ScreenRectangle.Width + "," + elem.ScreenRectangle.Height;

            // Only the captured element gets the empty snapElem marker; the reader checks for its
            // presence, not its value.
            if(elem == snapElem) {
                result["snapElem"] = string.Empty;
            }

            // Regular attributes are stored under their Name, and dynamic ones under their
            // DisplayName with descriptor metadata.
            foreach(var ad in elem.Attributes) {
                StoreAttribute(elem, result, ad, false);
            }

            foreach(var ad in elem.DynamicCapability.Attributes.Values) {
                StoreAttribute(elem, result, ad, true);
            }

            foreach(var actionDesc in elem.DynamicCapability.Actions.Values) {
                actionDesc.AddXmlNode(result, DYNAMIC_ACTION_NODE_NAME);
            }

            foreach(var limitation in elem.Limitations) {
                limitation.AddXmlNode(result);
            }

            if(includeChildren)
                result.AddElement("children").AddFromList(
                  elem.Children,
                  (_node, _elem) => {
                      return GetElementXmlNode(_node, _elem, snapElem);
                  });

            // The screenshot is written after the children, as a child element holding the
            // converted image text.
            var img = elem.Screenshot;
            if(img != null) {
                result.AddElement("screenshot", ValueConverter.ToString(img));
            }

            return result;
        }

        static readonly string ATTRIBUTE_NODE_NAME = @"attribute";
        static readonly string DYNAMIC_ATTRIBUTE_NODE_NAME = @"dynamicattribute";
        /// <summary>
        /// Writes one attribute child node for elem, with the value as text. A conversion error is
        /// logged as a warning and that attribute is dropped, so one bad value does not stop the
        /// rest of the element.
        /// </summary>
        static void StoreAttribute(Element elem, XmlNode elemNode, AttributeDescriptor ad, bool dynamic) {
            var convertedAttr = elem.GetAttributeValue(ad.DisplayName);
            // A regular attribute with no value is skipped entirely. A dynamic one is still
            // written, so its descriptor survives the round trip.
            if(convertedAttr == null && !dynamic) return;
            try {
                // For an appicon attribute whose value is an Icon and whose raw value is a string,
                // that raw string is stored instead of the converted icon.
                var rawValue = string.Equals(ad.DisplayName, "appicon", StringComparison.OrdinalIgnoreCase)
                  && convertedAttr is Icon
                  && elem.GetRawAttributeValue(ad.DisplayName) is string raw
                  ? raw
                    //elem.GetRawAttributeValue(ad.DisplayName) returns base64 encoded myicon.Save-style as string. 
                    //this conversion is needed as otherwise the icon will be truncated at first %00 when serialized to a string
                  : ValueConverter.ToString(convertedAttr);

                var attrNode = elemNode.AddElement(dynamic ? DYNAMIC_ATTRIBUTE_NODE_NAME : ATTRIBUTE_NODE_NAME);
                // A null value leaves the node without text.
                if(rawValue != null) attrNode.AddText(rawValue);
                attrNode["name"] = dynamic ? ad.DisplayName : ad.Name;
                attrNode.Set("type", ad.ValueType);
                if(dynamic) {
                    if(!string.IsNullOrEmpty(ad.Description)) {
                        attrNode["description"] = ad.Description;
                    }
                    // Metadata is only written where it differs from the reader's defaults of
                    // weight 10, read-only true and truncation length int.MaxValue. A read-only
                    // descriptor with weight 10 and no truncation therefore adds none of these.
                    int weight = ad.ResolveWeight(elem);
                    if(weight != 10) attrNode.Set("weight", weight);
                    if(!ad.ReadOnly) attrNode.Set("readonly", ad.ReadOnly);
                    if(ad.TruncationLength < int.MaxValue) attrNode.Set("truncationlength", ad.TruncationLength);
                    // Flags an empty string value, which the reader turns back into String.Empty
                    // when conversion leaves the value null.
                    if(rawValue == string.Empty) attrNode.Set("isempty", true);
                }
            } catch(Exception exc) {
                logger.Warn(() => "Could not convert attribute '" + ad.DisplayName + "' to string. " + exc);
            }
        }

        /// <summary>
        /// Joins capability names with a comma and a space and trims the trailing separator. Names
        /// a and b give "a, b"; a null or empty list gives an empty string.
        /// </summary>
        static string MakeCapList(System.Collections.Generic.IList<Capability> list) {
            if(list == null || list.Count == 0)
                return "";
            var result = new StringBuilder();
            foreach(var cap in list) {
                result.Append(cap.Name);
                result.Append(", ");
            }
            return result.ToString(0, Math.Max(result.Length - 2, 0));
        }

        /// <summary>
        /// Overload for callers that do not need to know which element was flagged.
        /// </summary>
        internal static Element GetElementFromXmlNode(Element parent, XmlNode node, CacheSession session) {
            Element snapElem;
            return GetElementFromXmlNode(parent, node, session, out snapElem);
        }

        /// <summary>
        /// Rebuilds one element, and recursively its children, from a node written by
        /// GetElementXmlNode. snapElem receives the element flagged with snapElem in this subtree,
        /// or null.
        /// </summary>
        static Element GetElementFromXmlNode(Element parent, XmlNode node, CacheSession session,
            out Element snapElem) {
            var role = node["role"];
            var prefCapName = node["prefcap"];
            // Splitting on commas and trimming each part undoes MakeCapList's ", " separator; an
            // empty string yields zero capabilities.
            var capNames = node["capabilities"].Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries);
            var capabilities = new Capability[capNames.Length];
            for(var i = 0; i < capNames.Length; i++) { capabilities[i] = GetCapFromString(capNames[i].Trim()); }

            var rect = ValueConverter.FromString<Rectangle>(node["rect"]);
            // Negative sizes are clamped to 0 and logged at info level. A rect of 10,10,-5,20
            // becomes width 0 and height 20.
            if(rect.Width < 0) {
                logger.Info(() => "Snapshotted element rect with parent " + parent + " is degenerate: " + rect);
                rect.Width = 0;
            }
            if(rect.Height < 0) {
                logger.Info(() => "Snapshotted element rect with parent " + parent + " is degenerate: " + rect);
                rect.Height = 0;
            }
            var map = new Dictionary<string, object>();
            var dynamicAttributes = new List<AttributeDescriptor>();
            var dynamicActions = new List<ActionDescriptor>();
            var limitations = new TechnologyLimitationList();
            // Attribute values go into map keyed by lowercase name, and dynamic attributes also
            // produce descriptors. Limitation and dynamic action nodes are collected, and other
            // child nodes are ignored here.
            node.ForEachElement(map,
              (map_, _node) => {
                  var attribute = _node.Name == ATTRIBUTE_NODE_NAME;
                  var dynamicAttribute = _node.Name == DYNAMIC_ATTRIBUTE_NODE_NAME;
                  if(attribute || dynamicAttribute) {
                      object value = null;
                      Type type = null;
                      Exception ex = null;
                      try {
                          // A missing type leaves type null. For a dynamic attribute, the text is
                          // only converted when the node has children.
                          type = _node["type"] == null ? null : CoreTypes.LoadType(_node["type"]);
                          if(type != null && (attribute || _node.Children != null))
                              value = ValueConverter.FromString(_node.InnerText, type);
                      } catch(Exception _ex) {
                          // A conversion failure is logged, and the attribute continues with a
                          // null value.
                          ex = _ex;
                          logger.Warn(() => "Failed to convert " + (dynamicAttribute ? "dynamic " : string.Empty) + "attribute '" + _node["name"] + "' from element (" + role + ";" + node["capabilities"] + ") with value '" + _node.InnerText + "' to type '" + _node["type"] + "'."+Environment.NewLine+Environment.NewLine+ex);
                      }
                      // Regular attributes are kept only with a value. Dynamic attributes are kept
                      // whenever their type loaded, even with a null value, so the descriptor is
                      // still created.
                      if(value != null || dynamicAttribute && type != null) {
                          var attrName = _node["name"];
                          if(dynamicAttribute) {
                              var desc = _node.Get("description", string.Empty);
                              // These defaults mirror what StoreAttribute omits: weight 10,
                              // read-only true and no truncation.
                              var prio = _node.Get("weight", 10);
                              var ro = _node.Get("readonly", true);
                              var trunclen = _node.Get("truncationlength", int.MaxValue);
                              if(value == null && _node.Get("isempty", false))
                                  value = String.Empty;
                              dynamicAttributes.Add(new AttributeDescriptor(attrName, desc, type, prio, ro, trunclen));
                          }
                          // Keys are lowercased, so names differing only in case map to one entry
                          // and the later value overwrites the earlier one.
                          map_[attrName.ToLowerInvariant()] = value;
                          if(type == typeof(Icon)
                            && string.Equals(attrName, "appicon", StringComparison.OrdinalIgnoreCase)) {
                              // Keeps the raw text stored by StoreAttribute for appicon under an
                              // extra _raw key, next to the converted icon.
                              map_[attrName.ToLowerInvariant() + "_raw"] = _node.InnerText;//base64 encoded myicon.Save-style
                          }
                      }
                  }
                  else {
                      if(_node.Name == TechnologyLimitation.XML_NODE_NAME) {
                          limitations.Add(new TechnologyLimitation(_node));
                      }
                      else if(_node.Name == DYNAMIC_ACTION_NODE_NAME) {
                          // A dynamic action node that fails to load is logged and skipped without
                          // affecting the rest of the element.
                          try {
                              dynamicActions.Add(new ActionDescriptor(_node));
                          }
                          catch(Exception ex) {
                              logger.Warn(() => "Failed to add dynamic action: "+ ex);
                          }
                      }
                  }
              });

            // The children list is handed to the constructor empty and filled only after the
            // element exists, because each child needs the new element as its parent.
            var children = new List<Element>();
            // Missing valid, dontcache, minattr and uidroot attributes fall back to true, false, 0
            // and false, and every rebuilt element gets a new cache id.
            var result = new Element(
              cacheId: CacheId.Create(),
              parent: parent,
              role: GetCapFromString(role) as Role,
              capabilities: capabilities,
              preferredCapability: GetCapFromString(prefCapName),
              flavorName: node["flavor"],
              screenRectangle: rect,
              visible: node.Get<bool>("visible"),
              enabled: node.Get<bool>("enabled"),
              hasFocus: node.Get<bool>("hasfocus"),
              valid: node.Get("valid", true),
              dontCache: node.Get("dontcache", false),
              minPathAttributes: node.Get("minattr", 0),
              isUidDomainRoot: node.Get("uidroot", false),
              children: children,
              session: session,
              childIndex: node.Get<int>("index"),
              limitations: limitations,
              dynamicCapability: Capability.CreateDynamicCapability(dynamicAttributes, dynamicActions));

            // Attribute values are put into the shared session under the new element's Id, which
            // exists only after construction.
            foreach(var entry in map) {
                session[result.Id, entry.Key] = entry.Value;
            }
            Element childSnapElem = null;
            if(node.HasChild("children")) {
                node.Child("children").ForEachElement(children,
                  (context, child) => {
                      Element childSnapElem2;
                      children.Add(GetElementFromXmlNode(result, child, session, out childSnapElem2));
                      // If several children report a flagged element, the last one wins.
                      if(childSnapElem2 != null) childSnapElem = childSnapElem2;
                  });
            }
            // A flag found in a descendant takes precedence over this node's own marker.
            snapElem = childSnapElem != null ? childSnapElem
              : node.HasAttribute("snapElem") ? result
              : null;
            if(node.HasChild("screenshot")) {
                var ssNode = node.Child("screenshot");
                result.Screenshot = ValueConverter.FromString<CompressedImage>(ssNode.InnerText);
            }
            return result;
        }

        /// <summary>
        /// Maps a stored name back to a registered capability. The name element and any
        /// unregistered name both yield Role.Unknown.
        /// </summary>
        static Capability GetCapFromString(string name) {
            if(name == @"element")
                return Role.Unknown;

            if(ElementEngine.Instance.Capabilities.TryGetValue(name, out var result))
                return result;
            return Role.Unknown;
        }

        /// <summary>
        /// The captured bitmap is disposed once it has been compressed; null is returned when
        /// nothing was captured.
        /// </summary>
        static CompressedImage CaptureImage(Element element) {
            using(var bmp = Imaging.CaptureImageAuto(element, true)) {
                if(bmp != null) return new CompressedImage(bmp);
            }
            return null;
        }
    }
}
