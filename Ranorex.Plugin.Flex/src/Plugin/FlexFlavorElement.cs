using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.Security;
using System.Text;
using System.Xml.Linq;
using Ranorex.Core;
using Ranorex.Libs.Xml;

namespace Ranorex.Plugin
{
	/// <summary>
	/// A Flex element: a UI component or display object of a Flash movie, reached through the movie's automation
	/// functions (ExternalInterface calls over an <see cref="IFlashInvoker"/>). Base of the other Flex elements.
	/// </summary>
	public class FlexFlavorElement : FlavorElement
	{
		/// <summary>
		/// Keyed by the class name without its package. A class not listed gets MenuItem when its
		/// node is named "menu", and Unknown otherwise.
		/// </summary>
		static readonly Dictionary<string, Role> roles = new Dictionary<string, Role>
		{
			{ "Button", Role.Button }, { "LinkButton", Role.Button }, { "CheckBox", Role.CheckBox },
			{ "ToggleButton", Role.CheckBox }, { "RadioButton", Role.RadioButton }, { "TextInput", Role.Text },
			{ "TextArea", Role.Text }, { "Label", Role.Text }, { "Text", Role.Text }, { "ComboBox", Role.ComboBox },
			{ "List", Role.List }, { "Tree", Role.Tree }, { "DataGrid", Role.Table }, { "AdvancedDataGrid", Role.Table },
			{ "Menu", Role.ContextMenu }, { "MenuBar", Role.MenuBar }, { "Image", Role.Picture },
			{ "TabBar", Role.TabPageList }, { "TabNavigator", Role.TabPageList }, { "Tab", Role.TabPage },
			{ "HSlider", Role.Slider }, { "VSlider", Role.Slider }, { "ProgressBar", Role.ProgressBar },
			{ "HScrollBar", Role.ScrollBar }, { "VScrollBar", Role.ScrollBar }, { "DateField", Role.DateTime },
			{ "NumericStepper", Role.NumberPicker }, { "ColorPicker", Role.ComboBox }
		};

		protected IFlashInvoker swf;
		internal readonly long rxId;
		internal readonly string flexClass;
		internal readonly string flexClassShort;
		protected readonly XmlNode uiNode;
		/// <summary>
		/// Maps a lower-case attribute name to the movie's spelling of the property; it stays null
		/// until EnsureDynamicPropertyCacheFilled runs.
		/// </summary>
		protected Dictionary<string, string> flashPropCache;
		readonly FlavorElement rootContainerFlavorElement;

		internal FlexFlavorElement(IFlashInvoker swf, XmlNode uiNode, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement)
			: base(FlexFlavor.Instance.Name)
		{
			this.swf = swf;
			this.uiNode = uiNode;
			ContainerFlavorElement = containerFlavorElement;
			this.rootContainerFlavorElement = rootContainerFlavorElement;
			// A node without rxid gets id 0, and a non-numeric rxid makes the constructor throw a
			// FormatException.
			rxId = uiNode.HasAttribute("rxid") ? long.Parse(uiNode["rxid"], CultureInfo.InvariantCulture) : 0;
			flexClass = uiNode.Get("clazz", string.Empty);
			// The short name starts after the last "::" or '.', whichever comes later. For
			// "mx.controls::Button", LastIndexOf("::") is 11, plus one gives 12, which beats the
			// '.' at 2, so Substring(13) is "Button". For "spark.components.Button", the '.' at 16
			// wins and the result is again "Button".
			var separator = Math.Max(flexClass.LastIndexOf("::", StringComparison.Ordinal) + 1, flexClass.LastIndexOf('.'));
			flexClassShort = flexClass.Substring(separator + 1);
		}

		/// <summary>The invoker of the movie this element belongs to.</summary>
		public IFlashInvoker Swf
		{
			get { return swf; }
		}

		/// <summary>The identifier of the element in the movie's automation library.</summary>
		public long RxId
		{
			get { return rxId; }
		}

		/// <summary>The element that holds this one (its rectangle is relative to it).</summary>
		public FlavorElement ContainerFlavorElement { get; set; }

		/// <summary>The element of the host (browser, window) that holds the Flash movie.</summary>
		public FlavorElement RootContainerFlavorElement
		{
			get { return rootContainerFlavorElement; }
		}

		public override bool Valid
		{
			get
			{
				try
				{
					// An element counts as valid while the movie still answers a rectangle for its
					// id; a failed call means invalid.
					return InvokeGetProperty(rxId, "RXRECT") != null;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					// Any failure, including a malformed rectangle, yields an empty rectangle
					// rather than an exception.
					return ParseRectangle(InvokeGetProperty(rxId, "RXRECT"));
				}
				catch (Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		public override bool IsClientRectangle
		{
			get { return true; }
		}

		public override bool Visible
		{
			get
			{
				try
				{
					// Only the exact text "true" counts; null, undefined or a failed call give
					// false.
					return InvokeGetProperty(rxId, "visible") == "true";
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override bool HasFocus
		{
			get { return false; }
		}

		public override bool Enabled
		{
			get
			{
				try
				{
					// Anything but "false" counts as enabled, including null; only a failed call
					// gives false.
					return InvokeGetProperty(rxId, "enabled") != "false";
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			// Flex children are not resolved by point; an empty lineage with SearchHierarchy
			// leaves the lookup to the hierarchy search.
			refineMode = FindRefineMode.SearchHierarchy;
			return new LinkedList<FlavorElement>();
		}

		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			if (!roles.TryGetValue(flexClassShort, out role))
				role = uiNode.Name == "menu" ? Role.MenuItem : Role.Unknown;
			capabilities = new[] { "flexelement" };
			preferredCap = "flexelement";
		}

		public override void Focus()
		{
		}

		public override object GetAttributeValue(Element element, string name)
		{
			switch (name)
			{
				case "type":
					return flexClassShort;
				case "fulltype":
					return flexClass;
				case "basetype":
					return uiNode.Get("basetype", (string)null);
				case "id":
					return EmptyToNull(InvokeGetProperty(rxId, "id"));
				case "displayname":
					return EmptyToNull(InvokeGetProperty(rxId, "name"));
				case "flexuid":
					return EmptyToNull(InvokeGetProperty(rxId, "uid"));
				case "automationname":
					return EmptyToNull(InvokeGetProperty(rxId, "automationName"));
				case "automationvalue":
					return EmptyToNull(InvokeGetProperty(rxId, "automationValue"));
				default:
					// Other names are passed through, first translated via flashPropCache to the
					// movie's casing when an entry exists, so a lower-case attribute name can
					// reach a camel-case property.
					return InvokeGetProperty(rxId, flashPropCache != null && flashPropCache.ContainsKey(name) ? flashPropCache[name] : name);
			}
		}

		public override object InvokeAction(Element element, string name, object[] args)
		{
			switch (name)
			{
				case "getpropertyvalue":
					AssertArgumentTypes(new[] { typeof(string), typeof(string) }, args, new[] { false, true });
					// An optional second argument, when present and not null, is appended with a
					// dot to address a sub-property: "a" and "b" read "a.b".
					return InvokeGetProperty(rxId, SubPropertyName(args));
				case "setpropertyvalue":
					AssertArgumentTypes(new[] { typeof(string), typeof(string) }, args);
					// The movie's answer is returned undecoded, as XML text.
					return InvokeCall("RxSetProperty", Arg(rxId) + Arg((string)args[0]) + Arg((string)args[1]));
				case "getstyle":
					AssertArgumentTypes(new[] { typeof(string), typeof(string) }, args, new[] { false, true });
					return Decode(InvokeCall("RxGetStyle", Arg(rxId) + Arg(SubPropertyName(args))));
				case "setstyle":
					AssertArgumentTypes(new[] { typeof(string), typeof(string) }, args);
					return InvokeCall("RxSetStyle", Arg(rxId) + Arg((string)args[0]) + Arg((string)args[1]));
			}
			throw new NotSupportedException("Action '" + name + "' is not supported by flex elements.");
		}

		public override void SetAttributeValue(Element element, string name, object value)
		{
			throw new NotSupportedException("Attribute '" + name + "' cannot be set on flex elements.");
		}

		public override bool EnsureVisible()
		{
			// Visibility is delegated up the container chain; an element without a container is
			// taken as visible.
			return ContainerFlavorElement == null || ContainerFlavorElement.EnsureVisible();
		}

		protected override object[] GetRuntimeTokenValues()
		{
			return new object[] { rxId };
		}

		/// <summary>Builds the ExternalInterface call of a function of the movie's automation library.</summary>
		protected static string BuildInvokeString(string functionName, string arguments)
		{
			return "<invoke name=\"" + functionName + "\" returntype=\"xml\"><arguments>" + arguments + "</arguments></invoke>";
		}

		internal static XmlDoc InvokeGetRoot(IFlashInvoker swf)
		{
			// Static because it works on the invoker alone, before any element exists.
			return ToDoc(swf.CallFunction(BuildInvokeString("RxGetRoot", "")));
		}

		internal static XmlDoc InvokeGetRootAir(IFlashInvoker swf, string appId, int x, int y)
		{
			return ToDoc(swf.CallFunction(BuildInvokeString("RxGetRootAir", Arg(appId) + Arg(x) + Arg(y))));
		}

		internal XmlDoc InvokeGetChildIds(long id)
		{
			return ToDoc(InvokeCall("RxGetChildIds", Arg(id)));
		}

		internal XmlDoc InvokeGetTreeChildIds(long containerId, long id)
		{
			return ToDoc(InvokeCall("RxGetTreeChildIds", Arg(containerId) + Arg(id)));
		}

		internal XmlDoc InvokeGetGridCellsRow(long containerId, long id)
		{
			return ToDoc(InvokeCall("RxGetGridCellsRow", Arg(containerId) + Arg(id)));
		}

		internal XmlDoc InvokeGetGridCellsCol(long containerId, int index)
		{
			return ToDoc(InvokeCall("RxGetGridCellsCol", Arg(containerId) + Arg(index)));
		}

		internal string InvokeGetProperty(long id, string name)
		{
			return Decode(InvokeCall("RxGetProperty", Arg(id) + Arg(name)));
		}

		internal string InvokeGetDataProperty(long containerId, long id, string name)
		{
			return Decode(InvokeCall("RxGetDataProperty", Arg(containerId) + Arg(id) + Arg(name)));
		}

		/// <summary>Sets a property of a data item; the value is given as ExternalInterface value or plain text. Returns
		/// the movie's answer as it came (e.g. "&lt;false/&gt;").</summary>
		internal string InvokeSetDataProperty(long containerId, long id, string name, string value)
		{
			// A null value goes through Arg and is sent as <null/>.
			var valueArg = value != null && value.StartsWith("<", StringComparison.Ordinal) ? value : Arg(value);
			return InvokeCall("RxSetDataProperty", Arg(containerId) + Arg(id) + Arg(name) + valueArg);
		}

		internal string InvokeGetColDataProperty(long containerId, int columnIndex, string name)
		{
			return Decode(InvokeCall("RxGetColDataProperty", Arg(containerId) + Arg(columnIndex) + Arg(name)));
		}

		internal string InvokeGetCellDataProperty(long containerId, long id, int columnIndex, string name)
		{
			return Decode(InvokeCall("RxGetCellDataProperty", Arg(containerId) + Arg(id) + Arg(columnIndex) + Arg(name)));
		}

		internal void InvokeSetListItemSelected(long containerId, long id, bool selected, bool exclusive)
		{
			InvokeCall("RxSetListItemSelected", Arg(containerId) + Arg(id) + Arg(selected) + Arg(exclusive));
		}

		internal bool InvokeEnsureItemVisible(long containerId, long id)
		{
			// Only a decoded "true" means success; null or "false" give false.
			return Decode(InvokeCall("RxEnsureItemVisible", Arg(containerId) + Arg(id))) == "true";
		}

		/// <summary>Parses the movie's rectangle ("x,y,width,height"); empty when there is none.</summary>
		internal static Rectangle ParseRectangle(string value)
		{
			var parts = (value ?? string.Empty).Split(',');
			if (parts.Length != 4)
				return Rectangle.Empty;
			var v = new int[4];
			for (var i = 0; i < 4; i++)
				v[i] = (int)Math.Round(double.Parse(parts[i], CultureInfo.InvariantCulture));
			return new Rectangle(v[0], v[1], v[2], v[3]);
		}

		protected static string EmptyToNull(string value)
		{
			return string.IsNullOrEmpty(value) ? null : value;
		}

		protected static void AssertArgumentType(Type type, object arg, bool allowNull = false)
		{
			AssertArgumentTypes(new[] { type }, new[] { arg }, new[] { allowNull });
		}

		/// <summary>Fills the map from lower-case attribute names to the movie's property names once.</summary>
		protected void EnsureDynamicPropertyCacheFilled(Func<string[]> getPropertyNames)
		{
			if (flashPropCache != null)
				return;
			var cache = new Dictionary<string, string>();
			// Runs once per element; of names that differ only in case, the last one seen is kept.
			foreach (var propertyName in getPropertyNames())
				cache[propertyName.ToLowerInvariant()] = propertyName;
			flashPropCache = cache;
		}

		string InvokeCall(string functionName, string arguments)
		{
			return swf.CallFunction(BuildInvokeString(functionName, arguments));
		}

		static string SubPropertyName(object[] args)
		{
			// With one argument, or a null second one, the first argument alone is the property
			// name.
			return args.Length > 1 && args[1] != null ? args[0] + "." + args[1] : (string)args[0];
		}

		static string Arg(string value)
		{
			// Escaping keeps XML characters in the text from breaking the invoke string: "a<b"
			// becomes <string>a&lt;b</string>.
			return value == null ? "<null/>" : "<string>" + SecurityElement.Escape(value) + "</string>";
		}

		static string Arg(long value)
		{
			// int arguments, such as column indices and coordinates, also come through this
			// overload.
			return "<number>" + value.ToString(CultureInfo.InvariantCulture) + "</number>";
		}

		static string Arg(bool value)
		{
			return value ? "<true/>" : "<false/>";
		}

		/// <summary>Decodes an ExternalInterface return value to its text (null for null/undefined).</summary>
		static string Decode(string result)
		{
			if (string.IsNullOrEmpty(result))
				return null;
			// A malformed answer throws an XmlException from here up to the caller.
			var value = XElement.Parse(result);
			switch (value.Name.LocalName)
			{
				case "null":
				case "undefined":
					return null;
				case "true":
				case "false":
					return value.Name.LocalName;
				default:
					// Other elements yield their text content, so <string>abc</string> gives abc
					// and <number>5</number> gives 5.
					return value.Value;
			}
		}

		/// <summary>The movie answers lists of elements as XML fragments in a string.</summary>
		static XmlDoc ToDoc(string result)
		{
			var text = Decode(result);
			// The fragments are wrapped in one data element so that several siblings form one
			// well-formed document.
			return text == null ? null : XmlDoc.CreateFromString("<data>" + text + "</data>", false);
		}
	}
}
