/*
 * Exposes SWT widgets, reached through a Java object wrapper, as automation elements with roles,
 * attributes and actions. A static map from SWT class names to roles is built once.
 * GetElementCapabilities picks the role from the first mapped class in the widget's class list,
 * refines it with style bits, and stores the matched class in mappedClazz. Attribute reads and
 * writes, and actions, branch on that role and class and call SWT getters and setters through the
 * wrapper. Where the widget has a native window handle, a Win32 peer supplies geometry and a
 * fallback for attributes and is checked for validity.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using Accessibility;
using Ranorex.Core;
using Ranorex.Core.WinApi;

namespace Ranorex.Plugin
{
	public class SwtFlavorElement : JavaBaseFlavorElement
	{
		/// <summary>
		/// SWT style bit values, tested with bitwise AND against the integer that GetWidgetStyle
		/// reads from getStyle.
		/// </summary>
		private const int SwtSeparator = 2;
		private const int SwtRadio = 16;
		private const int SwtCheck = 32;
		private const int SwtHorizontal = 256;
		private const int SwtVertical = 512;

		/// <summary>
		/// Window used for geometry, attribute fallback and replacement checks. For a SysTreeView32
		/// handle it is the parent window, while nativeRealPeer keeps the tree's own window.
		/// </summary>
		private readonly Win32FlavorElement nativePeer;
		private readonly Win32FlavorElement nativeRealPeer;
		private int javaChildIndex;
		/// <summary>
		/// Set in GetElementCapabilities for ScrolledComposite widgets. EnsureVisible on a
		/// descendant reads it to find the ancestor that can call showControl, so it has an effect
		/// only once capabilities have been computed for that ancestor.
		/// </summary>
		private bool canScroll;

		public Win32FlavorElement NativePeer {
			get { return this.nativePeer; }
		}


		public override object InvokeAction(Ranorex.Core.Element element, string name, object[] args)
		{
			// Each role branch handles only its own action names. Any other role or name falls
			// through to the base implementation at the end.
			if(element.Role == Role.Button)
			{
				if(name == "press")
				{
					AssertArgumentTypes(new Type[] { }, args);
					if(this.nativePeer != null)
					{
						// The press is sent to the native window. Without a native peer the action
						// does nothing and still returns null.
						this.nativePeer.InvokeAction(element, "press", new object[] { });
						return null;
					}
					return null;
				}
			}
			else if(element.Role == Role.RadioButton)
			{
				if(name == "select")
				{
					AssertArgumentTypes(new Type[] { }, args);
					CommonControls.PressButton(this.nativePeer.Handle);
					return null;
				}
			}
			else if(element.Role == Role.MenuItem)
			{
				if(name == "select")
				{
					AssertArgumentTypes(new Type[] { }, args);
					// AWT menu items are checked through setState, and all other menu items
					// through the checked property.
					if(this.mappedClazz == "java.awt.MenuItem")
						this.jow.InvokeMethod("setState", true);
					else
						this.jow.InvokeSetProperty("checked", true);
					return null;
				}
			}
			else if(element.Role == Role.Text)
			{
				if(name == "select")
				{
					AssertArgumentTypes(new Type[] { typeof(int), typeof(int) }, args);
					// SWT takes a start and end offset, so the start and length arguments become
					// start and start plus length. For example, select(3, 4) calls setSelection(3,
					// 7).
					this.jow.Invoke<string>("setSelection", args[0], (int)args[0] + (int)args[1]);
					return null;
				}
			}

			return base.InvokeAction(element, name, args);
		}

		public override object GetAttributeValue(Ranorex.Core.Element element, string name)
		{
			if(element.Role == Role.Button)
			{
				if(name == "pressed")
				{
					return this.jow.Invoke<bool>("getSelection");
				}
				else if(name == "text")
				{
					return GetTextOrToolTip(this.jow);
				}
			}
			else if(element.Role == Role.CheckBox)
			{
				if(name == "text")
				{
					return GetTextOrToolTip(this.jow);
				}
				else if(name == "checked")
				{
					return this.jow.Invoke<bool>("getSelection");
				}
				else if(name == "checkstate")
				{
					// Grayed is tested first, so a grayed box reports Indeterminate whatever its
					// selection state. Otherwise the selection state gives Checked or Unchecked.
					return (this.jow.Invoke<bool>("getGrayed") ? CheckState.Indeterminate : (this.jow.Invoke<bool>("getSelection") ? CheckState.Checked : CheckState.Unchecked));
				}
			}
			else if(element.Role == Role.ComboBox)
			{
				if(name == "dropdownvisible")
				{
					return this.jow.Invoke<bool>("getListVisible");
				}
				else if(name == "selecteditemindex")
				{
					return this.jow.Invoke<int>("getSelectionIndex");
				}
				else if(name == "selecteditemtext")
				{
					int index = this.jow.Invoke<int>("getSelectionIndex");
					// getSelectionIndex gives -1 when nothing is selected, and this yields null
					// instead of an item lookup.
					return index >= 0 ? this.jow.Invoke<string>("getItem", index) : null;
				}
				else if(name == "text")
				{
					return this.jow.Invoke<string>("getText");
				}
			}
			else if(element.Role == Role.Container)
			{
				if(name == "caption")
				{
					// The caption of a page inside a TabFolder, ExpandBar or CTabFolder comes from
					// the item whose control is this widget. The container's mappedClazz must
					// already have been set by its own capability lookup.
					SwtFlavorElement zw = this.containerFlavorElement as SwtFlavorElement;
					if(zw.mappedClazz == "org.eclipse.swt.widgets.TabFolder" ||
						zw.mappedClazz == "org.eclipse.swt.widgets.ExpandBar" ||
						zw.mappedClazz == "org.eclipse.swt.custom.CTabFolder")
					{
						JavaObjectWrapper wrapper = zw.jow.Invoke<JavaObjectWrapper>("getItems");
						JavaObjectWrapper[] zvArray = wrapper.GetArrayItems<JavaObjectWrapper>();
						int hIndex = -1;
						// The first item whose getControl equals this widget gives the index.
						// Items without a control are skipped.
						for(int i = 0; i < zvArray.Length; i++)
						{
							if(zvArray[i].Invoke<JavaObjectWrapper>("getControl") != null && zvArray[i].Invoke<JavaObjectWrapper>("getControl").Equals(this.jow))
							{
								hIndex = i;
								break;
							}
						}

						if(hIndex >= 0)
						{
							return zw.jow.Invoke<JavaObjectWrapper>("getItem", hIndex).Invoke<string>("getText");
						}
					}

					// Reached when the parent is not one of those folders or no item holds this
					// widget. The widget's own text is returned instead.
					return this.jow.Invoke<string>("getText");
				}
				else if(name == "containertype")
				{
					SwtFlavorElement zy = this.containerFlavorElement as SwtFlavorElement;
					if(zy.mappedClazz == "org.eclipse.swt.widgets.TabFolder" ||
						zy.mappedClazz == "org.eclipse.swt.custom.CTabFolder")
					{
						return "Tab";
					}
					else
					if(
					   zy.mappedClazz == "org.eclipse.swt.widgets.ExpandBar" ||
					   zy.mappedClazz == "org.eclipse.ui.forms.widgets.ExpandableComposite")
					{
						return "Expander";
					}
					else
						return null;

				}
			}
			else if(element.Role == Role.DateTime)
			{
				if(name == "value")
				{
					// SWT months start at zero, so one is added. An SWT month of 0 becomes January
					// (1).
					return new System.DateTime(this.jow.Invoke<int>("getYear"), this.jow.Invoke<int>("getMonth") + 1, this.jow.Invoke<int>("getDay"), this.jow.Invoke<int>("getHours"), this.jow.Invoke<int>("getMinutes"), this.jow.Invoke<int>("getSeconds"));
				}
			}
			else if(element.Role == Role.List)
			{
				if(name == "selecteditemindex")
				{
					return this.jow.Invoke<int>("getSelectionIndex");
				}
				else if(name == "selecteditemtext")
				{
					int index = this.jow.Invoke<int>("getSelectionIndex");
					// A selection index of -1 means nothing is selected and yields null. The combo
					// branch above guards this the same way.
					if(index >= 0)
					{
						return this.jow.Invoke<string>("getItem", index);
					}
					return null;
				}
			}
			else if(element.Role == Role.Link)
			{
				if(name == "text")
				{
					string text = this.jow.Invoke<string>("getText");
					// Falls back to the raw text when SwtUtil cannot extract the link's text part.
					return SwtUtil.GetTextFromLink(text) ?? text;
				}
				else if(name == "url")
				{
					return SwtUtil.GetUrlFromLink(this.jow.Invoke<string>("getText"));
				}
			}
			else if(element.Role == Role.ProgressBar)
			{
				if(name == "value")
				{
					return this.jow.Invoke<int>("getSelection");
				}
				else if(name == "minvalue")
				{
					return this.jow.Invoke<int>("getMinimum");
				}
				else if(name == "maxvalue")
				{
					return this.jow.Invoke<int>("getMaximum");
				}
			}
			else if(element.Role == Role.RadioButton)
			{
				if(name == "text")
				{
					return this.jow.Invoke<string>("getText");
				}
				else if(name == "checked")
				{
					return this.jow.Invoke<bool>("getSelection");
				}
			}
			else if(element.Role == Role.ScrollBar)
			{
				if(name == "value")
				{
					return this.jow.Invoke<int>("getSelection");
				}
				else if(name == "minvalue")
				{
					return this.jow.Invoke<int>("getMinimum");
				}
				else if(name == "maxvalue")
				{
					return this.jow.Invoke<int>("getMaximum");
				}
				else if(name == "pagesize")
				{
					return this.jow.Invoke<int>("getPageIncrement");
				}
				else if(name == "style")
				{
					int style = GetWidgetStyle();
					// Horizontal is tested before vertical, so a style with both bits set reports
					// Horizontal. A style with neither bit set reports Custom.
					if((style & SwtHorizontal) > 0)
					{
						return Role.ScrollBarStyle.Horizontal;
					}
					else if((style & SwtVertical) > 0)
					{
						return Role.ScrollBarStyle.Vertical;
					}
					else
						return Role.ScrollBarStyle.Custom;
				}
			}
			else if(element.Role == Role.Slider)
			{
				if(name == "value")
				{
					// Slider values are returned as doubles. SetAttributeValue expects a double
					// for the same attribute and truncates it back to an int.
					return (double)this.jow.Invoke<int>("getSelection");
				}
				else if(name == "minvalue")
				{
					return (double)this.jow.Invoke<int>("getMinimum");
				}
				else if(name == "maxvalue")
				{
					return (double)this.jow.Invoke<int>("getMaximum");
				}
			}
			else if(element.Role == Role.TabPage)
			{
				if(name == "title")
				{
					return null;
				}
				else if(name == "selected")
				{
					return null;
				}
			}
			else if(element.Role == Role.Text)
			{
				if(name == "caption")
				{
					// Labels report their text as caption. A Text field reports its message, and
					// every other text class reports null.
					if(this.mappedClazz == "org.eclipse.swt.custom.CLabel" ||
						this.mappedClazz == "org.eclipse.swt.widgets.Label")
					{
						return this.jow.Invoke<string>("getText");
					}
					else if(this.mappedClazz == "org.eclipse.swt.widgets.Text")
					{
						return this.jow.Invoke<string>("getMessage");
					}

					return null;
				}
				else if(name == "text")
				{
					if(this.mappedClazz == "org.eclipse.swt.custom.StyledText")
					{
						// StyledText content is read from its content object by asking for the
						// range from 0 to the character count, which covers the whole text.
						JavaObjectWrapper wrapper = this.jow.Invoke<JavaObjectWrapper>("getContent");
						int a = wrapper.Invoke<int>("getCharCount");
						return wrapper.Invoke<string>("getTextRange", 0, a);
					}

					return this.jow.Invoke<string>("getText");
				}
				else if(name == "textcolor")
				{
					JavaObjectWrapper color = this.jow.Invoke<JavaObjectWrapper>("getForeground");
					// Only the red, green and blue parts are used. For example, 255, 0, 0 becomes
					// "#FF0000".
					return ColorTranslator.ToHtml(Color.FromArgb(color.Invoke<int>("getRed"), color.Invoke<int>("getGreen"), color.Invoke<int>("getBlue")));
				}
				else if(name == "backgroundcolor")
				{
					JavaObjectWrapper color = this.jow.Invoke<JavaObjectWrapper>("getBackground");
					return ColorTranslator.ToHtml(Color.FromArgb(color.Invoke<int>("getRed"), color.Invoke<int>("getGreen"), color.Invoke<int>("getBlue")));
				}
				else if(name == "selectionstart")
				{
					// Labels have no selection, so the three selection attributes give fixed
					// values: 0, 0 and null.
					if(this.mappedClazz != "org.eclipse.swt.widgets.Label")
					{
						JavaObjectWrapper wrapper = this.jow.Invoke<JavaObjectWrapper>("getSelection");
						// SWT returns the selection as a point. Its x field holds the start
						// offset.
						return (int)wrapper.InvokeGetField("x");
					}
					return 0;
				}
				else if(name == "selectionlength")
				{
					if(this.mappedClazz != "org.eclipse.swt.widgets.Label")
					{
						return this.jow.Invoke<int>("getSelectionCount");
					}

					return 0;
				}
				else if(name == "selectiontext")
				{
					if(this.mappedClazz != "org.eclipse.swt.widgets.Label")
					{
						return this.jow.Invoke<string>("getSelectionText");
					}

					return null;
				}
			}

			if(element.HasCapability("javaelement"))
			{
				if(name == "name")
				{
					// The name is looked up in order: the name property, then the membername
					// property, then, for a toolbar inside a CoolBar, the text of the CoolBar item
					// that holds it.
					string a = jow.InvokeGetStringProperty("name");
					if(a != null)
					{
						return a;
					}

					string b = jow.InvokeGetStringProperty("membername");
					if(b != null)
					{
						return b;
					}
					else if(element.Role == Ranorex.Core.Role.ToolBar)
					{
						// get own caption from container
						SwtFlavorElement ws = this.containerFlavorElement as SwtFlavorElement;
						if(ws.mappedClazz == "org.eclipse.swt.widgets.CoolBar")
						{
							JavaObjectWrapper[] itemsArray = ws.jow.Invoke<JavaObjectWrapper>("getItems").GetArrayItems<JavaObjectWrapper>();
							int tIndex = -1;
							for(int i = 0; i < itemsArray.Length; i++)
							{
								if(itemsArray[i].Invoke<JavaObjectWrapper>("getControl").Equals(this.jow))
								{
									tIndex = i;
									break;
								}
							}

							if(tIndex >= 0)
							{
								return ws.jow.Invoke<JavaObjectWrapper>("getItem", tIndex).Invoke<string>("getText");
							}
						}
					}
				}
				else if(name.StartsWith("_data"))
				{
					// The digits after the five-character prefix give the index. For example,
					// "_data3" reads element 3 of the widget's data array. A non-array data object
					// answers only index 0.
					int index = int.Parse(name.Substring(5));
					JavaObjectWrapper jow = this.jow.InvokeGetField("data") as JavaObjectWrapper;
					if(jow != null)
					{
						if(jow.IsArray)
						{
							return jow.GetArrayItem<object>(index);
						}
						else
						{
							if(index == 0)
								return jow;
						}
					}
				}
				else if(name == "accessibledescription")
				{
					// The tooltip is preferred. Only when it is null is the MSAA description of
					// the widget's native window used.
					string zz = this.jow.Invoke<string>("getToolTipText");
					if(zz == null)
					{
						object zy = this.JavaObject.GetProperty("handle");
						if(zy != null)
						{
							long gBy = 0;
							// The handle may arrive as a value whose string form fits a long.
							// Otherwise it is cast to int before being made into a window pointer.
							if(long.TryParse(zy.ToString(), out gBy))
							{
								IAccessible acc = (IAccessible)Msaa.AccessibleObjectFromWindow(new IntPtr(gBy), Msaa.ObjectId.Client);
								return acc.get_accDescription(0);
							}
							else
							{
								IAccessible acc = (IAccessible)Msaa.AccessibleObjectFromWindow(new IntPtr((int)zy), Msaa.ObjectId.Client);
								return acc.get_accDescription(0);
							}
						}
					}

					return zz;
				}
				else if(name == "accessiblename")
				{
					object zy = this.JavaObject.GetProperty("handle");
					if(zy != null)
					{
						long gBy = 0;
						if(long.TryParse(zy.ToString(), out gBy))
						{
							IAccessible acc = (IAccessible)Msaa.AccessibleObjectFromWindow(new IntPtr(gBy), Msaa.ObjectId.Client);
							return acc.get_accName(0);
						}
						else
						{
							IAccessible acc = (IAccessible)Msaa.AccessibleObjectFromWindow(new IntPtr((int)zy), Msaa.ObjectId.Client);
							return acc.get_accName(0);
						}
					}
					return null;
				}
			}

			if(element.HasCapability("javaitem"))
			{
				if(name == "expanded")
				{
					// ExpandableComposite reports its state through isExpanded. The other javaitem
					// class, ToggleHyperlink, uses getExpanded.
					if(this.mappedClazz == "org.eclipse.ui.forms.widgets.ExpandableComposite")
					{
						return this.jow.Invoke<bool>("isExpanded");
					}
					else
					{
						return this.jow.Invoke<bool>("getExpanded");
					}
				}
			}

			if(this.nativePeer != null)
			{
				// class and instance give null here, so the native window's class and instance
				// never appear for SWT elements.
				if(name == "class" || name == "instance")
					return null;

				object returnValue;
				// The native peer reports through its boolean return whether it knew the
				// attribute. Unknown names go on to the base implementation.
				if(this.nativePeer.NativeWindowGetAttributeValue(element, name, out returnValue))
					return returnValue;
			}

			return base.GetAttributeValue(element, name);
		}

		public override void SetAttributeValue(Ranorex.Core.Element element, string name, object value)
		{
			if(element.Role == Role.CheckBox || element.Role == Role.RadioButton)
			{
				if(name == "checked")
				{
					AssertArgumentType(typeof(bool), value);
					this.jow.Invoke<object>("setSelection", value);
					return;
				}
				else if(name == "checkstate")
				{
					AssertArgumentType(typeof(CheckState), value);
					CheckState cs = (CheckState)value;
					// Indeterminate sets both selection and grayed. Checked sets selection and
					// clears grayed, and Unchecked clears both.
					this.jow.InvokeVoid("setSelection", cs != CheckState.Unchecked);
					this.jow.InvokeVoid("setGrayed", cs == CheckState.Indeterminate);
					return;
				}
			}
			else if(element.Role == Role.ComboBox)
			{
				if(name == "selecteditemindex")
				{
					AssertArgumentType(typeof(int), value);
					this.jow.Invoke<object>("select", value);
					return;
				}
				else if(name == "text")
				{
					AssertArgumentType(typeof(string), value);
					this.jow.Invoke<object>("setText", value);
					return;
				}
				else if(name == "dropdownvisible")
				{
					AssertArgumentType(typeof(bool), value);
					this.jow.Invoke<object>("setListVisible", value);
					return;
				}
			}
			else if(element.Role == Role.DateTime)
			{
				if(name == "value")
				{
					AssertArgumentType(typeof(System.DateTime), value);
					System.DateTime dtValue = (System.DateTime)value;
					// The month is stored zero-based in SWT, the mirror of the getter. The date is
					// set before the time.
					this.jow.Invoke<int>("setDate", dtValue.Year, dtValue.Month - 1, dtValue.Day);
					this.jow.Invoke<int>("setTime", dtValue.Hour, dtValue.Minute, dtValue.Second);
				}
			}
			else if(element.Role == Role.Text)
			{
				if(name == "text")
				{
					AssertArgumentType(typeof(string), value);
					if(this.mappedClazz == "org.eclipse.swt.widgets.Spinner")
					{
						// A Spinner holds an integer, so the text is parsed with the invariant
						// culture. For example, "12" selects 12, and non-numeric text throws from
						// int.Parse.
						this.jow.Invoke<object>("setSelection", int.Parse((string)value, CultureInfo.InvariantCulture));
						return;
					}
					this.jow.Invoke<object>("setText", value);
					return;
				}
			}
			else if(element.Role == Role.Slider)
			{
				if(name == "value")
				{
					AssertArgumentType(typeof(double), value);
					// The double is truncated toward zero: 3.7 sets 3.
					this.jow.InvokeMethod("setSelection", (int)(double)value);
					return;
				}
			}
			base.SetAttributeValue(element, name, value);
		}

		internal static string GetTextOrToolTip(JavaObjectWrapper jow)
		{
			// Null or empty text falls back to the tooltip, which covers buttons that show only an
			// image.
			string zz = jow.Invoke<string>("getText");
			if(string.IsNullOrEmpty(zz))
				return jow.Invoke<string>("getToolTipText");
			else
				return zz;
		}

		#region Role attribution

		static SwtFlavorElement()
		{
			classRoleMap = new Dictionary<string, Role>();
			SetupRoleMap();
		}

		private static readonly Dictionary<string, Role> classRoleMap;

		internal SwtFlavorElement(JavaObjectWrapper jow, FlavorElement containerFlavorElement, FlavorElement rootContainerFlavorElement, int javaChildIndex)
			:
			base(jow, containerFlavorElement, rootContainerFlavorElement)
		{
			this.javaChildIndex = javaChildIndex;
			// The handle is read as a special property. A null first entry means the widget has no
			// native window, and both peers stay null.
			object[] z = jow.InvokeGetSpecialProperty("handle");
			if(z[0] != null)
			{
				IntPtr t = new IntPtr((int)z[0]);
				this.nativePeer = this.nativeRealPeer = new Win32FlavorElement(t);
				if(this.nativePeer.ClassName == "SysTreeView32")
				{
					// For a native tree, geometry and attribute lookups use the parent window,
					// while nativeRealPeer still points at the tree itself.
					this.nativePeer = new Win32FlavorElement(Win32.GetAncestor(t, Win32.GetAncestorFlag.GA_PARENT));
				}
			}
		}

		public override Rectangle ElementRectangle {
			get {
				// The native window's rectangle is preferred. Otherwise the wrapper's reported
				// rectangle is used, and any failure gives an empty rectangle.
				try
				{
					if(this.nativePeer != null)
						return this.nativePeer.ElementRectangle;

					return CalcControlRect(this.jow);
				}
				catch(Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		public override bool IsClientRectangle {
			get { return false; }
		}

		public override bool Enabled {
			get {
				try
				{
					// When the query fails, the element counts as enabled.
					return (bool)this.jow.InvokeGetSpecialProperty("enabled")[0];
				}
				catch(Exception)
				{
					return true;
				}
			}
		}

		public override bool HasFocus {
			get {
				try
				{
					return (bool)this.jow.InvokeGetSpecialProperty("hasfocus")[0];
				}
				catch(Exception)
				{
					return false;
				}
			}
		}

		public override bool Valid {
			get {
				try
				{
					// A native window that no longer exists makes the element invalid without
					// asking the Java side.
					if(this.nativePeer != null && !Win32.IsWindow(this.nativePeer.Handle))
						return false;

					return (bool)this.jow.InvokeGetSpecialProperty("valid")[0];
				}
				catch(Exception)
				{
					return false;
				}
			}
		}

		public override bool Visible {
			get {
				try
				{
					if(!(bool)this.jow.InvokeGetSpecialProperty("visible")[0])
						return false;

					// The rectangle is cut down by each SWT ancestor's rectangle in turn. For
					// example, a 100x20 control whose parent shows only its top 10 pixels keeps a
					// 100x10 area and stays visible, while a control scrolled fully outside its
					// parent becomes empty and invisible.
					Rectangle z = this.ElementRectangle;
					SwtFlavorElement fe = this.containerFlavorElement as SwtFlavorElement;
					while(fe != null)
					{
						z.Intersect(fe.ElementRectangle);
						fe = fe.containerFlavorElement as SwtFlavorElement;
					}
					return !z.IsEmpty;
				}
				catch(Exception)
				{
					return false;
				}
			}
		}

		public override bool ForceGeometricSearchAll {
			get {
				// The class mapping is recomputed here, which also updates mappedClazz as a side
				// effect.
				if(this.MapClassToRole(clazzes, out this.mappedClazz) == Role.Tree)
				{
					return true;
				}
				else
				{
					return false;
				}
			}
		}


		#endregion

		#region SWT specific

		internal IntPtr NativeHandle {
			get {
				if(this.nativePeer == null)
					return IntPtr.Zero;

				return this.nativePeer.Handle;
			}
		}

		internal Rectangle ClientScreenRectangle {
			get {
				try
				{
					// Uses the real window, so a native tree reports its own client area, not that
					// of its parent.
					if(this.nativeRealPeer != null)
						return Win32.GetClientScreenRectangle(this.nativeRealPeer.Handle);

					return CalcControlRect(this.jow);
				}
				catch(Exception)
				{
					return Rectangle.Empty;
				}
			}
		}

		public override void GetElementCapabilities(Ranorex.Core.Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			role = this.MapClassToRole(this.clazzes, out this.mappedClazz);
			int style = GetWidgetStyle();
			if(this.mappedClazz == "org.eclipse.swt.widgets.Label")
			{
				// A Label becomes a Separator when any of the horizontal, vertical or separator
				// bits is set.
				if((style & (SwtHorizontal | SwtSeparator)) > 0 || (style & (SwtVertical | SwtSeparator)) > 0)
				{
					role = Role.Separator;
				}
			}
			else if(this.mappedClazz == "org.eclipse.swt.widgets.Button")
			{
				if((style & SwtRadio) > 0)
				{
					role = Role.RadioButton;
				}
				// The check test comes after the radio test, so a style with both bits set gives
				// CheckBox.
				if((style & SwtCheck) > 0)
				{
					role = Role.CheckBox;
				}
			}

			if(this.HasClass("org.eclipse.swt.custom.ScrolledComposite"))
				this.canScroll = true;

			// Every SWT element gets javaelement. Elements with a native window add nativewindow,
			// and the expandable forms classes add javaitem, which enables the expanded attribute.
			List<string> zAList = new List<string>(new string[] { "javaelement" });
			if(this.nativePeer != null)
			{
				zAList.Add("nativewindow");
			}

			if(this.mappedClazz == "org.eclipse.ui.forms.widgets.ToggleHyperlink" ||
				this.mappedClazz == "org.eclipse.ui.forms.widgets.ExpandableComposite")
			{
				zAList.Add("javaitem");
			}

			capabilities = zAList.ToArray();
			preferredCap = null;
		}

		public override bool EnsureVisible()
		{
			try
			{
				bool isExpander = false;
				SwtFlavorElement zw = this.containerFlavorElement as SwtFlavorElement;

				// The assignment inside the condition runs only if the TabFolder test fails, so
				// isExpander is true only for an ExpandBar parent.
				if(zw.mappedClazz == "org.eclipse.swt.widgets.TabFolder" ||
					(isExpander = (zw.mappedClazz == "org.eclipse.swt.widgets.ExpandBar")) ||
					zw.mappedClazz == "org.eclipse.swt.custom.CTabFolder")
				{
					JavaObjectWrapper wrapper = zw.jow.Invoke<JavaObjectWrapper>("getItems");
					JavaObjectWrapper[] zvArray = wrapper.GetArrayItems<JavaObjectWrapper>();
					int hIndex = -1;
					for(int i = 0; i < zvArray.Length; i++)
					{
						if(this.jow.Equals(zvArray[i].Invoke<JavaObjectWrapper>("getControl")))
						{
							hIndex = i;
							break;
						}
					}

					if(hIndex >= 0)
					{
						// An ExpandBar item is expanded. A tab folder instead selects the tab at
						// the found index.
						if(isExpander)
						{
							((SwtFlavorElement)this.containerFlavorElement).jow.Invoke<JavaObjectWrapper>("getItem", hIndex).InvokeVoid("setExpanded", true);
						}
						else
							((SwtFlavorElement)this.containerFlavorElement).jow.InvokeMethod("setSelection", hIndex);
					}
				}

				// scroll this control into view
				SwtFlavorElement fe = this.containerFlavorElement as SwtFlavorElement;
				// Only the nearest scrollable ancestor is asked to show this control.
				while(fe != null)
				{
					if(fe.canScroll)
					{
						fe.jow.InvokeVoid("showControl", this.jow);
						break;
					}

					fe = fe.containerFlavorElement as SwtFlavorElement;
				}

				// Returns false on every path, including after a successful selection or scroll.
				return false;
			}
			catch(Exception)
			{
				return false;
			}
		}

		public override void Focus()
		{
			try
			{
				// Errors are swallowed, so a focus failure is silent.
				this.jow.InvokeMethod("forceFocus");
			}
			catch(Exception)
			{
			}
		}

		public override void GetDynamicDescriptors(out IList<AttributeDescriptor> attributes, out IList<ActionDescriptor> actions)
		{
			base.GetDynamicDescriptors(out attributes, out actions);

			// The _Data attributes are offered only when the swtuserdata setting is on.
			if(Configuration.Current.Get<bool>("plugins.java.swtuserdata"))
			{
				// add _Data attributes
				JavaObjectWrapper jow = this.jow.InvokeGetField("data") as JavaObjectWrapper;
				if(jow != null)
				{
					try
					{
						if(jow.IsArray)
						{
							int count = jow.GetArrayItems<object>().Length;
							for(int i = 0; i < count; i++)
							{
								// For an array, one attribute is added per element. Odd indices
								// are typed as string and even ones as wrapped Java objects, so a
								// four-element array gives _Data0 to _Data3.
								attributes.Add(new AttributeDescriptor("_Data" + i.ToString(), "", (i % 2 == 1) ? typeof(string) : typeof(JavaObjectWrapper)));
							}
						}
						else
						{
							attributes.Add(new AttributeDescriptor("_Data0", "", typeof(object)));
						}
					}
					catch(Exception)
					{
					}
				}
			}
		}

		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			// Trees use SearchAll refinement, and all other widgets use SearchHierarchy. The
			// method returns no lineage itself.
			refineMode = FindRefineMode.SearchHierarchy;
			if(this.MappedClazz == "org.eclipse.swt.widgets.Tree")
			{
				refineMode = FindRefineMode.SearchAll;
			}

			return null;
		}

		public override bool CanReplace(FlavorElement elem)
		{
			Win32FlavorElement zy = elem.AsEquivalentWin32FlavorElement();
			// Replacement holds only when both sides resolve to the same native window handle as
			// this element's peer.
			return (zy != null) && (this.nativePeer != null) && (zy.Handle == this.nativePeer.Handle);
		}

		internal static Rectangle CalcControlRect(JavaObjectWrapper jow)
		{
			object[] z = jow.InvokeGetSpecialProperty("rect");
			// The special property is read as x, y, width and height in that order.
			return new Rectangle((int)z[0], (int)z[1], (int)z[2], (int)z[3]);
		}

		internal bool HasStyle(int style)
		{
			// Every bit of the given mask must be set. For example, HasStyle(SwtHorizontal |
			// SwtSeparator) needs both bits.
			return (GetWidgetStyle() & style) == style;
		}

		internal bool HasClass(string clazz)
		{
			return this.clazzes.Contains(clazz);
		}

		internal int GetWidgetStyle()
		{
			try
			{
				// A failing call gives style 0, so no style-based role or scroll bar style
				// applies.
				return this.jow.Invoke<int>("getStyle");
			}
			catch(Exception)
			{
				return 0;
			}
		}

		protected Role MapClassToRole(string[] clazzes, out string mappedClazz)
		{
			// Classes are checked in their listed order, and the first one found in the map
			// decides the role.
			foreach(string s in clazzes)
			{
				Role r;
				if(classRoleMap.TryGetValue(s, out r))
				{
					mappedClazz = s;
					return r;
				}
			}

			// With no mapped class, the first class name is kept and the role is Unknown.
			mappedClazz = clazzes[0];
			return Role.Unknown;
		}

		private static void SetupRoleMap()
		{
			// Keys are full Java class names. A widget whose class list holds none of them maps to
			// Unknown.
			classRoleMap["org.eclipse.swt.widgets.Button"] = Role.Button;
			classRoleMap["org.eclipse.swt.widgets.Canvas"] = Role.Picture;
			classRoleMap["org.eclipse.swt.widgets.Combo"] = Role.ComboBox;
			classRoleMap["org.eclipse.swt.widgets.Composite"] = Role.Container;
			classRoleMap["org.eclipse.swt.widgets.DateTime"] = Role.DateTime;
			classRoleMap["org.eclipse.swt.widgets.ExpandBar"] = Role.Container;
			classRoleMap["org.eclipse.swt.widgets.Group"] = Role.Container;
			classRoleMap["org.eclipse.swt.widgets.Label"] = Role.Text;
			classRoleMap["org.eclipse.swt.widgets.Link"] = Role.Link;
			classRoleMap["org.eclipse.swt.widgets.List"] = Role.List;
			classRoleMap["org.eclipse.swt.widgets.ProgressBar"] = Role.ProgressBar;
			classRoleMap["org.eclipse.swt.widgets.Scale"] = Role.Slider;
			classRoleMap["org.eclipse.swt.widgets.Shell"] = Role.Form;
			classRoleMap["org.eclipse.swt.widgets.Slider"] = Role.Slider;
			classRoleMap["org.eclipse.swt.widgets.Spinner"] = Role.Text;
			classRoleMap["org.eclipse.swt.widgets.TabFolder"] = Role.TabPageList;
			classRoleMap["org.eclipse.swt.widgets.Table"] = Role.Table;
			classRoleMap["org.eclipse.swt.widgets.Text"] = Role.Text;
			classRoleMap["org.eclipse.swt.widgets.ToolBar"] = Role.ToolBar;
			classRoleMap["org.eclipse.swt.widgets.CoolBar"] = Role.ToolBar;
			classRoleMap["org.eclipse.swt.widgets.Tree"] = Role.Tree;
			classRoleMap["org.eclipse.swt.widgets.Sash"] = Role.Separator;

			classRoleMap["org.eclipse.swt.custom.CLabel"] = Role.Text;
			classRoleMap["org.eclipse.swt.custom.SashForm"] = Role.Container;
			classRoleMap["org.eclipse.swt.custom.ScrolledComposite"] = Role.Container;
			classRoleMap["org.eclipse.swt.custom.StyledText"] = Role.Text;
			classRoleMap["org.eclipse.swt.custom.TableTree"] = Role.Tree;
			classRoleMap["org.eclipse.swt.custom.CTabFolder"] = Role.TabPageList;
			classRoleMap["org.eclipse.swt.custom.CCombo"] = Role.ComboBox;
			classRoleMap["org.eclipse.swt.browser.Browser"] = Role.Container;
			classRoleMap["org.eclipse.swt.browser.WebSite"] = Role.Container;
			classRoleMap["org.eclipse.nebula.widgets.nattable.NatTable"] = Role.Table;

			classRoleMap["org.eclipse.ui.forms.widgets.ExpandableComposite"] = Role.Container;
			classRoleMap["org.eclipse.ui.forms.widgets.Form"] = Role.Container;
			classRoleMap["org.eclipse.ui.forms.widgets.Hyperlink"] = Role.Link;
			classRoleMap["org.eclipse.ui.forms.widgets.ToggleHyperlink"] = Role.Link;
			classRoleMap["org.eclipse.ui.forms.widgets.Twistie"] = Role.Grip;

			classRoleMap["org.eclipse.draw2d.FigureCanvas"] = Role.Container;
		}

		#endregion
	}
}
