/*
 * Exposes a Qt widget in the automated application as a flavor element, turning role-based
 * attribute reads, writes and actions into Qt property access and method calls on the remote
 * widget. A static table maps Qt class names to roles. GetElementCapabilities and
 * ForceGeometricSearchAll fill the shared mappedClazz field from that table. GetAttributeValue,
 * SetAttributeValue and InvokeAction then branch on the element's role and then on mappedClazz.
 * Values travel through the inherited qtBase helpers or through the widget interface, which takes
 * '#'-prefixed pseudo-property names keyed by the widget id, and every unhandled role and name
 * pair is passed to the base class.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Ranorex.Core;

namespace Ranorex.Plugin
{
	/// <summary>
	/// Represents an Qt support for Widgets connection in an executing application. See also the <see cref="FlavorElement"/>
	/// </summary>
	public class QtWidgetFlavorElement : QtFlavorElement
	{
		/// <summary>
		/// The QtWidgetAutomation is the interface to the Qt based application.
		/// </summary>
		protected readonly QtInjector.IQtWidgetAutomation qtWidget;


		/// <inheritdoc/>
		public override object InvokeAction(Core.Element element, string name, object[] args)
		{
			// Seed for the combined result of the two text selection writes below; only the Text
			// branch reads it.
			bool ret = true;
			//
			// PRESS
			//
			if (element.Role == Role.Button)
			{
				if (name == "press")
				{
					AssertArgumentTypes(new Type[0], args);
					// Calls click() on this widget's id through the generic method call, so the
					// button's own click handling runs; null is returned on success.
					qtBase.InvokeObjectMethod(id, "click()", new object[0]);
					return null;
				}
			}
			else if (element.Role == Role.RadioButton)
			{
				if (name == "select")
				{
					AssertArgumentTypes(new Type[0], args);
					// A radio button is selected by writing true to its checked property rather
					// than by clicking it.
					SetProp("checked", true);
					return null;
				}
			}
			else if (element.Role == Role.Form)
			{
				if (name == "activate")
				{
					AssertArgumentTypes(new Type[0], args);
					// Calls raise() on the form to bring it to the front.
					InvokeMeth("raise()", new object[]{});
					return null;
				}
			}
			else if (element.Role == Role.Text)
			{
				if (name == "select")
				{
					// Requires exactly two int arguments, start and length; for example args {2,
					// 3} selects three characters starting at index 2.
					AssertArgumentTypes(new Type[]{ typeof(int), typeof(int) }, args);
					int start = (int)args[0];
					int length = (int)args[1];
					// The non-short-circuit & runs both writes even when the first one fails, and
					// ok is false if either write returns false.
					bool ok = ret
						& SetWidgetProp("#selectionstart", start)
						& SetWidgetProp("#selectionlength", length);
					if (!ok)
					{
						throw new OperationFailedException("Failed to select text range.", element);
					}
					return null;
				}
			}
			// Roles and action names not matched above end here, including any action other than
			// press on a button.
			return base.InvokeAction(element, name, args);
		}


		/// <inheritdoc/>
		public override object GetAttributeValue(Core.Element element, string name)
		{
			// A null element yields null before any remote call is made.
			if (element == null) return null;

			// Checked before any role branch: a plain QWidget whose object name contains
			// QAxHostWidget answers _qtaxhost with a remote object for its container's id, typed
			// as QAxWidget.
			if (
				name == "_qtaxhost" &&
				this.mappedClazz == "QWidget" &&
				this.objName != null && this.objName.Contains("QAxHostWidget")
				)
			{
				// The container is cast to QtFlavorElement to read its id, so here it must be a Qt
				// element.
				return new QRemoteObject(((QtFlavorElement)containerFlavorElement).ElemId, new string[]{"QAxWidget"}, qtBase);
			}

			//
			// BUTTON
			//
			else if (element.Role == Role.Button)
			{
				if (name == "pressed")
				{
					// A button's pressed state comes from Qt's down property.
					return GetProp<bool>("down");
				}
				else if (name == "text")
				{
					return GetProp<string>("text");
				}
			}
			//
			// CHECKBOX
			//
			else if (element.Role == Role.CheckBox)
			{
				if (name == "text")
				{
					return GetProp<string>("text");
				}
				else if (name == "checked")
				{
					return GetProp<bool>("checked");
				}
				else if (name == "checkstate")
				{
					// Qt check state numbers: 2 is checked, 1 is partially checked, and any other
					// value is unchecked; a tristate box in its middle state gives 1 and returns
					// Indeterminate.
					int state = GetWidgetProp<int>("#qcheckbox_checkstate");
					if (state == 2) return CheckState.Checked;
					if (state == 1) return CheckState.Indeterminate;
					return CheckState.Unchecked;
				}
			}
			//
			// COMBOBOX
			//
			else if (element.Role == Role.ComboBox)
			{
				if (name == "dropdownvisible")
				{
					// Always false, without asking the widget.
					return false;
				}
				else if (name == "selecteditemindex")
				{
					return GetProp<int>("currentIndex");
				}
				else if (name == "selecteditemtext")
				{
					// An index of -1 means nothing is selected, and an empty string is returned
					// then instead of currentText.
					if (GetProp<int>("currentIndex") == -1)
						return string.Empty;
					return GetProp<string>("currentText");
				}
				else if (name == "text")
				{
					return GetProp<string>("currentText");
				}
			}
			//
			// CONTAINER
			//
			else if (element.Role == Role.Container)
			{
				if (name == "caption")
				{
					if (mappedClazz == "QAxWidget")
					{
						return GetProp<string>("control");
					}
					else if (mappedClazz == "QDockWidget")
					{
						return EmptyToNull(GetProp<string>("windowTitle"));
					}
					else if (mappedClazz == "QGroupBox" || mappedClazz == "QWizardPage" || mappedClazz == "QMenu")
					{
						return EmptyToNull(GetProp<string>("title"));
					}
					else if (mappedClazz == "QHeaderView") {
						// Orientation is inferred from the header's shape: 300x20 gives Horizontal
						// and 20x300 gives Vertical; a square header returns nothing here, so the
						// lookup goes on to the common attributes and then the base class.
						var bounds = GetWidgetProp<Rectangle>("#rect");
						if (bounds.Width > bounds.Height) {
							return "Horizontal";
						}
						else if (bounds.Width < bounds.Height) {
							return "Vertical";
						}
					}
					else
					{
						// Other container classes report no caption and return null without
						// calling the base class.
						return null;
					}
				}
				else if (name == "containertype")
				{
					return null;
				}
			}
			//
			// DATETIME
			//
			else if (element.Role == Role.DateTime)
			{
				if (name == "value")
				{
					// A calendar holds only a date, read from selectedDate; other date widgets use
					// dateTime.
					if (mappedClazz == "QCalendarWidget")
					{
						return GetProp<System.DateTime>("selectedDate");
					}
					else
					{
						return GetProp<System.DateTime>("dateTime");
					}
				}
			}
			else if (element.Role == Role.Form)
			{
				//
				// FORM
				//
				if (name == "title")
				{
					return GetProp<string>("windowTitle");
				}
				else if (name == "state")
				{
					// maximized is tested first, so a window reporting both flags is Maximized.
					if (GetProp<bool>("maximized")) return FormWindowState.Maximized;
					if (GetProp<bool>("minimized")) return FormWindowState.Minimized;
					return FormWindowState.Normal;
				}
				else if (name == "active")
				{
					return GetProp<bool>("isActiveWindow");
				}
			}
			//
			//  LIST
			//
			else if (element.Role == Role.List)
			{
				if (name == "selecteditemindex")
				{
					// The list's selection comes from its current item, queried with item id 0 and
					// indexes 0, 0.
					return GetWidgetItemProp<int>("#itemcurrentindex", 0, 0, 0);
				}
				else if (name == "selecteditemtext")
				{
					return GetWidgetItemProp<string>("#itemcurrenttext", 0, 0, 0);
				}
			}
			//
			// PROGRESSBAR
			//
			else if (element.Role == Role.ProgressBar)
			{
				if (name == "value")
				{
					// Qt keeps these as integers; they are returned as double, the same type
					// SetAttributeValue expects for slider and scroll bar values.
					return (double)GetProp<int>("value");
				}
				else if (name == "minvalue")
				{
					return (double)GetProp<int>("minimum");
				}
				else if (name == "maxvalue")
				{
					return (double)GetProp<int>("maximum");
				}
			}
			//
			// RADIOBUTTON
			//
			else if (element.Role == Role.RadioButton)
			{
				if (name == "text")
				{
					return GetProp<string>("text");
				}
				else if (name == "checked")
				{
					return GetProp<bool>("checked");
				}
			}
			//
			// SCROLLBAR
			//
			else if (element.Role == Role.ScrollBar)
			{
				if (name == "value")
				{
					return (double)GetProp<int>("value");
				}
				else if (name == "minvalue")
				{
					return (double)GetProp<int>("minimum");
				}
				else if (name == "maxvalue")
				{
					return (double)GetProp<int>("maximum");
				}
				else if (name == "pagesize")
				{
					return (double)GetProp<int>("pageStep");
				}
				else if (name == "style")
				{
					// Qt orientation 1 is horizontal and 2 is vertical; any other value maps to
					// Custom.
					int orientation = GetProp<int>("orientation");
					if (orientation == 1) return Core.Role.ScrollBarStyle.Horizontal;
					if (orientation == 2) return Core.Role.ScrollBarStyle.Vertical;
					return Core.Role.ScrollBarStyle.Custom;
				}
			}
			//
			// SLIDER
			//
			else if (element.Role == Role.Slider)
			{
				if (name == "value")
				{
					return (double)GetProp<int>("value");
				}
				else if (name == "minvalue")
				{
					return (double)GetProp<int>("minimum");
				}
				else if (name == "maxvalue")
				{
					return (double)GetProp<int>("maximum");
				}
			}
			//
			// TEXT
			//
			else if (element.Role == Role.Text)
			{
				if (name == "caption")
				{
					// Only a QLabel has a caption; other text widgets return null.
					if (mappedClazz == "QLabel")
					{
						return GetProp<string>("text");
					}
					return null;
				}
				else if (name == "text")
				{
					if (mappedClazz == "QSpinBox" || mappedClazz == "QDoubleSpinBox")
					{
						// cleanText is the spin box text without its prefix and suffix.
						return GetProp<string>("cleanText");
					}
					else if (mappedClazz == "QPlainTextEdit" || mappedClazz == "QTextEdit" || mappedClazz == "QTextBrowser")
					{
						return GetProp<string>("plainText");
					}
					else if (mappedClazz == "QLCDNumber")
					{
						// The displayed integer is turned into text: 42 becomes "42".
						return GetProp<int>("intValue") + string.Empty;
					}
					return GetProp<string>("text");
				}
				else if (name == "selectionstart" && mappedClazz != "QSpinBox")
				{
					// QSpinBox skips these three branches and falls to the base class. For other
					// text widgets, a returned value of the wrong type gives 0 or an empty string.
					return GetWidgetPropOrDefault<int>("#selectionstart", 0);
				}
				else if (name == "selectionlength" && mappedClazz != "QSpinBox")
				{
					return GetWidgetPropOrDefault<int>("#selectionlength", 0);
				}
				else if (name == "selectiontext" && mappedClazz != "QSpinBox")
				{
					return GetWidgetPropOrDefault<string>("#selectiontext", "");
				}
			}
			//
			// common qt element attributes
			//
			if (element.HasCapability("qtelement"))
			{
				if (name == "name")
				{
					// The inner popup of a combo box gets the fixed name comboDropdown instead of
					// its object name.
					if (clazzes[0] == "QComboBoxPrivateContainer")
					{
						return "comboDropdown";
					}
					return EmptyToNull(objName);
				}
				else if (name == "accessiblename")
				{
					// Accessibility and tooltip values come from pseudo-properties on the widget
					// interface, not from Qt properties.
					return EmptyToNull(GetWidgetProp<string>("#accname"));
				}
				else if (name == "accessibledescription")
				{
					return EmptyToNull(GetWidgetProp<string>("#accdesc"));
				}
				else if (name == "tooltip")
				{
					return EmptyToNull(GetWidgetProp<string>("#tooltip"));
				}
			}

			// Anything not answered above, including the common attributes for elements without
			// the qtelement capability.
			return base.GetAttributeValue(element, name);
		}


		/// <inheritdoc/>
		public override void SetAttributeValue(Core.Element element, string name, object value)
		{
			//
			// CHECKBOX
			//
			if (element.Role == Role.CheckBox)
			{
				if (name == "checked")
				{
					// Each setter checks the value's type first, so a wrong type throws before
					// anything is written to the widget.
					AssertArgumentType(typeof(bool), value);
					SetProp("checked", value);
					return;
				}
			}
			//
			// COMBOBOX
			//
			else if (element.Role == Role.ComboBox)
			{
				if (name == "selecteditemindex")
				{
					AssertArgumentType(typeof(int), value);
					SetProp("currentIndex", value);
					return;
				}
				else if (name == "text")
				{
					AssertArgumentType(typeof(string), value);
					// Combo text is written through the widget interface, while the selected index
					// goes through the currentIndex property.
					SetWidgetProp("#comboedittext", value);
					return;
				}
			}
			//
			// DATETIME
			//
			else if (element.Role == Role.DateTime)
			{
				if (name == "value")
				{
					// Accepts a System.DateTime, a string parsed with the current culture, or a
					// Ranorex.DateTime; any other type fails the type check.
					System.DateTime dt = System.DateTime.Now;
					if (value is System.DateTime)
					{
						dt = (System.DateTime)value;
					}
					else if (value is string)
					{
						dt = System.DateTime.Parse((string)value);
					}
					else
					{
						AssertArgumentType(typeof(Ranorex.DateTime), value);
						dt = ((Ranorex.DateTime)value).Value;
					}
					if (mappedClazz == "QCalendarWidget")
					{
						// Mirrors the read side: a calendar takes selectedDate and other date
						// widgets take dateTime.
						SetProp("selectedDate", dt);
					}
					else
					{
						SetProp("dateTime", dt);
					}
				}
			}
			else if (element.Role == Role.Form)
			{
				//
				// FORM
				//
				if (name == "state")
				{
					AssertArgumentType(typeof(FormWindowState), value);
					FormWindowState state = (FormWindowState) value;
					// Each state maps to one Qt show call; any value other than Maximized or
					// Minimized shows the window normally.
					if (state == FormWindowState.Maximized)
					{
						InvokeMeth("showMaximized()", new object[]{});
					}
					else if (state == FormWindowState.Minimized)
					{
						InvokeMeth("showMinimized()", new object[]{});
					}
					else
					{
						InvokeMeth("showNormal()", new object[]{});
					}
				}
			}
			else if (element.Role == Role.Text)
			{
				//
				// TEXT
				//
				if (name == "text")
				{
					AssertArgumentType(typeof(string), value);
					if (mappedClazz == "QSpinBox")
					{
						// QSpinBox parses with the current culture, while QDoubleSpinBox parses
						// with the invariant culture, so "3.5" means three and a half in any
						// locale; a string that does not parse throws before the write.
						SetProp("value", int.Parse((string)value));
					}
					else if (mappedClazz == "QDoubleSpinBox")
					{
						SetProp("value", double.Parse((string)value, System.Globalization.CultureInfo.InvariantCulture));
					}
					else if (mappedClazz == "QPlainTextEdit" || mappedClazz == "QTextEdit" || mappedClazz == "QTextBrowser")
					{
						// The text editors are set through plainText, so the string goes in
						// without markup.
						SetProp("plainText", (string)value);
					}
					else
					{
						SetProp("text", (string)value);
					}
					return;
				}
			}
			else if (element.Role == Role.Slider || element.Role == Role.ScrollBar)
			{
				//
				// SLIDER
				//
				if (name == "value")
				{
					AssertArgumentType(typeof(double), value);
					// The double is truncated toward zero for Qt's integer value: 42.9 becomes 42
					// and -1.5 becomes -1.
					SetProp("value", (int)(double)value);
					return;
				}
			}

			//
			// not things in the cases above, then call base
			//
			base.SetAttributeValue(element, name, value);
		}

		internal QtWidgetFlavorElement(QtInjector.IQtBaseAutomation qtBase, QtInjector.IQtWidgetAutomation qtWidget, Core.FlavorElement container, Win32FlavorElement rootContainer, QtInjector.ObjInfo objInfo)
			:base(qtBase, container, rootContainer, objInfo) {
			// The base class keeps qtBase, the containers and the object info; this class keeps
			// the widget interface used by all GetWidget and SetWidget helpers.
			this.qtWidget = qtWidget;
		}

		/// <inheritdoc/>
		public override Rectangle ElementRectangle {
			get {
				try {
					// Any failure of the remote read yields Rectangle.Empty instead of an
					// exception.
					return GetWidgetProp<Rectangle>("#rect");
				} catch (Exception) {
					return Rectangle.Empty;
				}
			}
		}


		/// <inheritdoc/>
		public override bool Enabled {
			get {
				try
				{
					// On failure Enabled falls back to true, while HasFocus, Valid and Visible
					// fall back to false.
					return GetWidgetProp<bool>("#enabled");
				}
				catch (Exception)
				{
					return true;
				}
			}
		}


		/// <inheritdoc/>
		public override bool HasFocus {
			get {
				try
				{
					return GetWidgetProp<bool>("#hasfocus");
				}
				catch (Exception)
				{
					return false;
				}
			}
		}


		/// <inheritdoc/>
		public override bool Valid {
			get {
				try
				{
					// Needs both the widget's own flag and a valid root container; the root is
					// checked only when the widget reports true.
					return GetWidgetProp<bool>("#valid") && rootContainerFlavorElement.Valid;
				}
				catch (Exception)
				{
					return false;
				}
			}
		}


		/// <inheritdoc/>
		public override bool Visible {
			get {
				try
				{
					return GetWidgetProp<bool>("#visible");
				}
				catch (Exception)
				{
					return false;
				}
			}
		}

		/// <inheritdoc/>
		public override bool ForceGeometricSearchAll {
			get {
				// Re-runs the class mapping, which also refreshes mappedClazz; only tree views
				// force a geometric search of all children.
				var role = MapClassToRole(clazzes, out mappedClazz);
				return role == Core.Role.Tree;
			}
		}


		internal QtInjector.IQtWidgetAutomation QtWidgetProxy {
			get { return qtWidget; }
		}

		internal QtGfxItemFlavorElement ProxyGfxItem {
			get { return proxyItem; }
		}
		/// <summary>
		/// Graphics item set through SetProxyGfxItem; when present, EnsureVisible is delegated to
		/// it.
		/// </summary>
		private QtGfxItemFlavorElement proxyItem = null;


		/// <remarks/>
		protected internal override bool DontCache {
			get { return false; }
		}


		/// <inheritdoc/>
		public override void GetElementCapabilities(Core.Element parent, out Core.Role role, out string[] capabilities, out string preferredCap)
		{
			// Also sets mappedClazz, which the attribute and action methods read afterwards.
			role = MapClassToRole(clazzes, out mappedClazz);

			if (role == Core.Role.Unknown) {
				// An unmapped widget that the widget interface reports as a tab page becomes a
				// Container; an answer that is not a bool counts as false.
				if (GetWidgetPropOrDefault<bool>("#istabpage", false)) {
					role = Core.Role.Container;
				}
			}

			// After rediscovering elements with a changed class from Text to Picture, we want to find the same element again.
			// So we have to change the role back to Text in this scenario.
			if (mappedClazz == "QLabel" && role == Core.Role.Text && string.IsNullOrEmpty(GetProp<string>("text")) && GetPropOrDefault<long>("pixmap", 0) != 0) {
				// A QLabel with empty text and a nonzero pixmap value gets the Picture role.
				role = Core.Role.Picture;
			}

			// Checkable buttons also get the checkable capability. Every widget gets qtelement,
			// which enables the common attributes in GetAttributeValue.
			if (role == Core.Role.Button && GetPropOrDefault<bool>("checkable", false)) {
				capabilities = new string[]{ "qtelement", "checkable" };
			} else {
				capabilities = new string[]{ "qtelement" };
			}
			
			preferredCap = null;
		}


		/// <inheritdoc/>
		public override bool EnsureVisible()
		{
			try {
				if ( proxyItem != null ) {
					// With a proxy graphics item, that item handles visibility; otherwise the
					// widget interface is asked through #ensurevisible. The result is true unless
					// an exception is thrown.
					proxyItem.EnsureVisible();
				} else {
					SetWidgetProp("#ensurevisible", true);
				}
				return true;
			} catch (Exception) {
				return false;
			}
		}


		/// <inheritdoc/>
		public override void Focus()
		{
			try
			{
				// A failure to set focus is ignored.
				InvokeMeth("setFocus()", new object[]{});
			}
			catch
			{
			}
		}


		/// <inheritdoc/>
		public override LinkedList<Core.FlavorElement> GetChildLineageFromPoint(Point screenLocation, out Core.FindRefineMode refineMode)
		{
			// No point-based lineage is built; null comes back with SearchForElement as the refine
			// mode.
			refineMode = FindRefineMode.SearchForElement;
			return null;
		}


		internal void SetProxyGfxItem(QtGfxItemFlavorElement proxyGfxItem)
		{
			this.proxyItem = proxyGfxItem;
		}


		internal T GetWidgetProp<T>(string name)
		{
			// A direct cast of the remote value, so a missing value or a wrong type throws; the
			// property getters above catch that.
			return (T)qtWidget.GetWidgetProperty(id, name);
		}


		internal T GetWidgetPropOrDefault<T>(string name, T def)
		{
			// Only the cast is guarded, so the remote call itself can still throw. For a value
			// type, a null result falls back to def; for a reference type, null is returned as is.
			object val = qtWidget.GetWidgetProperty(id, name);
			try
			{
				return (T)val;
			}
			catch
			{
				return def;
			}
		}


		internal T GetWidgetItemProp<T>(string name, long itemId, int idx0 = 0, int idx1 = 0)
		{
			return (T) qtWidget.GetWidgetItemProperty(id, itemId, name, idx0, idx1);
		}


		internal T GetWidgetTreeItemProp<T>(string name, long itemId, int[] treePath)
		{
			return (T) qtWidget.GetWidgetTreeItemProperty(id, itemId, name, treePath);
		}


		internal T GetWidgetTreeItemPropOrDefault<T>(string name, long itemId, int[] treePath, T defValue)
		{
			var val = qtWidget.GetWidgetTreeItemProperty(id, itemId, name, treePath);
			// Uses an is test instead of a cast, so a null or mistyped value returns defValue
			// without throwing.
			if (val is T) return (T)val;
			return defValue;
		}


		internal T GetWidgetGfxItemProp<T>(string name, long itemId, int[] itemPath)
		{
			return (T) qtWidget.GetWidgetGfxItemProperty(id, itemId, name, itemPath);
		}


		internal bool SetWidgetProp(string name, object value)
		{
			// Returns the widget interface's success flag; text selection checks it, while the
			// other callers here ignore it.
			return qtWidget.SetWidgetProperty(id, name, value);
		}


		internal long GetHandle()
		{
			return qtWidget.GetHandleFromWidget(id);
		}


		/// <remarks/>
		protected override object[] GetRuntimeTokenValues()
		{
			// The runtime token is the string qtwidget plus this widget's id.
			return new object[]{"qtwidget", id};
		}

		
		/// <summary>
		/// Class name to role table, filled once by the static constructor and only read
		/// afterwards.
		/// </summary>
		private static readonly Dictionary<string, Core.Role> classRoleMap = new Dictionary<string,Core.Role>();
		/// <remarks/>
		protected Core.Role MapClassToRole(string[] clazzes, out string mappedClazz)
		{
			// clazzes is searched in order and the first name found in the table wins:
			// {"MyButton", "QPushButton", "QAbstractButton", "QWidget"} stops at QAbstractButton
			// and gives Button. With no match, mappedClazz is the first name and the role is
			// Unknown, so the array must hold at least one name.
			for (int i=0; i<clazzes.Length; ++i) {
				Core.Role role;
				if (classRoleMap.TryGetValue(clazzes[i], out role)) {
					mappedClazz = clazzes[i];
					return role;
				}
			}
			mappedClazz = clazzes[0];
			return Core.Role.Unknown;
		}


		static QtWidgetFlavorElement()
		{
			// Filling the table here makes it complete before any instance maps a class.
			DefineRoles();
		}


		static void DefineRoles()
		{
			// Mapping QWidget explicitly means a widget with no more specific mapped class gets
			// mappedClazz QWidget, not its own first class name; the _qtaxhost check relies on
			// this.
			classRoleMap["QWidget"] = Core.Role.Unknown;

			//	QT3 and QT3-SUPPORT CLASSES:
			classRoleMap["Q3ComboBox"] = Core.Role.ComboBox;
			classRoleMap["Q3DataBrowser"] = Core.Role.Container;
			classRoleMap["Q3DataView"] = Core.Role.Container;
			classRoleMap["Q3DateTimeEditBase"] = Core.Role.DateTime;
			classRoleMap["Q3DockArea"] = Core.Role.Container;
			classRoleMap["Q3Header"] = Core.Role.Container;
			classRoleMap["Q3MainWindow"] = Core.Role.Form;

			///////////////////////////
			// Visible Widget Classes
			///////////////////////////
			// Abstract base classes:
			classRoleMap["QAbstractButton"] = Core.Role.Button;
			// Specific button classes sit beside QAbstractButton; which entry applies depends only
			// on the order of the element's class list.
			classRoleMap["QCheckBox"] = Core.Role.CheckBox;
			classRoleMap["QRadioButton"] = Core.Role.RadioButton;
			classRoleMap["QToolButton"] = Core.Role.Button;
			classRoleMap["QAbstractSlider"] = Core.Role.Slider;
			classRoleMap["QDial"] = Core.Role.Slider;
			classRoleMap["QScrollBar"] = Core.Role.ScrollBar;
			classRoleMap["QSlider"] = Core.Role.Slider;
			classRoleMap["QAbstractSpinBox"] = Core.Role.Text;
			classRoleMap["QDateTimeEdit"] = Core.Role.DateTime;
			classRoleMap["QDoubleSpinBox"] = Core.Role.Text;
			classRoleMap["QSpinBox"] = Core.Role.Text;
			//
			// MODULE ACTIVEQT:
			classRoleMap["QAxWidget"] = Core.Role.Container;
			//
			//	MODULE QTGUI:
			classRoleMap["QCalendarWidget"] = Core.Role.DateTime;
			classRoleMap["QComboBox"] = Core.Role.ComboBox;
			classRoleMap["QDesktopWidget"] = Core.Role.Desktop;
			classRoleMap["QDialog"] = Core.Role.Form;
			classRoleMap["Q3FileDialog"] = Core.Role.Form;
			classRoleMap["Q3ProgressDialog"] = Core.Role.Form;
			classRoleMap["Q3TabDialog"] = Core.Role.Form;
			classRoleMap["Q3Wizard"] = Core.Role.Form;
			classRoleMap["QAbstractPrintDialog"] = Core.Role.Form;
			classRoleMap["QPrintDialog"] = Core.Role.Form;
			classRoleMap["QColorDialog"] = Core.Role.Form;
			classRoleMap["QErrorMessage"] = Core.Role.Form;
			classRoleMap["QFileDialog"] = Core.Role.Form;
			classRoleMap["QFontDialog"] = Core.Role.Form;
			classRoleMap["QInputDialog"] = Core.Role.Form;
			classRoleMap["QMessageBox"] = Core.Role.Form;
			classRoleMap["QPageSetupDialog"] = Core.Role.Form;
			classRoleMap["QPrintPreviewDialog"] = Core.Role.Form;
			classRoleMap["QProgressDialog"] = Core.Role.Form;
			classRoleMap["QWizard"] = Core.Role.Form;
			classRoleMap["QDialogButtonBox"] = Core.Role.Container;
			classRoleMap["QDockWidget"] = Core.Role.Container;
			classRoleMap["QFocusFrame"] = Core.Role.Unknown;
			classRoleMap["QFrame"] = Core.Role.Container;
			classRoleMap["Q3Frame"] = Core.Role.Container;
			classRoleMap["Q3DockWindow"] = Core.Role.Form;
			classRoleMap["Q3ToolBar"] = Core.Role.ToolBar;
			classRoleMap["Q3Grid"] = Core.Role.Container;
			classRoleMap["Q3HBox"] = Core.Role.Container;
			classRoleMap["Q3VBox"] = Core.Role.Container;
			classRoleMap["Q3ScrollView"] = Core.Role.Container;
			classRoleMap["Q3CanvasView"] = Core.Role.Container;
			classRoleMap["Q3GridView"] = Core.Role.Table;
			classRoleMap["Q3IconView"] = Core.Role.List;
			classRoleMap["Q3ListBox"] = Core.Role.List;
			classRoleMap["Q3ListView"] = Core.Role.Table;
			classRoleMap["Q3Table"] = Core.Role.Table;
			classRoleMap["Q3DataTable"] = Core.Role.Table;
			classRoleMap["Q3TextEdit"] = Core.Role.Text;
			classRoleMap["Q3MultiLineEdit"] = Core.Role.Text;
			classRoleMap["Q3TextBrowser"] = Core.Role.Text;
			classRoleMap["Q3TextView"] = Core.Role.Text;
			classRoleMap["Q3WidgetStack"] = Core.Role.Container;
			classRoleMap["Q3ProgressBar"] = Core.Role.ProgressBar;
			classRoleMap["QAbstractScrollArea"] = Core.Role.Container;
			classRoleMap["QColumnView"] = Core.Role.Container;
			classRoleMap["QHeaderView"] = Core.Role.Container;
			classRoleMap["QListView"] = Core.Role.List;
			classRoleMap["QTableView"] = Core.Role.Table;
			classRoleMap["QTreeView"] = Core.Role.Tree;
			classRoleMap["QGraphicsView"] = Core.Role.Picture;
			classRoleMap["QDeclarativeView"] = Core.Role.Container;
			classRoleMap["QMdiArea"] = Core.Role.Container;
			classRoleMap["QPlainTextEdit"] = Core.Role.Text;
			classRoleMap["QScrollArea"] = Core.Role.Container;
			classRoleMap["QTextEdit"] = Core.Role.Text;
			classRoleMap["QTextBrowser"] = Core.Role.Text;
			classRoleMap["QLCDNumber"] = Core.Role.Text;
			classRoleMap["QLabel"] = Core.Role.Text;
			classRoleMap["QSplitter"] = Core.Role.Container;
			classRoleMap["QStackedWidget"] = Core.Role.Container;
			classRoleMap["QToolBox"] = Core.Role.Container;
			classRoleMap["QGroupBox"] = Core.Role.Container;
			classRoleMap["Q3GroupBox"] = Core.Role.Container;
			classRoleMap["QHelpSearchQueryWidget"] = Core.Role.Text;
			classRoleMap["QHelpSearchResultWidget"] = Core.Role.Text;
			classRoleMap["QLineEdit"] = Core.Role.Text;
			classRoleMap["QMainWindow"] = Core.Role.Form;
			classRoleMap["QMdiSubWindow"] = Core.Role.Form;
			classRoleMap["QMenu"] = Core.Role.ContextMenu;
			classRoleMap["Q3PopupMenu"] = Core.Role.ContextMenu;
			classRoleMap["QMenuBar"] = Core.Role.MenuBar;
			classRoleMap["QPrintPreviewWidget"] = Core.Role.Picture;
			classRoleMap["QProgressBar"] = Core.Role.ProgressBar;
			classRoleMap["QSizeGrip"] = Core.Role.Grip;
			classRoleMap["QSplashScreen"] = Core.Role.Picture;
			classRoleMap["QSplitterHandle"] = Core.Role.Grip;
			classRoleMap["QStatusBar"] = Core.Role.StatusBar;
			classRoleMap["QSvgWidget"] = Core.Role.Picture;
			classRoleMap["QTabBar"] = Core.Role.TabPageList;
			classRoleMap["QTabWidget"] = Core.Role.Container;
			classRoleMap["QToolBar"] = Core.Role.ToolBar;
			classRoleMap["QWebView"] = Core.Role.Unknown;
			classRoleMap["QWizardPage"] = Core.Role.Container;
			classRoleMap["QWorkspace"] = Core.Role.Container;
			//
			//	QTDESIGNER:
			classRoleMap["QDesignerToolWindow"] = Core.Role.Container;
			//
			///////////////////////////////////
			// Internal Widget Sub Class Names
			///////////////////////////////////
			classRoleMap["QToolBarSeparator"] = Core.Role.Separator;
			// Internal Qt helper classes get their own roles, so grips, separators and tooltips
			// are told apart from plain widgets.
			classRoleMap["QColumnViewGrip"] = Core.Role.Grip;
			classRoleMap["QTipLabel"] = Core.Role.ToolTip;
		}


	}
}
