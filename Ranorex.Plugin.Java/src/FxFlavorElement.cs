/*
 * Exposes JavaFX scene-graph nodes, reached through a JavaObjectWrapper, as automation elements
 * with a role, attributes, actions and geometry. A static table maps JavaFX class names to roles;
 * MapClassToRole walks the node's class list against it and records the matching class in
 * mappedClazz, which the attribute and action code then compares against to pick class-specific
 * behaviour. InvokeAction, GetAttributeValue and SetAttributeValue branch first on the element's
 * role and then on the attribute or action name, and hand anything unhandled to the base class.
 * Geometry is the node's scene rectangle shifted by the client area of the root container, and
 * EnsureVisible selects tabs, expands titled panes and scrolls enclosing ScrollPanes to bring a
 * node into view.
 */
namespace Ranorex.Plugin
{
	public partial class FxFlavorElement : JavaBaseFlavorElement
	{
		#region Class map

		/// <summary>
		/// Shared by every instance and filled once by the static constructor. Keys are fully
		/// qualified JavaFX class names and are compared exactly; MapClassToRole is its only
		/// reader.
		/// </summary>
		private static readonly System.Collections.Generic.Dictionary<string, Ranorex.Core.Role> classRoleMap;

		#endregion
		
		#region Static construction

		/// <summary>
		/// Runs SetupRoleMap once before the type is first used, so lookups in MapClassToRole never
		/// see an empty map.
		/// </summary>
		static FxFlavorElement()
		{
			// initialize role mapping only once
			classRoleMap = new System.Collections.Generic.Dictionary<string, Ranorex.Core.Role>();
			FxFlavorElement.SetupRoleMap();
		}

		#endregion
		
		#region Construction

		internal FxFlavorElement(JavaObjectWrapper jow, Ranorex.Core.FlavorElement containerFlavorElement, Ranorex.Core.FlavorElement rootContainerFlavorElement) : base(jow, containerFlavorElement, rootContainerFlavorElement)
		{
		}

		#endregion
		
		#region Invoke

		/// <summary>
		/// Handles role-specific actions by calling into the JavaFX node and returns null for each
		/// handled action; any role and name pair not listed here is passed to the base class.
		/// Button press, Link open, RadioButton select and MenuItem select all share the node's
		/// fire method.
		/// </summary>
		public override object InvokeAction(Ranorex.Core.Element element, string name, object[] args)
		{
			if (element.Role == Ranorex.Core.Role.Button) {
				if ((name == "press")) {
					jow.InvokeVoid("fire", new object[0]);
					return null;
				}
			}
			else if (element.Role == Ranorex.Core.Role.Link) {
				if ((name == "open")) {
					jow.InvokeVoid("fire", new object[0]);
					return null;
				}
			}
			else if (element.Role == Ranorex.Core.Role.RadioButton) {
				if ((name == "select")) {
					jow.InvokeVoid("fire", new object[0]);
					return null;
				}
			}
			else if (element.Role == Ranorex.Core.Role.MenuItem) {
				if ((name == "select")) {
					jow.InvokeVoid("fire", new object[0]);
					return null;
				}
			}
			else if (element.Role == Ranorex.Core.Role.TabPage) {
				if ((name == "select")) {
					// The tab header node returns its Tab; a null tab means the action does
					// nothing and still counts as handled.
					var tab = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getTab", new object[0]);
					if ((tab != null)) {
						// The selection model belongs to the container two levels up, reached
						// through containerFlavorElement and then its ContainerFlavorElement; both
						// casts assume those levels are JavaFX elements.
						var selModel = ((Ranorex.Plugin.FxFlavorElement) ((Ranorex.Plugin.FxFlavorElement) this.containerFlavorElement).ContainerFlavorElement).jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]);
						// A RanorexException from setSelectedItem is swallowed so that the select
						// call below still runs and can select the tab on its own.
						try {
							selModel.InvokeVoid("setSelectedItem", new object[] {
										tab});
						}
						catch (Ranorex.RanorexException) {
						}
						selModel.InvokeVoid("select", new object[] {
									tab});
					}
					return null;
				}
			}
			else if (element.Role == Ranorex.Core.Role.Text) {
				if ((name == "select")) {
					// The two arguments are a start offset and a length, in that order.
					Ranorex.Core.FlavorElement.AssertArgumentTypes(new System.Type[] {
								typeof(int),
								typeof(int)}, args);
					// Only these two exact mapped classes support range selection; any other Text
					// element, such as a Label, accepts the action, does nothing and returns null.
					if (((this.mappedClazz == "javafx.scene.control.TextField") 
								|| (this.mappedClazz == "javafx.scene.control.TextInputControl"))) {
						// Converts start and length into the start and end indices that
						// selectRange takes: start 2 with length 3 becomes selectRange(2, 5).
						this.jow.InvokeVoid("selectRange", new object[] {
									((int) (args[0])),
									(((int) (args[1])) 
										+ ((int) (args[0])))});
					}
					return null;
				}
			}
			return base.InvokeAction(element, name, args);
		}
		
		/// <summary>
		/// Exact, case-sensitive membership test against every class name recorded for this node,
		/// not only the one chosen as mappedClazz.
		/// </summary>
		internal bool IsClass(string name)
		{
			return System.Linq.Enumerable.Contains(this.clazzes, name);
		}
		
		/// <summary>
		/// Returned as the TabPage index attribute; this getter only reports whatever value was
		/// last assigned.
		/// </summary>
		internal int ChildIndex { get; set; }
		
		#endregion
		
		#region GetAttributeValue

		/// <summary>
		/// Answers role-specific attributes first. When a role branch does not return, because the
		/// name or the mapped class is not covered, control falls through to the generic name and
		/// styleclass handling for Java elements and finally to the base class.
		/// </summary>
		public override object GetAttributeValue(Ranorex.Core.Element element, string name)
		{
			if (element.Role == Ranorex.Core.Role.Button) {
				#region Button
				if ((name == "pressed")) {
					// Scroll bar end buttons are mapped to Button but always report not pressed;
					// every other button reports its armed state.
					if (((this.mappedClazz == "com.sun.javafx.scene.control.skin.ScrollBarSkin$EndButton") 
								|| (this.mappedClazz == "javafx.scene.control.skin.ScrollBarSkin$EndButton"))) {
						return false;
					}
					return jow.Invoke<bool>("isArmed", new object[0]);
				}
				else {
					if ((name == "text")) {
						return jow.Invoke<string>("getText", new object[0]);
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.CheckBox) {
				#region CheckBox
				if ((name == "checked")) {
					return jow.Invoke<bool>("isSelected", new object[0]);
				}
				else {
					if ((name == "checkstate")) {
						// Builds a Windows Forms CheckState from two flags, with indeterminate
						// taking precedence: indeterminate gives 2 (Indeterminate), otherwise
						// selected gives 1 (Checked) and unselected gives 0 (Unchecked).
						return ((System.Windows.Forms.CheckState) (((jow.Invoke<bool>("isIndeterminate", new object[0]) ? 2 : (jow.Invoke<bool>("isSelected", new object[0]) ? 1 : 0)))));
					}
					else {
						if ((name == "text")) {
							return jow.Invoke<string>("getText", new object[0]);
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.ComboBox) {
				#region ComboBox
				if ((name == "dropdownvisible")) {
					return jow.Invoke<bool>("isShowing", new object[0]);
				}
				else {
					if ((name == "selecteditemindex")) {
						var selModel = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]);
						if ((selModel != null)) {
							return selModel.Invoke<int>("getSelectedIndex", new object[0]);
						}
						// With no selection model the index is reported as -1, the usual
						// no-selection value.
						return -1;
					}
					else {
						if ((name == "selecteditemtext")) {
							// The null-conditional keeps val null when there is no selection
							// model, so this path then returns null.
							var val = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0])
										?.Invoke<object>("getSelectedItem", new object[0]);
							// Wrapped Java objects are turned into text through the control's own
							// converter, so the result matches the text the control shows; values
							// that are not wrapped, or a missing converter, fall back to ToString.
							if ((val is Ranorex.Plugin.JavaObjectWrapper)) {
								var conv = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getConverter", new object[0]);
								if ((conv != null)) {
									return ((string) (conv.InvokeGetSpecialProperty("tostringconverter", new object[] {
													val})[0]));
								}
							}
							if ((val != null)) {
								return val.ToString();
							}
							return null;
						}
						else {
							if ((name == "text")) {
								// Same converter logic as the selected item, but applied to the
								// control's current value, which may differ from the selection.
								var val = jow.Invoke<object>("getValue", new object[0]);
								if ((val is Ranorex.Plugin.JavaObjectWrapper)) {
									var conv = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getConverter", new object[0]);
									if ((conv != null)) {
										return ((string) (conv.InvokeGetSpecialProperty("tostringconverter", new object[] {
														val})[0]));
									}
								}
								if ((val != null)) {
									return val.ToString();
								}
								return null;
							}
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Container) {
				#region Container
				if ((name == "caption")) {
					// Content inside a TabPane takes its caption from the Tab of its parent node;
					// a TitledPane uses its own title; every other container has no caption.
					if (IsParentClass("javafx.scene.control.TabPane")) {
						var tab = GetParentObject().Invoke<Ranorex.Plugin.JavaObjectWrapper>("getTab", new object[0]);
						if ((tab != null)) {
							return tab.Invoke<string>("getText", new object[0]);
						}
						return null;
					}
					else {
						if ((this.mappedClazz == "javafx.scene.control.TitledPane")) {
							return jow.Invoke<string>("getText", new object[0]);
						}
						return null;
					}
				}
				else {
					// Always null for JavaFX containers, so the base class never answers this name
					// for them.
					if ((name == "containertype")) {
						return null;
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.DateTime) {
				#region DateTime
				if ((name == "value")) {
					var val = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getValue", new object[0]);
					// Relies on the value's string form being an ISO date: "2024-03-01" parses to
					// 1 March 2024 at midnight. A DatePicker with no value leaves val null, so
					// this line throws.
					return System.DateTime.ParseExact(val.ToString(), "yyyy-MM-dd", System.Globalization.CultureInfo.InvariantCulture);
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Picture) {
				#region Picture
				if ((name == "accessiblename")) {
					var img = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getImage", new object[0]);
					if ((img != null)) {
						// The image's url field is read directly; images without a string url give
						// no accessible name here and fall through to later handling.
						string url = img.InvokeGetField("url") as string;
						if ((url != null)) {
							// For resources packed in a jar only the path after the first '!' is
							// kept: "jar:file:/app.jar!/icons/ok.png" becomes "/icons/ok.png".
							if ((url.StartsWith("jar:") 
										&& url.Contains("!"))) {
								return url.Split(new char[] {
											'!'})[1];
							}
							return url;
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Link) {
				#region Link
				if ((name == "text")) {
					return this.jow.Invoke<string>("getText", new object[0]);
				}
				else {
					if ((name == "url")) {
						// Always null; the link node's URL is not read.
						return null;
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.List) {
				#region List
				if ((name == "selecteditemindex")) {
					// Unlike the ComboBox branch, this one expects the ListView to have a
					// selection model.
					return jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]).Invoke<int>("getSelectedIndex", new object[0]);
				}
				else {
					if ((name == "selecteditemtext")) {
						var selVal = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]).Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectedItem", new object[0]);
						if ((selVal == null)) {
							return null;
						}
						return selVal.ToString();
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.MenuItem) {
				#region MenuItem
				// Always null for every menu item class.
				if ((name == "image")) {
					return null;
				}
				else {
					// A MenuButton is mapped to MenuItem but has no checked state, so it always
					// reports false.
					if ((this.mappedClazz == "javafx.scene.control.MenuButton")) {
						if ((name == "checked")) {
							return false;
						}
						else {
							if ((name == "text")) {
								return jow.Invoke<string>("getText", new object[0]);
							}
						}
					}
					else {
						if (((this.mappedClazz == "com.sun.javafx.scene.control.skin.ContextMenuContent$MenuItemContainer") 
									|| ((this.mappedClazz == "com.sun.javafx.scene.control.ContextMenuContent$MenuItemContainer") 
									|| (this.mappedClazz == "javafx.scene.control.skin.ContextMenuContent$MenuItemContainer")))) {
							if ((name == "checked")) {
								var si = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getItem", new object[0]);
								// The HasProperty check comes first and short-circuits, so
								// isSelected is only called on items that have a Selected
								// property; other items report false.
								return si.HasProperty("Selected") 
										&& si.Invoke<bool>("isSelected", new object[0]);
							}
							else {
								if ((name == "text")) {
									return jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getItem", new object[0]).Invoke<string>("getText", new object[0]);
								}
							}
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.ProgressBar) {
				#region ProgressBar
				// The range is fixed at 0 to 1, matching JavaFX progress values; a value of 0.25
				// means a quarter done. Values outside that range, such as JavaFX's negative
				// indeterminate progress, are passed through unchanged.
				if ((name == "maxvalue")) {
					return 1d;
				}
				else {
					if ((name == "minvalue")) {
						return 0d;
					}
					else {
						if ((name == "value")) {
							return jow.Invoke<double>("getProgress", new object[0]);
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.RadioButton) {
				#region RadioButton
				if ((name == "checked")) {
					return jow.Invoke<bool>("isSelected", new object[0]);
				}
				else {
					if ((name == "text")) {
						return jow.Invoke<string>("getText", new object[0]);
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.ScrollBar) {
				#region ScrollBar
				if ((name == "maxvalue")) {
					return jow.Invoke<double>("getMax", new object[0]);
				}
				else {
					if ((name == "minvalue")) {
						return jow.Invoke<double>("getMin", new object[0]);
					}
					else {
						if ((name == "pagesize")) {
							return jow.Invoke<double>("getBlockIncrement", new object[0]);
						}
						else {
							if ((name == "style")) {
								// Reads the enum constant's name field from the Orientation value;
								// any name other than the two known ones gives Custom.
								var orientation = ((string) (jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getOrientation", new object[0]).InvokeGetField("name")));
								if ((orientation == "HORIZONTAL")) {
									return Ranorex.Core.Role.ScrollBarStyle.Horizontal;
								}
								else {
									if ((orientation == "VERTICAL")) {
										return Ranorex.Core.Role.ScrollBarStyle.Vertical;
									}
									return Ranorex.Core.Role.ScrollBarStyle.Custom;
								}
							}
							else {
								if ((name == "value")) {
									return jow.Invoke<double>("getValue", new object[0]);
								}
							}
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Slider) {
				#region Slider
				if ((name == "maxvalue")) {
					return jow.Invoke<double>("getMax", new object[0]);
				}
				else {
					if ((name == "minvalue")) {
						return jow.Invoke<double>("getMin", new object[0]);
					}
					else {
						if ((name == "value")) {
							return jow.Invoke<double>("getValue", new object[0]);
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.TabPage) {
				#region TabPage
				if ((name == "image")) {
					return null;
				}
				else {
					if ((name == "index")) {
						return ChildIndex;
					}
					else {
						if ((name == "selected")) {
							var tab = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getTab", new object[0]);
							if ((tab != null)) {
								// A tab counts as selected when the selected item of the
								// grandparent's selection model equals this header's Tab; when
								// nothing is selected, getSelectedItem returns null and the Equals
								// call throws.
								return ((Ranorex.Plugin.FxFlavorElement) ((Ranorex.Plugin.FxFlavorElement) this.containerFlavorElement).ContainerFlavorElement).jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]).Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectedItem", new object[0]).Equals(tab);
							}
							return false;
						}
						else {
							if ((name == "title")) {
								return jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getTab", new object[0]).Invoke<string>("getText", new object[0]);
							}
							else {
								// The Tab's id is used only when it is non-empty; otherwise
								// control falls through to the generic name lookup, which reads
								// the header node's own id.
								if ((name == "name")) {
									var tab = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getTab", new object[0]);
									if ((tab != null)) {
										var id = tab.Invoke<string>("getId", new object[0]);
										if ((!string.IsNullOrEmpty(id))) {
											return id;
										}
									}
								}
							}
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Text) {
				#region Text
				if ((name == "caption")) {
					string val = null;
					// mappedClazz is compared exactly, so Text elements mapped through other keys,
					// such as PasswordField or javafx.scene.text.Text, get no caption; an empty
					// label or prompt text is also reported as null.
					if ((this.mappedClazz == "javafx.scene.control.Label")) {
						val = jow.Invoke<string>("getText", new object[0]);
					}
					else {
						if (((this.mappedClazz == "javafx.scene.control.TextField") 
									|| (this.mappedClazz == "javafx.scene.control.TextInputControl"))) {
							val = jow.Invoke<string>("getPromptText", new object[0]);
						}
					}
					if ((!string.IsNullOrEmpty(val))) {
						return val;
					}
					return null;
				}
				else {
					if ((name == "selectionlength")) {
						int val = 0;
						// Selection attributes only apply to these two mapped classes; every other
						// Text element reports a start and length of 0 and no selected text.
						if (((this.mappedClazz == "javafx.scene.control.TextField") 
									|| (this.mappedClazz == "javafx.scene.control.TextInputControl"))) {
							return jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelection", new object[0]).Invoke<int>("getLength", new object[0]);
						}
						return val;
					}
					else {
						if ((name == "selectionstart")) {
							int val = 0;
							if (((this.mappedClazz == "javafx.scene.control.TextField") 
										|| (this.mappedClazz == "javafx.scene.control.TextInputControl"))) {
								return jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelection", new object[0]).Invoke<int>("getStart", new object[0]);
							}
							return val;
						}
						else {
							if ((name == "selectiontext")) {
								string val = null;
								if (((this.mappedClazz == "javafx.scene.control.TextField") 
											|| (this.mappedClazz == "javafx.scene.control.TextInputControl"))) {
									return jow.Invoke<string>("getSelectedText", new object[0]);
								}
								return val;
							}
							else {
								if ((name == "text")) {
									return this.jow.Invoke<string>("getText", new object[0]);
								}
								else {
									if ((name == "textcolor")) {
										// Colors are always reported as null for JavaFX text.
										return null;
									}
									else {
										if ((name == "backgroundcolor")) {
											return null;
										}
									}
								}
							}
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.ToolTip) {
				#region Tooltip
				if ((name == "text")) {
					return jow.Invoke<string>("getText", new object[0]);
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Cell) {
				#region Cell
				if ((name == "text")) {
					// Only table column headers answer text, isheader and selected here; other
					// cells fall through to the generic handling and the base class for these
					// names.
					if (((this.mappedClazz == "com.sun.javafx.scene.control.skin.TableColumnHeader") 
								|| (this.mappedClazz == "javafx.scene.control.skin.TableColumnHeader"))) {
						return jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getTableColumn", new object[0])
									?.Invoke<string>("getText", new object[0]);
					}
				}
				else {
					if ((name == "isheader")) {
						if (((this.mappedClazz == "com.sun.javafx.scene.control.skin.TableColumnHeader") 
									|| (this.mappedClazz == "javafx.scene.control.skin.TableColumnHeader"))) {
							return true;
						}
					}
					else {
						if ((name == "selected")) {
							if (((this.mappedClazz == "com.sun.javafx.scene.control.skin.TableColumnHeader") 
										|| (this.mappedClazz == "javafx.scene.control.skin.TableColumnHeader"))) {
								return false;
							}
						}
						else {
							// Row and column indices are -1 for every cell, headers and body cells
							// alike.
							if ((name == "rowindex")) {
								return -1;
							}
							else {
								if ((name == "columnindex")) {
									return -1;
								}
							}
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Row) {
				#region Row
				if ((name == "index")) {
					// A table header row reports index -1 and is never selected; other rows fall
					// through.
					if (((this.mappedClazz == "com.sun.javafx.scene.control.skin.TableHeaderRow") 
								|| (this.mappedClazz == "javafx.scene.control.skin.TableHeaderRow"))) {
						return -1;
					}
				}
				else {
					if ((name == "selected")) {
						if (((this.mappedClazz == "com.sun.javafx.scene.control.skin.TableHeaderRow") 
									|| (this.mappedClazz == "javafx.scene.control.skin.TableHeaderRow"))) {
							return false;
						}
					}
				}
				#endregion
			}
			// Generic attributes for every element that reports the javaelement capability, which
			// GetElementCapabilities always grants; name is the node id.
			if(element.HasCapability("javaelement")) {
				if(name == "name") {
					return jow.Invoke<string>("getId", new object[0]);
				}
				else if(name == "styleclass") {
					// An empty style class string is reported as null rather than "".
					var val = jow.InvokeGetSpecialProperty("styleclass", new object[0])[0] as string;
					if(!string.IsNullOrEmpty(val)) {
						return val;
					}
					return null;
				}
			}
			return base.GetAttributeValue(element, name);
		}
		#endregion
		
		#region SetAttributeValue

		/// <summary>
		/// Writes role-specific attributes by calling setters on the JavaFX node, checking the
		/// value's type first; anything not listed here goes to the base class.
		/// </summary>
		public override void SetAttributeValue(Ranorex.Core.Element element, string name, object value)
		{
			if (element.Role == Ranorex.Core.Role.CheckBox) {
				#region CheckBox
				if ((name == "checked")) {
					Ranorex.Core.FlavorElement.AssertArgumentType(typeof(bool), value);
					jow.InvokeVoid("setSelected", new object[] {
								((bool) (value))});
					return;
				}
				else {
					if ((name == "checkstate")) {
						Ranorex.Core.FlavorElement.AssertArgumentType(typeof(System.Windows.Forms.CheckState), value);
						var state = ((System.Windows.Forms.CheckState) (value));
						// Indeterminate is set before selected. Indeterminate gives
						// setIndeterminate(true) then setSelected(false); Checked gives false then
						// true; Unchecked clears both.
						jow.InvokeVoid("setIndeterminate", new object[] {
									(state == System.Windows.Forms.CheckState.Indeterminate)});
						jow.InvokeVoid("setSelected", new object[] {
									(state == System.Windows.Forms.CheckState.Checked)});
						return;
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.ComboBox) {
				#region ComboBox
				if ((name == "selecteditemindex")) {
					Ranorex.Core.FlavorElement.AssertArgumentType(typeof(int), value);
					jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]).InvokeVoid("select", new object[] {
									((int) (value))});
					return;
				}
				else {
					if ((name == "selecteditemtext")) {
						Ranorex.Core.FlavorElement.AssertArgumentType(typeof(string), value);
						// A string value is passed to the selection model's select method as the
						// item to select, so it only matches an item equal to that string.
						jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]).InvokeVoid("select", new object[] {
										((string) (value))});
						return;
					}
					else {
						if ((name == "text")) {
							Ranorex.Core.FlavorElement.AssertArgumentType(typeof(string), value);
							jow.InvokeVoid("setText", new object[] {
										((string) (value))});
							return;
						}
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.DateTime) {
				#region DateTime
				if ((name == "value")) {
					Ranorex.Core.FlavorElement.AssertArgumentType(typeof(System.DateTime), value);
					var dt = ((System.DateTime) (value));
					// The new date is built from the current value, so a DatePicker that has never
					// had a value cannot be set and raises SetAttributeFailedException instead.
					var jValue = jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getValue", new object[0]);
					if ((jValue != null)) {
						// Year is applied before day of year so the day is counted against the
						// target year: for 1 March 2024, withYear(2024) then withDayOfYear(61).
						// Applying day 366 to a non-leap year would fail. Time of day is ignored.
						jValue = jValue.Invoke<Ranorex.Plugin.JavaObjectWrapper>("withYear", new object[] {
										dt.Year});
						jValue = jValue.Invoke<Ranorex.Plugin.JavaObjectWrapper>("withDayOfYear", new object[] {
										dt.DayOfYear});
						jow.InvokeVoid("setValue", new object[] {
									jValue});
						return;
					}
					else {
						throw new Ranorex.SetAttributeFailedException("The datetime value has not been set and cannot be changed.", "value", element);
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.List) {
				#region List
				if ((name == "selecteditemindex")) {
					Ranorex.Core.FlavorElement.AssertArgumentType(typeof(int), value);
					jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]).InvokeVoid("select", new object[] {
									((int) (value))});
					return;
				}
				else {
					if ((name == "selecteditemtext")) {
						Ranorex.Core.FlavorElement.AssertArgumentType(typeof(string), value);
						jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]).InvokeVoid("select", new object[] {
										((string) (value))});
						return;
					}
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.MenuItem) {
				#region MenuItem
				if ((name == "checked")) {
					Ranorex.Core.FlavorElement.AssertArgumentType(typeof(bool), value);
					// Sets selection on the menu item behind the node, not on the node itself.
					jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getItem", new object[0]).InvokeVoid("setSelected", new object[] {
									((bool) (value))});
					return;
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.ScrollBar) {
				#region ScrollBar
				if ((name == "value")) {
					Ranorex.Core.FlavorElement.AssertArgumentType(typeof(double), value);
					jow.InvokeVoid("setValue", new object[] {
								((double) (value))});
					return;
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Slider) {
				#region Slider
				if ((name == "value")) {
					Ranorex.Core.FlavorElement.AssertArgumentType(typeof(double), value);
					jow.InvokeVoid("setValue", new object[] {
								((double) (value))});
					return;
				}
				#endregion
			}
			else if (element.Role == Ranorex.Core.Role.Text) {
				#region Text
				if ((name == "text")) {
					Ranorex.Core.FlavorElement.AssertArgumentType(typeof(string), value);
					jow.InvokeVoid("setText", new object[] {
								((string) (value))});
					return;
				}
				#endregion
			}
			base.SetAttributeValue(element, name, value);
		}
		#endregion
		
		#region Attribute
		/// <summary>
		/// The node rectangle is relative to its window content, so it is shifted by the root
		/// container's client area, taken from its Win32 equivalent when one exists and otherwise
		/// from the AWT root element. Any failure along the way gives Rectangle.Empty.
		/// </summary>
		public override System.Drawing.Rectangle ElementRectangle
		{
			get {
				try {
					var win = this.RootContainerFlavorElement.AsEquivalentWin32FlavorElement();
					var swing = this.RootContainerFlavorElement as Ranorex.Plugin.AwtFlavorElement;
					var clientRect = (win != null) ? win.ElementClientRectangle : swing.ElementRectangle;
					var rect = this.GetNodeRect(this.jow);
					rect.Offset(clientRect.Location);
					return rect;
				}
				catch (System.Exception) {
					return System.Drawing.Rectangle.Empty;
				}
			}
		}
		
		public override bool Enabled
		{
			get {
				try {
					// Inverts isDisabled; if the call fails the element is treated as enabled.
					return !this.jow.Invoke<bool>("isDisabled", new object[0]);
				}
				catch (System.Exception) {
					return true;
				}
			}
		}
		
		public override bool HasFocus
		{
			get {
				try {
					return this.jow.Invoke<bool>("isFocused", new object[0]);
				}
				catch (System.Exception) {
					return false;
				}
			}
		}
		
		public override bool Valid
		{
			get {
				try {
					// Reads the first value returned for the special property "valid"; any
					// failure, including a non-boolean result, reports the element as invalid.
					return (bool)jow.InvokeGetSpecialProperty("valid", new object[0])[0];
				}
				catch (System.Exception) {
					return false;
				}
			}
		}

		public override bool Visible
		{
			get {
				return CalcVisibility(false);
			}
		}

		/// <summary>
		/// Requests geometric search for tree and tree-table elements. Computing this also
		/// refreshes mappedClazz as a side effect.
		/// </summary>
		public override bool ForceGeometricSearchAll {
			get {
				return MapClassToRole(this.clazzes, out this.mappedClazz) == 
					Ranorex.Core.Role.Tree;
			}
		}

		#endregion

		#region Element Capability

		/// <summary>
		/// Resolves the role and stores mappedClazz, which the attribute and action code compares
		/// against; every JavaFX element gets the single capability javaelement and no preferred
		/// capability.
		/// </summary>
		public override void GetElementCapabilities(Ranorex.Core.Element parent, out Ranorex.Core.Role role, out string[] capabilities, out string preferredCap)
		{
			role = this.MapClassToRole(this.clazzes, out this.mappedClazz);
			capabilities = new string[] {
						"javaelement"};
			preferredCap = null;
		}
		#endregion
		
		#region Element Manipulation
		/// <summary>
		/// Tries to reveal the node: selects the tab holding it, expands a titled pane holding it,
		/// then scrolls every enclosing ScrollPane from the nearest outward. Returns false for a
		/// zero-sized node, a ScrollPane without a viewport, or any exception; otherwise true.
		/// </summary>
		public override bool EnsureVisible()
		{
			try {
				if (IsParentClass("javafx.scene.control.TabPane")) {
					var tab = GetParentObject().Invoke<Ranorex.Plugin.JavaObjectWrapper>("getTab", new object[0]);
					// The Tab comes from the parent node, while the selection model comes from the
					// container element, which is expected to be the TabPane.
					if ((tab != null)) {
						((Ranorex.Plugin.FxFlavorElement) (containerFlavorElement)).jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getSelectionModel", new object[0]).InvokeVoid("select", new object[] {
											tab});
					}
				}
				if (IsParentClass("javafx.scene.control.TitledPane")) {
					((Ranorex.Plugin.FxFlavorElement) (containerFlavorElement)).jow.InvokeVoid("setExpanded", new object[] {
										true});
				}
				// Measured once before the walk, so every ScrollPane's scroll offset is computed
				// from the node's position before any scrolling done in this call.
				var elementRect = this.GetNodeRect(this.jow);
				if ((((elementRect.Width == 0) 
								|| (elementRect.Height == 0)))) {
					return false;
				}
				var parent = GetParentObject();
				while ((parent != null)) {
					if (parent.IsClass("javafx.scene.control.ScrollPane")) {
						// find the viewport pane
						var contentChildren = parent.InvokeGetChildren();
						Ranorex.Plugin.JavaObjectWrapper viewportPane = null;
						foreach (var child in contentChildren) {
							if ((child.IsClass("javafx.scene.layout.Pane") 
										&& (FxUtil.GetStyleClass(child) == "viewport"))) {
								viewportPane = child;
								break;
							}
						}
						if ((viewportPane == null)) {
							return false;
						}
						var vpRect = this.GetNodeRect(viewportPane);
						var scrollPixels = Ranorex.Core.Geometry.CalculateEnsureVisibleScrollPixels(vpRect, elementRect);
						var xPixelOffset = scrollPixels.X;
						var yPixelOffset = scrollPixels.Y;
						// Scrolls only when the offset exceeds one pixel and the node is narrower
						// than the viewport; a node wider than the viewport cannot fit on that
						// axis, so it is left alone.
						var xScrollNeeded = (System.Math.Abs(xPixelOffset) > 1) 
									&& (elementRect.Width < vpRect.Width);
						var yScrollNeeded = (System.Math.Abs(yPixelOffset) > 1) 
									&& (elementRect.Height < vpRect.Height);
						// The factor converts pixels into the ScrollPane's relative value: with
						// content 1100 px wide and a viewport 600 px wide the factor is 1/500, so
						// a 250 px offset adds 0.5 to hvalue.
						if ((xScrollNeeded && GetScrollScales(parent, vpRect, out var factorX, out _))) {
							var hRelVal = parent.Invoke<double>("getHvalue", new object[0]);
							parent.InvokeVoid("setHvalue", new object[] {
										((double) ((((factorX * xPixelOffset) 
													+ hRelVal))))});
						}
						if ((yScrollNeeded && GetScrollScales(parent, vpRect, out _, out var factorY))) {
							var vRelVal = parent.Invoke<double>("getVvalue", new object[0]);
							parent.InvokeVoid("setVvalue", new object[] {
										((double) ((((factorY * yPixelOffset) 
													+ vRelVal))))});
						}
					}
					// Walks up through JavaFX parents until getParent returns null, so nested
					// ScrollPanes are each adjusted.
					parent = parent.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getParent", new object[0]);
				}
				return true;
			}
			catch (System.Exception) {
				return false;
			}
		}
		#endregion

		public override void Focus()
		{
			try {
				// Any failure is ignored, so focusing never throws.
				jow.InvokeVoid("requestFocus", new object[0]);
			}
			catch (System.Exception) {
			}
		}

		public override System.Collections.Generic.LinkedList<Ranorex.Core.FlavorElement> GetChildLineageFromPoint(System.Drawing.Point screenLocation, out Ranorex.Core.FindRefineMode refineMode)
		{
			// No child lineage is computed for a screen point; callers always get null with no
			// refine mode.
			refineMode = Ranorex.Core.FindRefineMode.None;
			return null;
		}

		#region Helper
		internal bool IsParentClass(string clazz)
		{
			// False when the container is missing or is not a JavaFX element, as well as when it
			// lacks the class.
			var parentFlavorElement = (this.containerFlavorElement as Ranorex.Plugin.FxFlavorElement);
			return parentFlavorElement != null 
						&& parentFlavorElement.IsClass(clazz);
		}
		
		internal Ranorex.Plugin.JavaObjectWrapper GetParentObject()
		{
			// Returns the JavaFX parent node, which may differ from containerFlavorElement when
			// intermediate nodes are not exposed as elements.
			return jow.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getParent", new object[0]);
		}
		
		protected internal override bool HitTest(System.Drawing.Point localPoint)
		{
			// Javafx hit test has parity to Ranorex despite evaluating transparency, so
			// we can skip all our fallback code for generic hit testing and just return
			// false if a control has been set to mouse transparent.
			if (jow.Invoke<bool>("isMouseTransparent", new object[0])) {
				return false;
			}
			return base.HitTest(localPoint);
		}
		
		/// <summary>
		/// The first entry of clazzes, in the array's own order, that has a map key wins, so that
		/// order decides between a specific key and a broad one such as javafx.scene.Parent. With
		/// no match the role is Unknown and mappedClazz is the first class name; an empty array
		/// throws.
		/// </summary>
		protected Ranorex.Core.Role MapClassToRole(string[] clazzes, out string mappedClazz)
		{
			foreach (string clazz in clazzes) {
				Ranorex.Core.Role role;
				if (FxFlavorElement.classRoleMap.TryGetValue(clazz, out role)) {
					mappedClazz = clazz;
					return role;
				}
			}
			mappedClazz = clazzes[0];
			return Ranorex.Core.Role.Unknown;
		}
		
		private System.Drawing.Rectangle GetNodeRect(Ranorex.Plugin.JavaObjectWrapper node)
		{
			// The branch depends on this element's classes, not on node's, so the same rule is
			// used when measuring a viewport or content node.
			System.Drawing.Rectangle rect;
			// some components don't implement correct visual bounds, only JavaFx Regions have
			// the visual bounds implemented correctly.
			if (this.IsClass("javafx.scene.layout.Region")) {
				var layoutRect = ((System.Drawing.Rectangle) (node.InvokeGetSpecialProperty("layoutrect", new object[0])[0]));
				var transRect = ((System.Drawing.Rectangle) (node.InvokeGetSpecialProperty("rect", new object[0])[0]));
				// The layout rectangle is kept only when it lies fully inside the transformed
				// rectangle; otherwise the transformed one is used.
				rect = transRect.Contains(layoutRect) ? layoutRect : transRect;
			}
			else {
				rect = ((System.Drawing.Rectangle) (node.InvokeGetSpecialProperty("layoutrect", new object[0])[0]));
			}
			return rect;
		}
		
		/// <summary>
		/// Produces per-pixel factors for the relative scroll value, as the inverse of how much
		/// larger the content is than the viewport on each axis. Without content both factors stay
		/// 1 and the method returns false, so no scrolling happens.
		/// </summary>
		private bool GetScrollScales(Ranorex.Plugin.JavaObjectWrapper scrollPanelNode, System.Drawing.Rectangle vpRect, out double sx, out double sy)
		{
			var content = scrollPanelNode.Invoke<Ranorex.Plugin.JavaObjectWrapper>("getContent", new object[0]);
			sx = 1d;
			sy = 1d;
			if ((content == null)) {
				return false;
			}
			var contentRect = this.GetNodeRect(content);
			sx = (1d 
						/ (contentRect.Width - vpRect.Width));
			sy = (1d 
						/ (contentRect.Height - vpRect.Height));
			return true;
		}
		
		/// <summary>
		/// Assignments go through the indexer, so a repeated key would keep its last role. Several
		/// skin classes are listed under both the com.sun.javafx and the javafx.scene.control.skin
		/// package names so that either spelling maps to the same role.
		/// </summary>
		private static void SetupRoleMap()
		{
			FxFlavorElement.classRoleMap["javafx.scene.Parent"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["javafx.scene.chart.Chart"] = Ranorex.Core.Role.Picture;
			FxFlavorElement.classRoleMap["javafx.scene.control.Accordion"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["javafx.scene.control.Button"] = Ranorex.Core.Role.Button;
			FxFlavorElement.classRoleMap["javafx.scene.control.Cell"] = Ranorex.Core.Role.Cell;
			FxFlavorElement.classRoleMap["javafx.scene.control.CheckBox"] = Ranorex.Core.Role.CheckBox;
			FxFlavorElement.classRoleMap["javafx.scene.control.ChoiceBox"] = Ranorex.Core.Role.ComboBox;
			FxFlavorElement.classRoleMap["javafx.scene.control.ComboBox"] = Ranorex.Core.Role.ComboBox;
			FxFlavorElement.classRoleMap["javafx.scene.control.DatePicker"] = Ranorex.Core.Role.DateTime;
			FxFlavorElement.classRoleMap["javafx.scene.control.Hyperlink"] = Ranorex.Core.Role.Link;
			FxFlavorElement.classRoleMap["javafx.scene.control.IndexedCell"] = Ranorex.Core.Role.Cell;
			FxFlavorElement.classRoleMap["javafx.scene.control.Label"] = Ranorex.Core.Role.Text;
			FxFlavorElement.classRoleMap["javafx.scene.control.ListCell"] = Ranorex.Core.Role.ListItem;
			FxFlavorElement.classRoleMap["javafx.scene.control.ListView"] = Ranorex.Core.Role.List;
			FxFlavorElement.classRoleMap["javafx.scene.control.MenuBar"] = Ranorex.Core.Role.MenuBar;
			FxFlavorElement.classRoleMap["javafx.scene.control.PasswordField"] = Ranorex.Core.Role.Text;
			FxFlavorElement.classRoleMap["javafx.scene.control.ProgressBar"] = Ranorex.Core.Role.ProgressBar;
			FxFlavorElement.classRoleMap["javafx.scene.control.ProgressIndicator"] = Ranorex.Core.Role.ProgressBar;
			FxFlavorElement.classRoleMap["javafx.scene.control.RadioButton"] = Ranorex.Core.Role.RadioButton;
			FxFlavorElement.classRoleMap["javafx.scene.control.ScrollBar"] = Ranorex.Core.Role.ScrollBar;
			FxFlavorElement.classRoleMap["javafx.scene.control.ScrollPane"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["javafx.scene.control.Separator"] = Ranorex.Core.Role.Separator;
			FxFlavorElement.classRoleMap["javafx.scene.control.Slider"] = Ranorex.Core.Role.Slider;
			FxFlavorElement.classRoleMap["javafx.scene.control.SplitMenuButton"] = Ranorex.Core.Role.Button;
			FxFlavorElement.classRoleMap["javafx.scene.control.SplitPane"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["javafx.scene.control.TableView"] = Ranorex.Core.Role.Table;
			FxFlavorElement.classRoleMap["javafx.scene.control.TableCell"] = Ranorex.Core.Role.Cell;
			FxFlavorElement.classRoleMap["javafx.scene.control.TableRow"] = Ranorex.Core.Role.Row;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.skin.TableHeaderRow"] = Ranorex.Core.Role.Row;
			FxFlavorElement.classRoleMap["javafx.scene.control.skin.TableHeaderRow"] = Ranorex.Core.Role.Row;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.skin.TableColumnHeader"] = Ranorex.Core.Role.Cell;
			FxFlavorElement.classRoleMap["javafx.scene.control.skin.TableColumnHeader"] = Ranorex.Core.Role.Cell;
			FxFlavorElement.classRoleMap["javafx.scene.control.TextInputControl"] = Ranorex.Core.Role.Text;
			FxFlavorElement.classRoleMap["javafx.scene.control.TextField"] = Ranorex.Core.Role.Text;
			FxFlavorElement.classRoleMap["javafx.scene.control.TitledPane"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["javafx.scene.control.ToggleButton"] = Ranorex.Core.Role.Button;
			FxFlavorElement.classRoleMap["javafx.scene.control.ToolBar"] = Ranorex.Core.Role.ToolBar;
			FxFlavorElement.classRoleMap["javafx.scene.control.TreeTableView"] = Ranorex.Core.Role.Tree;
			FxFlavorElement.classRoleMap["javafx.scene.control.TreeView"] = Ranorex.Core.Role.Tree;
			FxFlavorElement.classRoleMap["javafx.scene.image.ImageView"] = Ranorex.Core.Role.Picture;
			FxFlavorElement.classRoleMap["javafx.scene.layout.Pane"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.skin.TabPaneSkin$TabHeaderArea"] = Ranorex.Core.Role.TabPageList;
			FxFlavorElement.classRoleMap["javafx.scene.control.skin.TabPaneSkin$TabHeaderArea"] = Ranorex.Core.Role.TabPageList;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.skin.TabPaneSkin$TabHeaderSkin"] = Ranorex.Core.Role.TabPage;
			FxFlavorElement.classRoleMap["javafx.scene.control.skin.TabPaneSkin$TabHeaderSkin"] = Ranorex.Core.Role.TabPage;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.skin.SplitPaneSkin$ContentDivider"] = Ranorex.Core.Role.Separator;
			FxFlavorElement.classRoleMap["javafx.scene.control.skin.SplitPaneSkin$ContentDivider"] = Ranorex.Core.Role.Separator;
			FxFlavorElement.classRoleMap["javafx.scene.control.ColorPicker"] = Ranorex.Core.Role.ComboBox;
			FxFlavorElement.classRoleMap["javafx.scene.text.Text"] = Ranorex.Core.Role.Text;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.skin.TitledPaneSkin$TitleRegion"] = Ranorex.Core.Role.TitleBar;
			FxFlavorElement.classRoleMap["javafx.scene.control.skin.TitledPaneSkin$TitleRegion"] = Ranorex.Core.Role.TitleBar;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.skin.ContextMenuContent$MenuItemContainer"] = Ranorex.Core.Role.MenuItem;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.ContextMenuContent$MenuItemContainer"] = Ranorex.Core.Role.MenuItem;
			FxFlavorElement.classRoleMap["javafx.scene.control.skin.ContextMenuContent$MenuItemContainer"] = Ranorex.Core.Role.MenuItem;
			FxFlavorElement.classRoleMap["javafx.scene.control.MenuButton"] = Ranorex.Core.Role.MenuItem;
			FxFlavorElement.classRoleMap["com.sun.javafx.scene.control.skin.ScrollBarSkin$EndButton"] = Ranorex.Core.Role.Button;
			FxFlavorElement.classRoleMap["javafx.scene.control.skin.ScrollBarSkin$EndButton"] = Ranorex.Core.Role.Button;
			FxFlavorElement.classRoleMap["javafx.scene.layout.GridPane"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["javafx.embed.swing.SwingNode"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["javafx.scene.web.WebView"] = Ranorex.Core.Role.Container;
			FxFlavorElement.classRoleMap["javafx.scene.media.MediaView"] = Ranorex.Core.Role.Picture;
			FxFlavorElement.classRoleMap["javafx.scene.shape.Shape"] = Ranorex.Core.Role.Picture;
		}
		#endregion
	}
}
