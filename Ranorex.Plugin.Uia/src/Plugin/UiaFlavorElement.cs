/*
 * Wraps a UI Automation element as a FlavorElement and translates role-based actions and attribute
 * reads and writes into UIA pattern calls and property reads. Every access goes through UiElement,
 * which first asks the top-level window wrapper to make sure it isn't blocked. GetPropertyValue
 * and HandleException turn unsupported or failing reads into null and mark the wrapper invalid
 * once its element is gone. GetElementCapabilities is the only path that fills the itemContainer
 * and virtualizedItem fields, so child enumeration and virtual-item realization depend on it
 * having run first. Static helpers decide when a UIA window replaces a native Win32 element, and
 * visibility and scrolling are judged geometrically against ancestors.
 */
namespace Ranorex.Plugin
{
	using System;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Globalization;
	using System.Linq;
	using System.Threading;
	using System.Windows.Automation;
	using System.Windows.Automation.Text;
	using System.Windows.Forms;
	using Ranorex.Core;
	using Ranorex.Core.ProcessHandling;
	using Ranorex.Core.WinApi;
	using Ranorex.Plugin.WinApp;
	using Point = System.Drawing.Point;
	using Rectangle = System.Drawing.Rectangle;

public class UiaFlavorElement : FlavorElement
	{
		internal static readonly NLog.Logger logger = NLog.LogManager.GetCurrentClassLogger();

		// 'Popup' is an internal WPF class, usually with a corresponding native window, used to display e.g. ToolTips and DropDowns.
		private static readonly string PopupClassname = "Popup";
		/// <summary>
		/// Matched against ClassName in GetElementCapabilities, where they map to Role.Host and
		/// Role.Desktop before any control-type mapping.
		/// </summary>
		private static readonly string RootClassname = "#32769";
		/// <summary>
		/// Compared as a case-insensitive prefix in FromWin32FlavorElement, so numbered variants of
		/// the class name also match.
		/// </summary>
		private static readonly string WpfClassname = "hwndwrapper";
		private static readonly string DesktopClassname = "Progman";

		// Context menu of the Windows 11 Classic File Explorer
		private static readonly string Win11ContextMenuClassname = "Xaml_WindowedPopupClass";

		private static readonly CacheRequest capabilitiesCacheRequest = CreateCapabilitiesCacheRequest();

		/// <summary>
		/// Used in HasEquivalentWindowElement both negated, to skip popups, and directly, to look
		/// for a popup child.
		/// </summary>
		private static readonly System.Windows.Automation.Condition popupClassNameCondition =
			new PropertyCondition(AutomationElement.ClassNameProperty, PopupClassname);

		/// <summary>
		/// Read through the UiElement property rather than directly, so the blocking check runs
		/// before each use.
		/// </summary>
		private readonly AutomationElement uiElement;

		/// <summary>
		/// Passed on to every wrapper created for children, parents, siblings and selections; null
		/// for wrappers built around the desktop root.
		/// </summary>
		private UiaWindowFlavorElement topLevelAncestor;
		/// <summary>
		/// Both stay null until GetCapabilities finds the matching pattern; they are never cleared
		/// afterwards.
		/// </summary>
		private ItemContainerPattern itemContainer;
		private VirtualizedItemPattern virtualizedItem;

		/// <summary>
		/// Dispatches by role first; names a role doesn't handle fall through to the generic
		/// pattern actions, and anything still unmatched ends in NotSupportedException.
		/// InvalidOperationException from a pattern call (UIA's ElementNotEnabledException derives
		/// from it) is reported as NotSupportedException. Other exceptions go through
		/// HandleException and are rethrown, wrapped when the element has vanished.
		/// </summary>
		public override object InvokeAction(Element element, string name, object[] args)
		{
			try
			{
				// Forces realization whenever virtualizedItem is set, so the pattern calls below
				// act on a live element.
				RealizeVirtualItem(true);

				var role = element.Role;
				if(role == Role.Button)
				{
					if(name == "press")
					{
						AssertArgumentTypes(new Type[] { }, args);
						GetPattern<InvokePattern>(InvokePattern.Pattern).Invoke();
						return null;
					}
				}
				else if(role == Role.Cell || role == Role.Column || role == Role.Row)
				{
					if(name == "select")
					{
						AssertArgumentTypes(new Type[] { }, args);
						GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Select();
						return null;
					}
				}
				else if(role == Role.Form)
				{
					if(name == "activate" || name == "close" || name == "move" || name == "resize")
					{
						// Window operations go to the native window behind this element; the
						// helper is null when the win32 flavor is missing or disabled, or when the
						// element has no native handle.
						FlavorElement win32Helper = CreateWin32Helper();

						if(win32Helper == null)
						{
							throw new RanorexException("Failed to get Win32 flavor element for UI automation element.");
						}

						return win32Helper.InvokeAction(element, name, args);
					}
				}
				else if(role == Role.Link)
				{
					if(name == "open")
					{
						AssertArgumentTypes(new Type[] { }, args);
						GetPattern<InvokePattern>(InvokePattern.Pattern).Invoke();
						return null;
					}
				}
				else if(role == Role.ListItem || role == Role.TreeItem)
				{
					if(name == "select")
					{
						AssertArgumentTypes(new Type[] { }, args);
						GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Select();
						return null;
					}
				}
				else if(role == Role.MenuItem)
				{
					if(name == "select")
					{
						AssertArgumentTypes(new Type[] { }, args);
						object pattern;

						// Menu items that open a submenu are expanded; plain items are invoked
						// instead.
						if(UiElement.TryGetCurrentPattern(ExpandCollapsePattern.Pattern, out pattern))
						{
							((ExpandCollapsePattern)pattern).Expand();
						}
						else
						{
							GetPattern<InvokePattern>(InvokePattern.Pattern).Invoke();
						}

						return null;
					}
				}
				else if(role == Role.RadioButton)
				{
					if(name == "select")
					{
						AssertArgumentTypes(new Type[] { }, args);
						GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Select();
						return null;
					}
				}
				else if(role == Role.TabPage)
				{
					if(name == "select")
					{
						AssertArgumentTypes(new Type[] { }, args);
						GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Select();
						return null;
					}
				}
				else if(role == Role.Text)
				{
					if(name == "select")
					{
						// Both arguments must be ints; the selection covers characters [start,
						// start + length).
						AssertArgumentTypes(new Type[] { typeof(int), typeof(int) }, args);
						int start = (int)args[0];
						int length = (int)args[1];
						var range = GetPattern<TextPattern>(TextPattern.Pattern).DocumentRange.Clone();
						// Moving End back by int.MinValue pushes it past Start, which drags Start
						// along, so both endpoints end up at the document start. Example: start 2,
						// length 3 gives End at 5, then Start at 2, selecting three characters.
						range.MoveEndpointByUnit(TextPatternRangeEndpoint.End, TextUnit.Character, int.MinValue);
						range.MoveEndpointByUnit(TextPatternRangeEndpoint.End, TextUnit.Character, start + length);
						range.MoveEndpointByUnit(TextPatternRangeEndpoint.Start, TextUnit.Character, start);
						range.Select();
						return null;
					}
				}

				if(name == UiaPlugin.UIAutomationInvokeInvokeName)
				{
					AssertArgumentTypes(new Type[] { }, args);
					GetPattern<InvokePattern>(InvokePattern.Pattern).Invoke();
					return null;
				}

				if(name == UiaPlugin.UIAutomationScrollItemInvokeName)
				{
					AssertArgumentTypes(new Type[] { }, args);
					GetPattern<ScrollItemPattern>(ScrollItemPattern.Pattern).ScrollIntoView();
					return null;
				}

				if(name == UiaPlugin.UIAutomationToggleToggleName)
				{
					AssertArgumentTypes(new Type[] { }, args);
					GetPattern<TogglePattern>(TogglePattern.Pattern).Toggle();
					return null;
				}

				// Realization already happened at the top of the method, so the action only checks
				// arguments; it is accepted only when the element exposes VirtualizedItemPattern.
				if(name == UiaPlugin.UIAutomationVirtualizedItemRealizeName && virtualizedItem != null)
				{
					AssertArgumentTypes(new Type[] { }, args);
					return null;
				}
			}
			catch(InvalidOperationException)
			{
				throw new NotSupportedException("The operation is not supported.");
			}
			catch(Exception e)
			{
				throw HandleException(e);
			}

			throw new NotSupportedException("The operation is not supported.");
		}

		/// <summary>
		/// Reads an attribute by role first, then by generic UIA names. Unknown names return null.
		/// Unlike InvokeAction, exceptions are only passed to HandleException, which may mark the
		/// wrapper invalid, and are never rethrown, so failures also read as null.
		/// </summary>
		public override object GetAttributeValue(Element element, string name)
		{
			try
			{
				var role = element.Role;
				if(role == Role.Button)
				{
					if(name == "text")
					{
						return Name;
					}
					else if(name == "pressed")
					{
						var pressed = GetPropertyValue(TogglePattern.ToggleStateProperty);
						// A missing toggle pattern reads as not pressed rather than null.
						return pressed != null && (ToggleState)pressed == ToggleState.On;
					}
				}
				else if(role == Role.Cell)
				{
					if(name == "text")
					{
						return GetPropertyValue(ValuePattern.ValueProperty) ?? Name;
					}
					else if(name == "columnindex")
					{
						// GridItem's column is preferred. Otherwise, only when both the element
						// and the flavor allow expensive attributes, same-type preceding siblings
						// are counted, and only under a Row parent; otherwise the result is -1.
						// Example: a cell after two sibling cells in a row gives 2.
						return GetPropertyValue(GridItemPattern.ColumnProperty) ?? (EvaluateExpensiveAttributes &&
							UiaFlavor.Instance.ExpensiveAttributesEnabled ? ComputeHeaderItemIndex(element, Role.Row) : null);
					}
					else if(name == "rowindex")
					{
						return GetPropertyValue(GridItemPattern.RowProperty) ?? (EvaluateExpensiveAttributes &&
							UiaFlavor.Instance.ExpensiveAttributesEnabled ? ComputeHeaderItemIndex(element, Role.Column) : null);
					}
					else if(name == "isheader")
					{
						return object.Equals(ControlType, ControlType.HeaderItem);
					}
					else if(name == "image")
					{
						return null;
					}
					else if(name == "selected")
					{
						return GetPropertyValue(SelectionItemPattern.IsSelectedProperty);
					}
				}
				else if(role == Role.CheckBox)
				{
					if(name == "text")
					{
						return Name;
					}
					else if(name == "checked")
					{
						var state = GetPropertyValue(TogglePattern.ToggleStateProperty);
						return state != null ? (ToggleState)state == ToggleState.On : (bool?)null;
					}
					else if(name == "checkstate")
					{
						var state = GetPropertyValue(TogglePattern.ToggleStateProperty);
						// Unboxing the ToggleState straight to CheckState works by numeric value:
						// Off/Unchecked 0, On/Checked 1, Indeterminate 2.
						return state != null ? (CheckState)state : (CheckState?)null;
					}
				}
				else if(role == Role.Column || role == Role.Row)
				{
					if(name == "index")
					{
						// Headers usually can't be selected, so index is irrelevant
						if(object.Equals(ControlType, ControlType.Header))
						{
							return -1;
						}

						if(EvaluateExpensiveAttributes && UiaFlavor.Instance.ExpensiveAttributesEnabled)
						{
							return ComputeElementIndex();
						}

						return null;
					}
					else if(name == "selected")
					{
						return GetPropertyValue(SelectionItemPattern.IsSelectedProperty);
					}
					else if(name == "text")
					{
						return Name;
					}
				}
				else if(role == Role.ComboBox || role == Role.List)
				{
					if(role == Role.ComboBox)
					{
						if(name == "dropdownvisible")
						{
							var state = GetPropertyValue(ExpandCollapsePattern.ExpandCollapseStateProperty);
							return state != null ? (ExpandCollapseState)state == ExpandCollapseState.Expanded : (bool?)null;
						}
						else if(name == "text")
						{
							// Fallback chain: ValuePattern value, then the name of the first
							// selected item, then this element's own Name.
							var value = GetPropertyValue(ValuePattern.ValueProperty);

							if(value == null)
							{
								var selection = GetPropertyValue(SelectionPattern.SelectionProperty) as AutomationElement[];

								if(selection != null && selection.Length > 0)
								{
									UiaFlavorElement listItem = new UiaFlavorElement(selection[0], topLevelAncestor);
									value = listItem.GetPropertyValue(AutomationElement.NameProperty);
								}

								if(value == null)
								{
									value = Name;
								}
							}

							return value;
						}
					}

					if(name == "selecteditemindex")
					{
						// -1 means nothing is selected. With a selection, the result is the first
						// selected item's GridItem row, else its sibling index when expensive
						// attributes are on, else null.
						object value = -1;
						var selection = GetPropertyValue(SelectionPattern.SelectionProperty) as AutomationElement[];

						if(selection != null && selection.Length > 0)
						{
							UiaFlavorElement listItem = new UiaFlavorElement(selection[0], topLevelAncestor);
							value = listItem.GetPropertyValue(GridItemPattern.RowProperty);

							if(value == null && EvaluateExpensiveAttributes &&
								UiaFlavor.Instance.ExpensiveAttributesEnabled)
							{
								value = listItem.ComputeElementIndex();
							}
						}

						return value;
					}
					else if(name == "selecteditemtext")
					{
						object value = null;
						var selection = GetPropertyValue(SelectionPattern.SelectionProperty) as AutomationElement[];

						if(selection != null && selection.Length > 0)
						{
							UiaFlavorElement listItem = new UiaFlavorElement(selection[0], topLevelAncestor);
							value = listItem.GetPropertyValue(AutomationElement.NameProperty);
						}

						return value;
					}
				}
				else if(role == Role.Container)
				{
					if(name == "caption")
					{
						return Name;
					}
				}
				else if(role == Role.DateTime)
				{
					if(name == "value")
					{
						DateTime value;
						var valueProperty = GetPropertyValue(ValuePattern.ValueProperty);

						if(valueProperty == null)
						{
							var selection = GetPropertyValue(SelectionPattern.SelectionProperty) as AutomationElement[];

							if(selection != null && selection.Length > 0)
							{
								UiaFlavorElement listItem = new UiaFlavorElement(selection[0], topLevelAncestor);
								valueProperty = listItem.GetPropertyValue(ValuePattern.ValueProperty)
									?? listItem.Name;
							}
						}

						// Parsed with the current culture; a non-string or unparsable value gives
						// null rather than an error.
						if(DateTime.TryParse(valueProperty as string, out value))
						{
							return value;
						}

						return null;
					}
				}
				else if(role == Role.Form)
				{
					if(name == "title")
					{
						return Name;
					}
					else if(name == "state")
					{
						var state = GetPropertyValue(WindowPattern.WindowVisualStateProperty);

						if(state != null)
						{
							// Any visual state other than minimized or maximized reads as Normal;
							// a missing property stays null.
							switch((WindowVisualState)state)
							{
								case WindowVisualState.Minimized:
									state = FormWindowState.Minimized;
										break;

								case WindowVisualState.Maximized:
									state = FormWindowState.Maximized;
										break;

								default:
									state = FormWindowState.Normal;
										break;
							}
						}

						return state;
					}
					else if(name == "appicon" || name == ProcessLogic.InternalAppIconAttributeName)
					{
						// Both the app icon and the active flag come from the native window;
						// without a Win32 helper they read null.
						FlavorElement win32Helper = CreateWin32Helper();
						return win32Helper == null ? null : win32Helper.GetAttributeValue(element, name);
					}
					else if(name == "active")
					{
						FlavorElement win32Helper = CreateWin32Helper();
						return win32Helper == null ? null : win32Helper.GetAttributeValue(element, name);
					}
				}
				else if(role == Role.Link)
				{
					if(name == "text")
					{
						return Name;
					}
					else if(name == "url")
					{
						return GetPropertyValue(ValuePattern.ValueProperty);
					}
				}
				else if(role == Role.ListItem)
				{
					if(name == "index")
					{
						var row = GetPropertyValue(GridItemPattern.RowProperty);

						if(row == null && EvaluateExpensiveAttributes &&
							UiaFlavor.Instance.ExpensiveAttributesEnabled)
						{
							row = ComputeElementIndex();
						}

						return row;
					}
					else if(name == "selected")
					{
						return GetPropertyValue(SelectionItemPattern.IsSelectedProperty);
					}
					else if(name == "text")
					{
						return Name;
					}
					else if(name == "image")
					{
						return null;
					}
				}
				else if(role == Role.MenuItem)
				{
					if(name == "checked")
					{
						var state = GetPropertyValue(TogglePattern.ToggleStateProperty);
						return state != null ? (ToggleState)state == ToggleState.On : (bool?)null;
					}
					else if(name == "text")
					{
						return Name;
					}
					else if(name == "image")
					{
						return null;
					}
				}
				else if(role == Role.ProgressBar)
				{
					if(name == "maxvalue")
					{
						return GetPropertyValue(RangeValuePattern.MaximumProperty);
					}
					else if(name == "minvalue")
					{
						return GetPropertyValue(RangeValuePattern.MinimumProperty);
					}
					else if(name == "value")
					{
						// When RangeValue is missing, the ValuePattern string is parsed as a
						// double in the current culture; an unparsable string leaves null.
						var value = GetPropertyValue(RangeValuePattern.ValueProperty);

						if(value == null)
						{
							double doubleValue;

							if(double.TryParse(GetPropertyValue(ValuePattern.ValueProperty) as string, out doubleValue))
							{
								value = doubleValue;
							}
						}

						return value;
					}
				}
				else if(role == Role.RadioButton)
				{
					if(name == "checked")
					{
						return GetPropertyValue(SelectionItemPattern.IsSelectedProperty);
					}
					else if(name == "text")
					{
						return Name;
					}
				}
				else if(role == Role.ScrollBar)
				{
					if(name == "maxvalue")
					{
						return GetPropertyValue(RangeValuePattern.MaximumProperty);
					}
					else if(name == "minvalue")
					{
						return GetPropertyValue(RangeValuePattern.MinimumProperty);
					}
					else if(name == "pagesize")
					{
						return GetPropertyValue(RangeValuePattern.LargeChangeProperty);
					}
					else if(name == "style")
					{
						var style = GetPropertyValue(AutomationElement.OrientationProperty);
						// The boxed OrientationType is unboxed directly to Role.ScrollBarStyle, so
						// the mapping goes by numeric value.
						return style != null ? (Role.ScrollBarStyle)style : (Role.ScrollBarStyle?)null;
					}
					else if(name == "value")
					{
						return GetPropertyValue(RangeValuePattern.ValueProperty);
					}
				}
				else if(role == Role.Slider)
				{
					if(name == "maxvalue")
					{
						return GetPropertyValue(RangeValuePattern.MaximumProperty);
					}
					else if(name == "minvalue")
					{
						return GetPropertyValue(RangeValuePattern.MinimumProperty);
					}
					else if(name == "value")
					{
						return GetPropertyValue(RangeValuePattern.ValueProperty);
					}
				}
				else if(role == Role.TabPage)
				{
					if(name == "index")
					{
						if(EvaluateExpensiveAttributes && UiaFlavor.Instance.ExpensiveAttributesEnabled)
						{
							return ComputeElementIndex();
						}

						return null;
					}
					else if(name == "selected")
					{
						return GetPropertyValue(SelectionItemPattern.IsSelectedProperty);
					}
					else if(name == "title")
					{
						return Name;
					}
					else if(name == "image")
					{
						return null;
					}
				}
				else if(role == Role.Text)
				{
					if(name == "caption")
					{
						// Only plain Text controls report a caption; Edit and Document elements,
						// which also map to Role.Text, get null.
						return object.Equals(ControlType, ControlType.Text) ? Name : null;
					}
					else if(name == "selectionlength")
					{
						var range = GetSelectedTextPatternRange();

						if(range != null)
						{
							try
							{
								// GetText(-1) returns the whole range without a length limit, so
								// this is the selected character count.
								return range.GetText(-1).Length;
							}
							catch(AccessViolationException)
							{
								throw new AccessViolationException("AccessViolation in UIAutomationClient.dll");
							}
						}

						return null;
					}
					else if(name == "selectionstart")
					{
						var range = GetSelectedTextPatternRange();

						if(range != null)
						{
							// Moving Start back by int.MinValue returns the negative number of
							// characters actually moved, which is the offset of the selection
							// start. Example: a selection starting at character 7 returns -7,
							// reported as 7.
							return Math.Abs(range.MoveEndpointByUnit(TextPatternRangeEndpoint.Start, TextUnit.Character, int.MinValue));
						}

						return null;
					}
					else if(name == "selectiontext")
					{
						var range = GetSelectedTextPatternRange();

						if(range != null)
						{
							return range.GetText(-1);
						}

						return null;
					}
					else if(name == "text")
					{
						var textPattern = GetTextPattern();
						return textPattern != null ? textPattern.DocumentRange.GetText(-1) : Name;
					}
					else if(name == "textcolor")
					{
						var textPattern = GetTextPattern();
						var color = textPattern != null ? textPattern.DocumentRange.GetAttributeValue(TextPattern.ForegroundColorAttribute) : null;
						// The attribute is a Win32 COLORREF with red in the low byte, so 0x0000FF
						// becomes "#FF0000"; a mixed-attribute sentinel or any other non-int gives
						// null.
						return color is int ? ColorTranslator.ToHtml(ColorTranslator.FromWin32((int)color)) : null;
					}
					else if(name == "backgroundcolor")
					{
						var textPattern = GetTextPattern();
						var color = textPattern != null ? textPattern.DocumentRange.GetAttributeValue(TextPattern.BackgroundColorAttribute) : null;
						return color is int ? ColorTranslator.ToHtml(ColorTranslator.FromWin32((int)color)) : null;
					}
				}
				else if(role == Role.TitleBar)
				{
					if(name == "text")
					{
						return Name;
					}
				}
				else if(role == Role.ToolTip)
				{
					if(name == "text")
					{
						return Name;
					}
				}
				else if(role == Role.TreeItem)
				{
					if(name == "checked")
					{
						var state = GetPropertyValue(TogglePattern.ToggleStateProperty);
						return state != null ? (ToggleState)state == ToggleState.On : (bool?)null;
					}
					else if(name == "expanded")
					{
						var state = GetPropertyValue(ExpandCollapsePattern.ExpandCollapseStateProperty);
						return state != null ? (ExpandCollapseState)state == ExpandCollapseState.Expanded : (bool?)null;
					}
					else if(name == "selected")
					{
						return GetPropertyValue(SelectionItemPattern.IsSelectedProperty);
					}
					else if(name == "text")
					{
						return Name;
					}
					else if(name == "image")
					{
						return null;
					}
				}

				if(name == UiaPlugin.UIAutomationToggleToggleStateName)
				{
					return GetPropertyValue(TogglePattern.ToggleStateProperty);
				}

				if(name == UiaPlugin.UIAutomationRangeValueIsReadOnlyName)
				{
					return GetPropertyValue(RangeValuePattern.IsReadOnlyProperty);
				}

				if(name == UiaPlugin.UIAutomationRangeValueValueName)
				{
					return GetPropertyValue(RangeValuePattern.ValueProperty);
				}

				if(name == UiaPlugin.UIAutomationValueIsReadOnlyName)
				{
					return GetPropertyValue(ValuePattern.IsReadOnlyProperty);
				}

				if(name == UiaPlugin.UIAutomationValueValueName)
				{
					return GetPropertyValue(ValuePattern.ValueProperty);
				}

				if(name == "acceleratorkey")
				{
					return AcceleratorKey;
				}

				if(name == "accesskey")
				{
					return AccessKey;
				}

				if(name == "automationid")
				{
					return AutomationId;
				}

				if(name == "classname")
				{
					return ClassName;
				}

				if(name == "controltype")
				{
					// ControlType.Tab -> Tab
					return ControlType?.ProgrammaticName.Replace("ControlType.", string.Empty);
				}

				if(name == "frameworkid")
				{
					return FrameworkId;
				}

				if(name == "helptext")
				{
					return HelpText;
				}

				if(name == "iscontentelement")
				{
					return GetPropertyValue(AutomationElement.IsContentElementProperty);
				}

				if(name == "iscontrolelement")
				{
					return GetPropertyValue(AutomationElement.IsControlElementProperty);
				}

				if(name == "iskeyboardfocusable")
				{
					return GetPropertyValue(AutomationElement.IsKeyboardFocusableProperty);
				}

				if(name == "ispassword")
				{
					return GetPropertyValue(AutomationElement.IsPasswordProperty);
				}

				if(name == "isrequiredforform")
				{
					return GetPropertyValue(AutomationElement.IsRequiredForFormProperty);
				}

				if(name == "itemstatus")
				{
					return ItemStatus;
				}

				if(name == "itemtype")
				{
					return ItemType;
				}

				if(name == "localizedcontroltype")
				{
					return LocalizedControlType;
				}

				if(name == "name")
				{
					return Name;
				}

				if(name == "nativewindowhandle")
				{
					return NativeWindowHandle;
				}

				if(name == "orientation")
				{
					return GetPropertyValue(AutomationElement.OrientationProperty);
				}

				if(name == "processid")
				{
					return GetPropertyValue(AutomationElement.ProcessIdProperty);
				}

				if(name == "automationelement")
				{
					return UiElement;
				}

				if(name == "supportedpatterns")
				{
					var patterns = UiElement.GetSupportedPatterns();

					// Pattern names lose their identifier suffix, e.g.
					// "InvokePatternIdentifiers.Pattern" becomes "InvokePattern".
					return patterns.ConvertAll((p) => p.ProgrammaticName.Replace("Identifiers.Pattern", string.Empty)).ToArray();
				}
			}
			catch(Exception e)
			{
				HandleException(e);
			}

			return null;
		}

		/// <summary>
		/// Mirrors GetAttributeValue for writable attributes. Each branch checks the value's type
		/// before casting it. Unmatched names throw NotSupportedException, and exceptions are
		/// translated the same way as in InvokeAction.
		/// </summary>
		public override void SetAttributeValue(Element element, string name, object value)
		{
			try
			{
				var role = element.Role;
				if(role == Role.CheckBox)
				{
					if(name == "checked")
					{
						AssertArgumentType(typeof(bool), value);
						SetToggleState((bool)value ? ToggleState.On : ToggleState.Off);
						return;
					}
					else if(name == "checkstate")
					{
						AssertArgumentType(typeof(CheckState), value);
						// The boxed CheckState is unboxed as ToggleState by numeric value, the
						// reverse of the checkstate read.
						SetToggleState((ToggleState)value);
						return;
					}
				}
				else if(role == Role.Cell || role == Role.Column || role == Role.Row)
				{
					if(name == "selected")
					{
						AssertArgumentType(typeof(bool), value);
						var pattern = GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern);

						// True adds to the existing selection instead of replacing it with Select;
						// false removes only this item.
						if((bool)value)
						{
							pattern.AddToSelection();
						}
						else
						{
							pattern.RemoveFromSelection();
						}

						return;
					}
				}
				else if(role == Role.ComboBox || role == Role.List)
				{
					if(role == Role.ComboBox)
					{
						if(name == "dropdownvisible")
						{
							AssertArgumentType(typeof(bool), value);
							var pattern = GetPattern<ExpandCollapsePattern>(ExpandCollapsePattern.Pattern);

							if((bool)value)
							{
								pattern.Expand();
							}
							else
							{
								pattern.Collapse();
							}

							return;
						}
						else if(name == "text")
						{
							AssertArgumentType(typeof(string), value);
							GetPattern<ValuePattern>(ValuePattern.Pattern).SetValue((string)value);
							return;
						}
					}

					if(name == "selecteditemindex")
					{
						AssertArgumentType(typeof(int), value);
						int index = (int)value;
						// -1 clears the selection; other values select the index-th ListItem, as
						// counted by FindElementByIndex.
						SelectItemByIndex(index);
						return;
					}
					else if(name == "selecteditemtext")
					{
						// The extra flag relaxes the type check; a null that reaches
						// SelectItemByText clears the whole selection.
						AssertArgumentType(typeof(string), value, true);
						string text = (string)value;
						SelectItemByText(text);
						return;
					}
				}
				else if(role == Role.Form)
				{
					if(name == "state")
					{
						AssertArgumentType(typeof(FormWindowState), value);
						WindowVisualState state;

						// Any value other than minimized or maximized restores the window to
						// Normal.
						switch((FormWindowState)value)
						{
							case FormWindowState.Minimized:
								state = WindowVisualState.Minimized;
								break;

							case FormWindowState.Maximized:
								state = WindowVisualState.Maximized;
								break;

							default:
								state = WindowVisualState.Normal;
								break;
						}

						GetPattern<WindowPattern>(WindowPattern.Pattern).SetWindowVisualState(state);
						return;
					}
				}
				else if(role == Role.ListItem)
				{
					if(name == "selected")
					{
						AssertArgumentType(typeof(bool), value);
						var pattern = GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern);

						if((bool)value)
						{
							pattern.AddToSelection();
						}
						else
						{
							pattern.RemoveFromSelection();
						}

						return;
					}
				}
				else if(role == Role.MenuItem)
				{
					if(name == "checked")
					{
						AssertArgumentType(typeof(bool), value);
						SetToggleState((bool)value ? ToggleState.On : ToggleState.Off);
						return;
					}
				}
				else if(role == Role.ScrollBar || role == Role.Slider)
				{
					if(name == "value")
					{
						AssertArgumentType(typeof(double), value);
						GetPattern<RangeValuePattern>(RangeValuePattern.Pattern).SetValue((double)value);
						return;
					}
				}
				else if(role == Role.Text)
				{
					if(name == "text")
					{
						AssertArgumentType(typeof(string), value);
						GetPattern<ValuePattern>(ValuePattern.Pattern).SetValue((string)value);
						return;
					}
				}
				else if(role == Role.TreeItem)
				{
					if(name == "checked")
					{
						AssertArgumentType(typeof(bool), value);
						SetToggleState((bool)value ? ToggleState.On : ToggleState.Off);
						return;
					}
					else if(name == "expanded")
					{
						AssertArgumentType(typeof(bool), value);
						var pattern = GetPattern<ExpandCollapsePattern>(ExpandCollapsePattern.Pattern);

						if((bool)value)
						{
							pattern.Expand();
						}
						else
						{
							pattern.Collapse();
						}

						return;
					}
					else if(name == "selected")
					{
						AssertArgumentType(typeof(bool), value);
						var pattern = GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern);

						if((bool)value)
						{
							pattern.AddToSelection();
						}
						else
						{
							pattern.RemoveFromSelection();
						}

						return;
					}
				}

				if(name == UiaPlugin.UIAutomationRangeValueValueName)
				{
					AssertArgumentType(typeof(double), value);
					GetPattern<RangeValuePattern>(RangeValuePattern.Pattern).SetValue((double)value);
					return;
				}

				if(name == UiaPlugin.UIAutomationValueValueName)
				{
					AssertArgumentType(typeof(string), value);
					GetPattern<ValuePattern>(ValuePattern.Pattern).SetValue((string)value);
					return;
				}
			}
			catch(InvalidOperationException)
			{
				throw new NotSupportedException("The operation is not supported.");
			}
			catch(Exception e)
			{
				throw HandleException(e);
			}

			throw new NotSupportedException("The operation is not supported.");
		}

		/// <summary>
		/// Public wrappers report the UIA flavor name; the protected overload lets subclasses
		/// supply their own flavor.
		/// </summary>
		public UiaFlavorElement(AutomationElement uiElement, UiaWindowFlavorElement topLevelAncestor)
			: this(uiElement, topLevelAncestor, UiaFlavor.name)
		{
		}

		protected UiaFlavorElement(AutomationElement uiElement, UiaWindowFlavorElement topLevelAncestor, string flavorName)
			: base(flavorName)
		{
			this.uiElement = uiElement;
			this.topLevelAncestor = topLevelAncestor;
		}

		public string AcceleratorKey
		{
			get
			{
				// EmptyToNull makes an empty UIA string read as null, so unset attributes compare
				// as absent; LocalizedControlType below skips this conversion.
				return (GetPropertyValue(AutomationElement.AcceleratorKeyProperty) as string).EmptyToNull();
			}
		}

		public string AccessKey
		{
			get
			{
				return (GetPropertyValue(AutomationElement.AccessKeyProperty) as string).EmptyToNull();
			}
		}

		public string AutomationId
		{
			get
			{
				return (GetPropertyValue(AutomationElement.AutomationIdProperty) as string).EmptyToNull();
			}
		}

		public string ClassName
		{
			get
			{
				return (GetPropertyValue(AutomationElement.ClassNameProperty) as string).EmptyToNull();
			}
		}

		public string FrameworkId
		{
			get
			{
				return (GetPropertyValue(AutomationElement.FrameworkIdProperty) as string).EmptyToNull();
			}
		}

		public string HelpText
		{
			get
			{
				return (GetPropertyValue(AutomationElement.HelpTextProperty) as string).EmptyToNull();
			}
		}

		public string ItemStatus
		{
			get
			{
				return (GetPropertyValue(AutomationElement.ItemStatusProperty) as string).EmptyToNull();
			}
		}

		public string ItemType
		{
			get
			{
				return (GetPropertyValue(AutomationElement.ItemTypeProperty) as string).EmptyToNull();
			}
		}

		public string LocalizedControlType
		{
			get
			{
				return GetPropertyValue(AutomationElement.LocalizedControlTypeProperty) as string;
			}
		}

		public virtual string Name
		{
			get
			{
				return (GetPropertyValue(AutomationElement.NameProperty) as string).EmptyToNull();
			}
		}

		public object NativeWindowHandle
		{
			get
			{
				return GetPropertyValue(AutomationElement.NativeWindowHandleProperty);
			}
		}

		public override Rectangle ElementRectangle
		{
			get
			{
				try
				{
					var rect = UiElement.Current.BoundingRectangle;

					// Rect.Empty or the -32000,-32000 position Windows gives minimized windows
					// both yield an empty rectangle; other values are truncated to ints.
					if(rect == System.Windows.Rect.Empty || (rect.X == -32000 && rect.Y == -32000))
					{
						return new Rectangle();
					}
					else
					{
						return new Rectangle((int)rect.X, (int)rect.Y, (int)rect.Width, (int)rect.Height);
					}
				}
				catch(Exception e)
				{
					HandleException(e);
					return new Rectangle();
				}
			}
		}

		public override bool Enabled
		{
			get
			{
				// Stays false when the read fails, so a vanished element reads as disabled and,
				// through HandleException, as invalid.
				bool enabled = false;

				try
				{
					enabled = UiElement.Current.IsEnabled;
				}
				catch(Exception e)
				{
					HandleException(e);
				}

				return enabled;
			}
		}

		public override bool HasFocus
		{
			get
			{
				bool hasFocus = false;

				try
				{
					hasFocus = UiElement.Current.HasKeyboardFocus;
				}
				catch(Exception e)
				{
					HandleException(e);
				}

				return hasFocus;
			}
		}

		public override bool IsClientRectangle => false;

		/// <summary>
		/// Latches: once HandleException or the parent walk sets it false, it never becomes true
		/// again.
		/// </summary>
		private bool valid = true;
		public override bool Valid
		{
			// While still valid, each read walks the whole raw-view ancestor chain. The topmost
			// wrapper, the one without a parent, counts as valid only if it is the desktop root
			// element.
			get
			{
				if(valid)
				{
					var parent = Parent;

					if(parent != null)
					{
						valid = parent.Valid;
					}
					else
					{
						valid = AutomationElementEqualityHelper.AreEqual(this, new UiaFlavorElement(AutomationElement.RootElement, null));
					}
				}

				return valid;
			}
		}

		public override bool Visible
		{
			get
			{
				if(ClassName == "Windows.UI.Core.CoreComponentInputSource")
				{
					// Input sink elements use the parent's visibility value instead.
					return Parent.Visible;
				}

				// Only an explicit true hides the element; an unsupported IsOffscreen (null) falls
				// through to the geometric check.
				if(IsOffscreen == true)
				{
					return false;
				}

				System.Windows.Automation.ControlType referenceAncestorControlType;

				// Non-container elements are visible here; list, tree, data and header items must
				// also intersect their reference ancestor.
				return !IsContainerItem(out referenceAncestorControlType) || IsGeometricallyInsideParent(referenceAncestorControlType);
			}
		}

		internal T TryGetCurrentPattern<T>(AutomationPattern pattern) where T : BasePattern
		{
			object patternObj;
			// Null when the pattern is unsupported or the returned object is not of type T.
			return UiElement.TryGetCurrentPattern(pattern, out patternObj) ? patternObj as T : null;
		}

		internal T GetPattern<T>(AutomationPattern pattern) where T : BasePattern
		{
			T result = TryGetCurrentPattern<T>(pattern);
			if(result == null)
				throw new ActionFailedException("The element does not support the UI Automation pattern '" + pattern.ProgrammaticName + "'.", null, null);
			return result;
		}

		internal AutomationElement UiElement
		{
			get
			{
				if(topLevelAncestor != null)
				{
					// Ensure that (remote) application under test isn't blocked by a modal dialog
					topLevelAncestor.EnsureNotBlocking();
				}

				// Every property read and pattern call goes through here, so the blocking check
				// repeats once per access.
				return uiElement;
			}
		}

		internal UiaWindowFlavorElement TopLevelAncestor
		{
			get
			{
				return topLevelAncestor;
			}

			set
			{
				topLevelAncestor = value;
			}
		}

		internal IList<UiaFlavorElement> Children
		{
			get
			{
				// Realizes the item only when the default policy asks for it, so enumeration
				// doesn't force every virtual item into existence.
				RealizeVirtualItem(false);

				var children = new List<UiaFlavorElement>();
				var walker = TreeWalker.RawViewWalker;

				try
				{
					bool useItemContainerPattern = itemContainer != null;
					// With ItemContainerPattern, items come from the container's own enumeration,
					// which can reach virtualized items the raw walker misses; otherwise raw-view
					// siblings are walked.
					AutomationElement child = useItemContainerPattern
						? GetNextItemContainerItem(null) : walker.GetFirstChild(UiElement);
					AutomationElement firstChild = null;

					// Stops at the end or when the first child appears again, so an enumeration
					// that wraps around yields each child once. An exception ends the walk and
					// returns the children gathered so far.
					while(child != null && child != firstChild)
					{
						UiaFlavorElement childFlavorElement = new UiaFlavorElement(child, topLevelAncestor);
						children.Add(childFlavorElement);

						if(firstChild == null)
						{
							firstChild = child;
						}

						child = useItemContainerPattern
							? GetNextItemContainerItem(child) : walker.GetNextSibling(child);
					}
				}
				catch(Exception ex)
				{
					HandleException(ex);
				}

				return children;
			}
		}

		internal System.Windows.Automation.ControlType ControlType
		{
			get
			{
				return GetPropertyValue(AutomationElement.ControlTypeProperty) as System.Windows.Automation.ControlType;
			}
		}

		internal UiaFlavorElement LabeledBy
		{
			get
			{
				AutomationElement labeledBy = GetPropertyValue(AutomationElement.LabeledByProperty) as AutomationElement;

				if(labeledBy != null)
				{
					return new UiaFlavorElement(labeledBy, topLevelAncestor);
				}

				return null;
			}
		}

		internal UiaFlavorElement NextSibling
		{
			get
			{
				// All navigation uses the raw view; a failed walk is logged through
				// HandleException and gives null.
				UiaFlavorElement role = null;

				try
				{
					AutomationElement nextSibling = TreeWalker.RawViewWalker.GetNextSibling(UiElement);

					if(nextSibling != null)
					{
						role = new UiaFlavorElement(nextSibling, topLevelAncestor);
					}
				}
				catch(Exception e)
				{
					HandleException(e);
				}

				return role;
			}
		}

		internal UiaFlavorElement Parent
		{
			get
			{
				UiaFlavorElement role = null;

				try
				{
					AutomationElement parent = TreeWalker.RawViewWalker.GetParent(UiElement);

					if(parent != null)
					{
						role = new UiaFlavorElement(parent, topLevelAncestor);
					}
				}
				catch(Exception e)
				{
					HandleException(e);
				}

				return role;
			}
		}

		internal int ProcessId
		{
			get
			{
				// 0 when the process id can't be read.
				return (int)(GetPropertyValue(AutomationElement.ProcessIdProperty) ?? 0);
			}
		}

		internal UiaFlavorElement PreviousSibling
		{
			get
			{
				UiaFlavorElement role = null;

				try
				{
					AutomationElement previousSibling = TreeWalker.RawViewWalker.GetPreviousSibling(UiElement);

					if(previousSibling != null)
					{
						role = new UiaFlavorElement(previousSibling, topLevelAncestor);
					}
				}
				catch(Exception e)
				{
					HandleException(e);
				}

				return role;
			}
		}

		private bool? IsOffscreen
		{
			get { return GetPropertyValue(AutomationElement.IsOffscreenProperty) as bool?; }
		}

		/// <summary>
		/// Decides whether this UIA element stands in for another flavor's element. When the other
		/// element has a Win32 equivalent, the matching UIA window is looked up first, and without
		/// one the answer is false. WPF popups are matched through their popup chain, shell windows
		/// only by WinApp elements, and everything else by the base comparison against the UIA
		/// window.
		/// </summary>
		public override bool CanReplace(FlavorElement flavorElem)
		{
			Win32FlavorElement win32Element = flavorElem.AsEquivalentWin32FlavorElement();

			if(win32Element != null)
			{
				UiaWindowFlavorElement wpfWindow;

				if(!FromWin32FlavorElement(win32Element, out wpfWindow) || wpfWindow == null)
				{
					return false;
				}

				string wpfWindowClassName = wpfWindow.ClassName;

				if(wpfWindowClassName == PopupClassname && HasEquivalentWindowElement(win32Element.ProcessId))
				{
					// Walk along the Parent chain as long as the elements are popups.
					UiaFlavorElement nativePopup;
					// Climbs while elements are popups: nativePopup ends as the outermost popup
					// and uiaPopup as its first non-popup ancestor.
					UiaFlavorElement uiaPopup = wpfWindow;

					do
					{
						nativePopup = uiaPopup;
						uiaPopup = uiaPopup.Parent;
					} while(uiaPopup != null && uiaPopup.ClassName == PopupClassname);

					UiaFlavorElement btEquivalentElement = Parent;

					if(btEquivalentElement != null &&
						btEquivalentElement.CanReplace(nativePopup))
					{
						return true;
					}
					else if(base.CanReplace(uiaPopup))
					{
						// The UIA Parent replacement did not match.
						// Fallback to the native parent replacement.
						return true;
					}
				}
				else if(WinAppFlavorElement.WINAPP_SHELL_CLASSNAMES.Contains(wpfWindowClassName))
				{
					// The WInAppFlavor does not "see" WPF elements and must be replaced
					return this is WinAppFlavorElement;
				}

				// Also reached when the popup branch matched neither candidate, so the base check
				// then compares against the popup window itself.
				flavorElem = wpfWindow;
			}

			return base.CanReplace(flavorElem);
		}

		/// <summary>
		/// Realizes the item and shows the ancestor window, except for popups. A clickable element
		/// is then only adjusted through ancestor scroll containers. Otherwise the parent tab is
		/// selected or the parent expanded, and finally ScrollItemPattern and the scroll containers
		/// are tried. Exceptions give false.
		/// </summary>
		public override bool EnsureVisible()
		{
			try
			{
				RealizeVirtualItem(true);
				FlavorElement win32FlavorElement = CreateWin32Helper();

				if(win32FlavorElement != null && ClassName != PopupClassname)
				{
					// Ensure that the ancestor window is visible on screen.
					win32FlavorElement.EnsureVisible();
				}

				ScrollItemPattern scrollItemPattern = TryGetCurrentPattern<ScrollItemPattern>(ScrollItemPattern.Pattern);

				// The clickable branch always returns true, because TryScrollIntoView echoes its
				// isPartlyVisible argument.
				if(IsClickable())
				{
					return TryScrollIntoView(scrollItemPattern, true);
				}
				else
				{
					UiaFlavorElement parent = Parent;

					if(parent != null)
					{
						if(object.Equals(parent.ControlType, ControlType.TabItem))
						{
							SelectionItemPattern selectionItemPattern = parent.TryGetCurrentPattern<SelectionItemPattern>(SelectionItemPattern.Pattern);

							if(selectionItemPattern != null)
							{
								selectionItemPattern.Select();

								if(IsClickable())
								{
									return true;
								}
							}
						}

						ExpandCollapsePattern expandCollapsePattern = parent.TryGetCurrentPattern<ExpandCollapsePattern>(ExpandCollapsePattern.Pattern);

						if(expandCollapsePattern != null)
						{
							expandCollapsePattern.Expand();

							if(IsClickable())
							{
								return true;
							}
						}
					}

					return TryScrollIntoView(scrollItemPattern, false);
				}
			}
			catch(Exception e)
			{
				HandleException(e);
				return false;
			}
		}

		public override void Focus()
		{
			try
			{
				RealizeVirtualItem(true);
				UiElement.SetFocus();
			}
			catch(Exception e)
			{
				HandleException(e);
			}
		}

		/// <summary>
		/// Hit-tests the screen point and returns the chain from just below this element down to
		/// the hit element, outermost first. A failed hit test gives an empty list. A hit element
		/// outside this element's subtree gives null, because the upward walk reaches the root
		/// without meeting this element.
		/// </summary>
		public override LinkedList<FlavorElement> GetChildLineageFromPoint(Point screenLocation, out FindRefineMode refineMode)
		{
			refineMode = FindRefineMode.None;

			AutomationElement element;

			try
			{
				element = AutomationElement.FromPoint(new System.Windows.Point(screenLocation.X, screenLocation.Y));
			}
			catch(Exception ex)
			{
				logger.Warn(new NLog.LogMessageGenerator(() => $"FromPoint failed for screen location '{screenLocation}'. {ex}"));
				element = null;
			}

			if(element == null)
			{
				return new LinkedList<FlavorElement>();
			}

			LinkedList<FlavorElement> lineage = new LinkedList<FlavorElement>();
			UiaFlavorElement uiaFlavorElement = new UiaFlavorElement(element, topLevelAncestor);
			var controlType = uiaFlavorElement.ControlType;

			// The hit menu item or separator is returned alone, without walking its ancestors.
			if(object.Equals(controlType, ControlType.MenuItem) ||
				object.Equals(controlType, ControlType.Separator))
			{
				// Win32 menus are represented differently in UIA than in the native API.
				lineage.AddFirst(uiaFlavorElement);
			}
			else
			{
				// IsEqual marks where the walk stops; this element itself is never added to the
				// lineage.
				while(!IsEqual(uiaFlavorElement))
				{
					lineage.AddFirst(uiaFlavorElement);
					uiaFlavorElement = uiaFlavorElement.Parent;

					if(uiaFlavorElement == null)
					{
						if(topLevelAncestor is SystemWinAppFlavorElement)
						{
							refineMode = FindRefineMode.None;
						}

						return null;
					}
				}
			}

			return lineage;
		}

		/// <summary>
		/// The role comes from the class name first and otherwise from the control type and parent
		/// role. GetCapabilities also caches the item-container and virtualized-item patterns as a
		/// side effect, so this must run before Children or RealizeVirtualItem can use them.
		/// </summary>
		public override void GetElementCapabilities(Element parent, out Role role, out string[] capabilities, out string preferredCap)
		{
			string className = ClassName;

			if(className == RootClassname)
			{
				role = Role.Host;
			}
			else if(className == DesktopClassname)
			{
				role = Role.Desktop;
			}
			else if(parent != null && parent.Role == Role.Host && className == Win32Flavor.WinUiCoreWindowClassname)
			{
				// CoreWindow of UWP and WinUI3 apps as top-level window
				role = Role.Form;
			}
			else
			{
				role = MapControlType(ControlType, parent);
			}

			capabilities = GetCapabilities(UiElement);
			preferredCap = null;
		}

		public object GetPropertyValue(System.Windows.Automation.AutomationProperty property)
		{
			object value = null;

			try
			{
				// With ignoreDefaultValue true, UIA returns the NotSupported sentinel instead of a
				// default value, so callers can tell a missing property from a real one.
				value = UiElement.GetCurrentPropertyValue(property, true);

				if(value == AutomationElement.NotSupported)
				{
					// Both an unsupported property and a failed read end as null, so callers can't
					// tell them apart.
					value = null;
				}
			}
			catch(Exception e)
			{
				HandleException(e);
			}

			return value;
		}

		internal static AutomationElement UiaElementFromHandle(IntPtr handle, bool checkMsgProcessing)
		{
			if(handle != IntPtr.Zero)
			{
				try
				{
					// When checkMsgProcessing is set, a window that isn't processing messages gets
					// null instead of a FromHandle call.
					if(!checkMsgProcessing || Win32.IsWindowProcessingMessages(handle))
					{
						return AutomationElement.FromHandle(handle);
					}
				}
				catch(System.Threading.ThreadAbortException taex)
				{
					logger.Warn(new NLog.LogMessageGenerator(() => $"FromHandle failed for handle '{handle}'. {taex}"));
				}
				catch(Exception ex)
				{
					logger.Warn(new NLog.LogMessageGenerator(() => $"FromHandle failed for handle '{handle}'. {ex}"));
				}
			}

			return null;
		}

		/// <summary>
		/// Returns true when a decision was made. The out value is then the replacement, or null to
		/// mean "don't replace", as for filtered top-level classes or top-level shell windows.
		/// False means no UIA window corresponds to the candidate.
		/// </summary>
		internal static bool GetReplacement(Element replaceCandidate, out UiaFlavorElement wpfFlavorElement)
		{
			Win32FlavorElement win32FlavorElement = replaceCandidate.FlavorElement.AsEquivalentWin32FlavorElement();

			if(win32FlavorElement != null)
			{
				if(WinAppFlavorElement.FILTERED_TOPLEVEL_CLASSNAMES.Contains(win32FlavorElement.ClassName) && IsTopLevel(replaceCandidate))
				{
					// Do not match against top level elements with filtered class names.
					wpfFlavorElement = null;
					return true;
				}

				UiaWindowFlavorElement windowFlavorElement;

				if(FromWin32FlavorElement(win32FlavorElement, out windowFlavorElement))
				{
					wpfFlavorElement = windowFlavorElement;

					if(wpfFlavorElement != null)
					{
						string wpfClassName = wpfFlavorElement.ClassName;

						if(wpfClassName == PopupClassname)
						{
							// A WPF popup is replaced by its first ToolTip or Menu child. With no
							// such child it becomes null when it is a top-level drop-down of a
							// process that has an equivalent window; otherwise the popup window
							// itself is kept.
							bool topLevelDropDown = IsTopLevel(replaceCandidate) && HasEquivalentWindowElement(win32FlavorElement.ProcessId);
							UiaFlavorElement popupChild = GetTopLevelChild(wpfFlavorElement.Children);

							if(popupChild != null || topLevelDropDown)
							{
								wpfFlavorElement = popupChild;
							}
						}
						else if(WinAppFlavorElement.WINAPP_SHELL_CLASSNAMES.Contains(wpfClassName))
						{
							// The WInAppFlavor does not "see" WPF elements and must be replaced
							if(IsTopLevel(replaceCandidate))
							{
								wpfFlavorElement = null;
							}
						}
					}

					return true;
				}
			}

			wpfFlavorElement = null;
			return false;
		}

		/// <summary>
		/// True when the process's first non-popup top-level UIA element has framework "WPF" and a
		/// Popup child.
		/// </summary>
		internal static bool HasEquivalentWindowElement(int processId)
		{
			var workaround =
				AutomationElement.RootElement.FindFirst(TreeScope.Children,
					new AndCondition(
						new PropertyCondition(AutomationElement.ProcessIdProperty, processId),
						new NotCondition(popupClassNameCondition)
					));

			return workaround != null && new UiaFlavorElement(workaround, null).FrameworkId == "WPF" &&
				workaround.FindFirst(TreeScope.Children, popupClassNameCondition) != null;
		}

		internal bool HasClickablePoint()
		{
			bool value = false;

			try
			{
				System.Windows.Point point;
				value = UiElement.TryGetClickablePoint(out point);
			}
			catch(Exception e)
			{
				HandleException(e);
			}

			return value;
		}

		internal virtual FlavorElement CreateWin32HelperImpl()
		{
			FlavorElement win32Helper = null;
			object handle = GetPropertyValue(AutomationElement.NativeWindowHandleProperty);

			if(handle != null)
			{
				// This might return an undesirable WPF HwndWrapper element, but we check this where appropriate.
				win32Helper = new Win32FlavorElement(new IntPtr((int)handle));
			}

			return win32Helper;
		}

		protected override object[] GetRuntimeTokenValues()
		{
			// The equality helper makes two wrappers around the same UIA element produce equal
			// runtime tokens.
			return new object[] { new AutomationElementEqualityHelper(this) };
		}

		/// <summary>
		/// Marks the wrapper invalid on ElementNotAvailableException and wraps that exception;
		/// every exception is logged at trace level and returned, and the caller decides whether to
		/// throw it.
		/// </summary>
		protected Exception HandleException(Exception ex)
		{
			if(ex is ElementNotAvailableException)
			{
				valid = false;
				ex = new RanorexException("Element is not valid.", ex);
			}

			logger.Trace(new NLog.LogMessageGenerator(() => $"HandleException: {ex}"));
			return ex;
		}

		/// <summary>
		/// Recognizes four window kinds: an HwndWrapper-prefixed class reporting framework "WPF",
		/// anything WinAppFlavorElement.Create accepts, the Windows 11 context menu reporting
		/// "XAML", and, when the flavor option is on, the "#32768" class reporting "Win32".
		/// Anything else gives false with a null window.
		/// </summary>
		private static bool FromWin32FlavorElement(Win32FlavorElement candidate,
			out UiaWindowFlavorElement windowFlavorElement)
		{
			IntPtr candidateHandle = candidate.Handle;
			string candidateClassName = candidate.ClassName;

			if(candidateClassName.StartsWith(WpfClassname, StringComparison.OrdinalIgnoreCase))
			{
				AutomationElement element = UiaElementFromHandle(candidateHandle, true);

				if(element != null)
				{
					UiaWindowFlavorElement wpfWindowFlav = new UiaWindowFlavorElement(element, candidate);

					if(wpfWindowFlav.FrameworkId == "WPF")
					{
						windowFlavorElement = wpfWindowFlav;
						return true;
					}
				}
			}
			else if(WinAppFlavorElement.Create(candidate, candidateClassName,
				out ImmersiveWindowFlavorElement uwpWindowFlav))
			{
				windowFlavorElement = uwpWindowFlav;
				return true;
			}
			else if(candidateClassName == Win11ContextMenuClassname)
			{
				AutomationElement element = UiaElementFromHandle(candidateHandle, true);

				if(element != null)
				{
					UiaWindowFlavorElement wpfWindowFlav = new UiaWindowFlavorElement(element, candidate);

					if(wpfWindowFlav.FrameworkId == "XAML")
					{
						windowFlavorElement = wpfWindowFlav;
						return true;
					}
				}
			}
			else if((UiaFlavor.Instance.ForceRecognitionOfContextMenusWithUIAPlugin) && (candidateClassName == "#32768"))
			{
				AutomationElement element = UiaElementFromHandle(candidateHandle, true);

				if(element != null)
				{
					UiaWindowFlavorElement wpfWindowFlav = new UiaWindowFlavorElement(element, candidate);

					if(wpfWindowFlav.FrameworkId == "Win32")
					{
						windowFlavorElement = wpfWindowFlav;
						return true;
					}
				}
			}

			windowFlavorElement = null;
			return false;
		}

		private static bool IsTopLevel(Element element)
		{
			Element parent = element.Parent;
			// Top level means the direct parent has Role.Host; an element without a parent is not
			// top level.
			return parent != null && parent.Role == Role.Host;
		}

		/// <summary>
		/// Returns the first ToolTip or Menu child, or null when there is none.
		/// </summary>
		private static UiaFlavorElement GetTopLevelChild(IList<UiaFlavorElement> children)
		{
			if(children.Count > 0)
			{
				foreach(UiaFlavorElement child in children)
				{
					if(object.Equals(child.ControlType, ControlType.ToolTip) || object.Equals(child.ControlType, ControlType.Menu))
					{
						return child;
					}
				}
			}

			return null;
		}

		private static bool AlmostEmpty(Point p)
		{
			// Offsets within 2 pixels on both axes count as no scroll needed, e.g. (1, -2) is
			// almost empty but (3, 0) is not.
			return Math.Abs(p.X) <= 2 && Math.Abs(p.Y) <= 2;
		}

		private static CacheRequest CreateCapabilitiesCacheRequest()
		{
			CacheRequest request = new CacheRequest()
			{
				AutomationElementMode = AutomationElementMode.None,
				TreeScope = TreeScope.Element,
				TreeFilter = System.Windows.Automation.Automation.RawViewCondition
			};

			request.Add(InvokePattern.Pattern);
			request.Add(TogglePattern.Pattern);
			request.Add(RangeValuePattern.Pattern);
			request.Add(ValuePattern.Pattern);
			request.Add(ItemContainerPattern.Pattern);
			request.Add(VirtualizedItemPattern.Pattern);
			return request;
		}

		private AutomationElement GetNextItemContainerItem(AutomationElement current)
		{
			// With no property to match, FindItemByProperty returns the item after current, or the
			// first item when current is null, and null past the end.
			return itemContainer.FindItemByProperty(current, null, null);
		}

		private void RealizeVirtualItem(bool force)
		{
			if(virtualizedItem != null)
			{
				// force is used by actions; without it, realization follows the flavor setting and
				// skips Start menu items.
				if(force || ForceVirtualItemRealizationByDefault())
				{
					virtualizedItem.Realize();
				}
			}
		}

		private bool ForceVirtualItemRealizationByDefault()
		{
			// Virtualized item realization is skipped for Start menu items.
			return UiaFlavor.Instance.ForceVirtualItemRealization && !SystemWinAppFlavorElement.IsStartMenuItem(this);
		}

		/// <summary>
		/// Returns isPartlyVisible unchanged, except that it returns true early when
		/// ScrollItemPattern made the element clickable. Every ancestor with ScrollPattern is then
		/// nudged so the element lies inside it.
		/// </summary>
		private bool TryScrollIntoView(ScrollItemPattern scrollItemPattern, bool isPartlyVisible)
		{
			// The ScrollItemPattern is only used when the element is not partly visible.
			if(scrollItemPattern != null && !isPartlyVisible)
			{
				scrollItemPattern.ScrollIntoView();

				if(IsClickable())
				{
					return true;
				}
			}

			// Scrolling into view in relevant scroll containers.
			UiaFlavorElement child = this;
			UiaFlavorElement parent;

			do
			{
				parent = child.Parent;

				if(parent == null)
				{
					break;
				}

				// A scroll bar child is not scrolled within its own parent's scroll container.
				if(!object.Equals(child.ControlType, ControlType.ScrollBar))
				{
					ScrollPattern scrollPattern = parent.TryGetCurrentPattern<ScrollPattern>(ScrollPattern.Pattern);

					if(scrollPattern != null)
					{
						// This element's rectangle is read again for each ancestor, so it includes
						// the scrolling already done further down.
						Rectangle elementRectangle = ElementRectangle;
						Rectangle parentRectangle = parent.ElementRectangle;
						ScrollPattern.ScrollPatternInformation scrollPatternInfo = scrollPattern.Current;

						if(scrollPatternInfo.HorizontallyScrollable)
						{
							parentRectangle.Width -= SystemInformation.HorizontalScrollBarHeight;
						}

						if(scrollPatternInfo.VerticallyScrollable)
						{
							parentRectangle.Height -= SystemInformation.VerticalScrollBarWidth;
						}

						Point ensureVisibleScrollPixels = Geometry.CalculateEnsureVisibleScrollPixels(parentRectangle,
							elementRectangle, false);

						if(!AlmostEmpty(ensureVisibleScrollPixels))
						{
							try
							{
								// Converts the pixel offset into a percent change: pixels times
								// view size over the hidden width. Example: 40 px, view size 50 %,
								// viewport 200 px gives 40 * 50 / (200 * 0.5) = 20, so 0 % becomes
								// 20 %.
								scrollPattern.SetScrollPercent(
									scrollPatternInfo.HorizontalScrollPercent +
										ensureVisibleScrollPixels.X * scrollPatternInfo.HorizontalViewSize /
										(parentRectangle.Width * (1 - scrollPatternInfo.HorizontalViewSize / 100)),
									scrollPatternInfo.VerticalScrollPercent +
										ensureVisibleScrollPixels.Y * scrollPatternInfo.VerticalViewSize /
										(parentRectangle.Height * (1 - scrollPatternInfo.VerticalViewSize / 100))
								);
							}
							catch(Exception ex)
							{
								// A failed scroll is only logged, and the walk continues with the
								// next ancestor.
								logger.Warn(new NLog.LogMessageGenerator(() => $"Failed to SetScrollPercent using ScrollPattern. {ex}"));
							}
						}
					}
				}

				child = parent;
			} while(parent != null);

			return isPartlyVisible;
		}

		private bool IsClickable()
		{
			bool isClickable = HasClickablePoint();

			System.Windows.Automation.ControlType referenceAncestorControlType = null;

			// && binds tighter than ||: clickable container items and any Image or ScrollBar get
			// the geometric test. When isClickable is false, IsContainerItem is skipped, so the
			// reference type stays null and only the direct parent is tested.
			if(isClickable && IsContainerItem(out referenceAncestorControlType) || IsClickablePointUnreliable())
			{
				isClickable = IsGeometricallyInsideParent(referenceAncestorControlType, isClickable);
			}

			return isClickable;
		}

		private bool IsGeometricallyInsideParent(System.Windows.Automation.ControlType referenceAncestorControlType)
		{
			return IsGeometricallyInsideParent(referenceAncestorControlType, true);
		}

		/// <summary>
		/// Walks up to the nearest ancestor of the reference type, or just the direct parent when
		/// the type is null. The element counts as inside when its rectangle intersects that
		/// ancestor's, true when no such ancestor exists, and returnValueIfComboBoxParent under a
		/// ComboBox.
		/// </summary>
		private bool IsGeometricallyInsideParent(System.Windows.Automation.ControlType referenceAncestorControlType, bool returnValueIfComboBoxParent)
		{
			bool isVisible = true;
			UiaFlavorElement parent = Parent;
			System.Windows.Automation.ControlType parentControlType = null;

			while(referenceAncestorControlType != null && parent != null && !object.Equals(parentControlType = parent.ControlType, referenceAncestorControlType))
			{
				parent = parent.Parent;
			}

			if(parent != null)
			{
				// Listed items within a combo box might be incorrectly reported as to be located within the combo box.
				if(!object.Equals(parentControlType ?? parent.ControlType, ControlType.ComboBox))
				{
					isVisible = parent.ElementRectangle.IntersectsWith(ElementRectangle);
				}
				else
				{
					isVisible = returnValueIfComboBoxParent;
				}
			}

			return isVisible;
		}

		/// <summary>
		/// DataItem and HeaderItem count as container items but get no reference type, so only
		/// their direct parent is used.
		/// </summary>
		private bool IsContainerItem(out System.Windows.Automation.ControlType referenceAncestorControlType)
		{
			System.Windows.Automation.ControlType controlType = ControlType;

			if(object.Equals(controlType, ControlType.TreeItem))
			{
				referenceAncestorControlType = ControlType.Tree;
			}
			else if(object.Equals(controlType, ControlType.ListItem))
			{
				referenceAncestorControlType = ControlType.List;
			}
			else
			{
				referenceAncestorControlType = null;
			}

			return object.Equals(controlType, ControlType.DataItem) ||
				object.Equals(controlType, ControlType.HeaderItem) ||
				object.Equals(controlType, ControlType.ListItem) ||
				object.Equals(controlType, ControlType.TreeItem);
		}

		private bool IsClickablePointUnreliable()
		{
			System.Windows.Automation.ControlType controlType = ControlType;

			return object.Equals(controlType, ControlType.Image) ||
				object.Equals(controlType, ControlType.ScrollBar);
		}

		/// <summary>
		/// Uses only the first range when there are several selections; null without a text pattern
		/// or selection.
		/// </summary>
		private TextPatternRange GetSelectedTextPatternRange()
		{
			TextPatternRange range = null;
			var textPattern = GetTextPattern();

			if(textPattern != null)
			{
				var selection = textPattern.GetSelection();

				if(selection != null && selection.Length > 0)
				{
					range = selection[0];
				}
			}

			return range;
		}

		private UiaFlavorElement FindFirst(TreeScope scope, System.Windows.Automation.Condition condition)
		{
			UiaFlavorElement element = null;

			try
			{
				AutomationElement result = UiElement.FindFirst(scope, condition);

				if(result != null)
				{
					element = new UiaFlavorElement(result, topLevelAncestor);
				}
			}
			catch(Exception e)
			{
				HandleException(e);
			}

			return element;
		}

		/// <summary>
		/// A Win32 helper exists only when the "win32" flavor is registered and enabled and the
		/// element has a native handle.
		/// </summary>
		private FlavorElement CreateWin32Helper()
		{
			FlavorElement win32Helper = null;
			Flavor win32Flavor;

			if(ElementEngine.Instance.Flavors.TryGetValue("win32", out win32Flavor) && win32Flavor.Enabled)
			{
				win32Helper = CreateWin32HelperImpl();
			}

			return win32Helper;
		}

		// We can't use Element.Children to create accurate indices (because of filtered elements).
		private int ComputeElementIndex()
		{
			var controlType = ControlType;
			var sibling = this;
			int index = 0;

			while((sibling = sibling.PreviousSibling) != null)
			{
				if(object.Equals(sibling.ControlType, controlType))
				{
					++index;
				}
			}

			return index;
		}

		private object ComputeHeaderItemIndex(Element element, Role parentRole)
		{
			// -1 unless the parent's role is the expected one.
			object index = -1;
			Element parent = element.Parent;

			if(parent != null && parent.Role == parentRole)
			{
				// If the element parent's role is different, we can't compute the index reliably.
				index = ComputeElementIndex();
			}

			return index;
		}

		// This depends on the search tree so we can't use the proper Children mechanism.
		private UiaFlavorElement FindElementByIndex(int index, System.Windows.Automation.ControlType controlType)
		{
			UiaFlavorElement element = null;
			UiaFlavorElement child = FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.ControlTypeProperty, controlType));

			if(child != null)
			{
				int counter = 0;

				while(counter < index)
				{
					child = child.NextSibling;

					if(child == null)
					{
						break;
					}

					if(object.Equals(child.ControlType, controlType))
					{
						++counter;
					}
				}

				if(counter == index)
				{
					element = child;
				}
			}

			return element;
		}

		/// <summary>
		/// Compares Name exactly and case-sensitively from the first descendant of the type along
		/// its siblings; because Name turns "" into null, searching for empty text never matches.
		/// </summary>
		private UiaFlavorElement FindElementByName(string name, System.Windows.Automation.ControlType controlType)
		{
			UiaFlavorElement element = null;
			UiaFlavorElement child = FindFirst(TreeScope.Descendants, new PropertyCondition(AutomationElement.ControlTypeProperty, controlType));

			while(child != null)
			{
				if(object.Equals(child.ControlType, controlType) &&
					child.Name == name)
				{
					element = child;
					break;
				}

				child = child.NextSibling;
			}

			return element;
		}

		private void DeselectAllItems()
		{
			SelectionPattern.SelectionPatternInformation selectionPatternInformation = GetPattern<SelectionPattern>(SelectionPattern.Pattern).Current;

			// Throws before removing anything when the control requires a selection, so the
			// selection is left intact.
			if(selectionPatternInformation.IsSelectionRequired)
			{
				throw new RanorexException("At least one item is required to be selected.");
			}

			AutomationElement[] selection = selectionPatternInformation.GetSelection();

			if(selection != null)
			{
				foreach(AutomationElement element in selection)
				{
					UiaFlavorElement listItem = new UiaFlavorElement(element, topLevelAncestor);
					// The proper way would be to click the item while holding down the Ctrl key.
					listItem.GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern).RemoveFromSelection();
				}
			}
		}

		private void SelectItemByIndex(int index)
		{
			// -1 is the only index that clears; the index -1 is also what GetAttributeValue
			// reports for no selection.
			if(index == -1)
			{
				DeselectAllItems();
				return;
			}

			UiaFlavorElement child = FindElementByIndex(index, ControlType.ListItem);

			if(child == null)
			{
				throw new RanorexException("Could not find item with index '" + index + "'.");
			}

			// The proper way would be to click the item.
			child.GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Select();
		}

		private void SelectItemByText(string text)
		{
			// null clears the selection, matching the null that GetAttributeValue returns for no
			// selected item text.
			if(text == null)
			{
				DeselectAllItems();
				return;
			}

			UiaFlavorElement child = FindElementByName(text, ControlType.ListItem);

			if(child == null)
			{
				throw new RanorexException("Could not find item with text '" + text + "'.");
			}

			// The proper way would be to click the item.
			child.GetPattern<SelectionItemPattern>(SelectionItemPattern.Pattern).Select();
		}

		private void SetToggleState(ToggleState value)
		{
			var togglePattern = GetPattern<TogglePattern>(TogglePattern.Pattern);

			// Work around broken Toggle behaviour for ListView checkbox items.
			for(int i = 0; true; ++i)
			{
				var state = GetPropertyValue(TogglePattern.ToggleStateProperty);

				if(state != null && (ToggleState)state == value)
				{
					break;
				}
				else if(i > 2)
				{
					throw new RanorexException("Could not set toggle state to '" + value + "'.");
				}

				togglePattern.Toggle();
			}
		}

		private TextPattern GetTextPattern()
		{
			// Checks the availability property first so elements without a text pattern give null
			// instead of an exception from GetCurrentPattern.
			bool isAvailable = (bool?)GetPropertyValue(AutomationElement.IsTextPatternAvailableProperty) ?? false;
			TextPattern pattern = null;

			if(isAvailable)
			{
				pattern = UiElement.GetCurrentPattern(TextPattern.Pattern) as TextPattern;
			}

			return pattern;
		}

		/// <summary>
		/// Elements supporting GridItem under a Table, Row or Column become Cells whatever their
		/// control type. DataItem roles follow the parent, and Header uses orientation: vertical
		/// becomes Column and anything else Row. A Slider without RangeValue but with Selection
		/// becomes a List. Unlisted types map to Unknown.
		/// </summary>
		private Role MapControlType(System.Windows.Automation.ControlType controlType, Element parent)
		{
			if(parent != null)
			{
				if(parent.Role == Role.Table || parent.Role == Role.Row || parent.Role == Role.Column)
				{
					if((bool?)GetPropertyValue(AutomationElement.IsGridItemPatternAvailableProperty) ?? false)
					{
						return Role.Cell;
					}
				}
			}

			Role role;

			if(object.Equals(controlType, ControlType.Button))
			{
				role = Role.Button;
			}
			else if(object.Equals(controlType, ControlType.Calendar))
			{
				role = Role.DateTime;
			}
			else if(object.Equals(controlType, ControlType.CheckBox))
			{
				role = Role.CheckBox;
			}
			else if(object.Equals(controlType, ControlType.ComboBox))
			{
				role = Role.ComboBox;
			}
			else if(object.Equals(controlType, ControlType.Custom))
			{
				role = Role.Unknown;
			}
			else if(object.Equals(controlType, ControlType.DataGrid))
			{
				role = Role.Table;
			}
			else if(object.Equals(controlType, ControlType.DataItem))
			{
				if(parent != null)
				{
					Role parentRole = parent.Role;

					if(parentRole == Role.Tree)
					{
						role = Role.TreeItem;
					}
					else if(parentRole == Role.List)
					{
						role = Role.ListItem;
					}
					else if(parentRole == Role.Table)
					{
						// Read from this item rather than its table; when unsupported it is null
						// and the item becomes a Row.
						RowOrColumnMajor? designated = (RowOrColumnMajor?)GetPropertyValue(TablePattern.RowOrColumnMajorProperty);
						role = designated != null && (RowOrColumnMajor)designated == RowOrColumnMajor.ColumnMajor ? Role.Column : Role.Row;
					}
					else
					{
						// We can't effectively determine the role of an unknown parent, so 'Cell' is a no go.
						role = Role.Unknown;
					}
				}
				else
				{
					role = Role.Unknown;
				}
			}
			else if(object.Equals(controlType, ControlType.Document))
			{
				role = Role.Text;
			}
			else if(object.Equals(controlType, ControlType.Edit))
			{
				role = Role.Text;
			}
			else if(object.Equals(controlType, ControlType.Group))
			{
				role = Role.Container;
			}
			else if(object.Equals(controlType, ControlType.Header))
			{
				object orientation = GetPropertyValue(AutomationElement.OrientationProperty);

				if(orientation != null && (OrientationType)orientation == OrientationType.Vertical)
				{
					role = Role.Column;
				}
				else
				{
					role = Role.Row;
				}
			}
			else if(object.Equals(controlType, ControlType.HeaderItem))
			{
				role = Role.Cell;
			}
			else if(object.Equals(controlType, ControlType.Hyperlink))
			{
				role = Role.Link;
			}
			else if(object.Equals(controlType, ControlType.Image))
			{
				role = Role.Picture;
			}
			else if(object.Equals(controlType, ControlType.List))
			{
				role = Role.List;
			}
			else if(object.Equals(controlType, ControlType.ListItem))
			{
				role = Role.ListItem;
			}
			else if(object.Equals(controlType, ControlType.Menu))
			{
				role = Role.ContextMenu;
			}
			else if(object.Equals(controlType, ControlType.MenuBar))
			{
				role = Role.MenuBar;
			}
			else if(object.Equals(controlType, ControlType.MenuItem))
			{
				role = Role.MenuItem;
			}
			else if(object.Equals(controlType, ControlType.Pane))
			{
				role = Role.Container;
			}
			else if(object.Equals(controlType, ControlType.ProgressBar))
			{
				role = Role.ProgressBar;
			}
			else if(object.Equals(controlType, ControlType.RadioButton))
			{
				role = Role.RadioButton;
			}
			else if(object.Equals(controlType, ControlType.ScrollBar))
			{
				role = Role.ScrollBar;
			}
			else if(object.Equals(controlType, ControlType.Separator))
			{
				role = Role.Separator;
			}
			else if(object.Equals(controlType, ControlType.Slider))
			{
				if((bool?)GetPropertyValue(AutomationElement.IsRangeValuePatternAvailableProperty) ?? false)
				{
					role = Role.Slider;
				}
				else if((bool?)GetPropertyValue(AutomationElement.IsSelectionPatternAvailableProperty) ?? false)
				{
					role = Role.List;
				}
				else
				{
					role = Role.Slider;
				}
			}
			else if(object.Equals(controlType, ControlType.Spinner))
			{
				role = Role.Container;
			}
			else if(object.Equals(controlType, ControlType.SplitButton))
			{
				role = Role.Button;
			}
			else if(object.Equals(controlType, ControlType.StatusBar))
			{
				role = Role.StatusBar;
			}
			else if(object.Equals(controlType, ControlType.Tab))
			{
				role = Role.TabPageList;
			}
			else if(object.Equals(controlType, ControlType.TabItem))
			{
				role = Role.TabPage;
			}
			else if(object.Equals(controlType, ControlType.Table))
			{
				role = Role.Table;
			}
			else if(object.Equals(controlType, ControlType.Text))
			{
				role = Role.Text;
			}
			else if(object.Equals(controlType, ControlType.Thumb))
			{
				role = Role.Indicator;
			}
			else if(object.Equals(controlType, ControlType.TitleBar))
			{
				role = Role.TitleBar;
			}
			else if(object.Equals(controlType, ControlType.ToolBar))
			{
				role = Role.ToolBar;
			}
			else if(object.Equals(controlType, ControlType.ToolTip))
			{
				role = Role.ToolTip;
			}
			else if(object.Equals(controlType, ControlType.Tree))
			{
				role = Role.Tree;
			}
			else if(object.Equals(controlType, ControlType.TreeItem))
			{
				role = Role.TreeItem;
			}
			else if(object.Equals(controlType, ControlType.Window))
			{
				role = Role.Form;
			}
			else
			{
				role = Role.Unknown;
			}

			return role;
		}

		private string[] GetCapabilities(AutomationElement cachedElement)
		{
			// The base UIA capability is always first; each supported pattern adds its own
			// capability. Despite the parameter name, current rather than cached patterns are
			// queried.
			var capabilities = new List<string>() { UiaPlugin.UIAutomationCapabilityName };

			try
			{
				object patternObj;

				if(cachedElement.TryGetCurrentPattern(InvokePattern.Pattern, out patternObj))
				{
					capabilities.Add(UiaPlugin.UIAutomationInvokeCapabilityName);
				}

				if(cachedElement.TryGetCurrentPattern(ScrollItemPattern.Pattern, out patternObj))
				{
					capabilities.Add(UiaPlugin.UIAutomationScrollItemCapabilityName);
				}

				if(cachedElement.TryGetCurrentPattern(TogglePattern.Pattern, out patternObj))
				{
					capabilities.Add(UiaPlugin.UIAutomationToggleCapabilityName);
				}

				if(cachedElement.TryGetCurrentPattern(RangeValuePattern.Pattern, out patternObj))
				{
					capabilities.Add(UiaPlugin.UIAutomationRangeValueCapabilityName);
				}

				if(cachedElement.TryGetCurrentPattern(ValuePattern.Pattern, out patternObj))
				{
					capabilities.Add(UiaPlugin.UIAutomationValueCapabilityName);
				}

				// The item container is stored only when the flavor enables it, and it adds no
				// capability name.
				if(UiaFlavor.Instance.UseItemContainerPattern && cachedElement.TryGetCurrentPattern(ItemContainerPattern.Pattern, out patternObj))
				{
					itemContainer = patternObj as ItemContainerPattern;
				}

				if(cachedElement.TryGetCurrentPattern(VirtualizedItemPattern.Pattern, out patternObj))
				{
					if((virtualizedItem = patternObj as VirtualizedItemPattern) != null)
					{
						capabilities.Add(UiaPlugin.UIAutomationVirtualizedItemCapabilityName);
					}
				}
			}
			catch(Exception ex)
			{
				// A failure part way returns the capabilities found so far.
				logger.Trace(new NLog.LogMessageGenerator(() => $"Error :\n{ex.Message}"));
			}

			return capabilities.ToArray();
		}

		/// <summary>
		/// Compares wrappers by their UIA elements; AutomationElement's == compares runtime ids, so
		/// separately fetched references to one element are equal. A failed comparison counts as
		/// unequal, and a failed hash read gives 0.
		/// </summary>
		private class AutomationElementEqualityHelper
		{
			private readonly UiaFlavorElement element;

			public AutomationElementEqualityHelper(UiaFlavorElement element)
			{
				this.element = element;
			}

			public static bool AreEqual(UiaFlavorElement elemA, UiaFlavorElement elemB)
			{
				try
				{
					return elemA.UiElement == elemB.UiElement;
				}
				catch(Exception)
				{
					return false;
				}
			}

			public override bool Equals(object obj)
			{
				AutomationElementEqualityHelper helper = obj as AutomationElementEqualityHelper;

				if(helper == null)
				{
					return false;
				}

				return AreEqual(element, helper.element);
			}

			public override int GetHashCode()
			{
				try
				{
					return element.UiElement.GetHashCode();
				}
				catch(Exception)
				{
					return 0;
				}
			}
		}
	}
}
