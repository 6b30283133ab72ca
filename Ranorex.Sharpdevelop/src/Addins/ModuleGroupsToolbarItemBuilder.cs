/*
 * Builds a toolbar drop-down button that lists every module groups table file with a project;
 * picking an entry opens that file. BuildItems fills the button once from the current tables.
 * Every mouse press on the button rebuilds its drop-down menu and attaches the click handler, so
 * the list follows projects added or removed since. Each menu item's Tag holds the full file name,
 * which DropDownMenu_Click casts back to a string and opens.
 */
using System;
using System.Collections;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using ICSharpCode.Core;
using ICSharpCode.Core.Presentation;
using ICSharpCode.SharpDevelop;
using ICSharpCode.SharpDevelop.Project;
using Ranorex.Sharpdevelop;

namespace Ranorex.Addins
{
	using MenuItem = System.Windows.Controls.MenuItem;

	/// <summary>
	/// Multiple toolbar items for module groups can be useful for navigating to the table
	/// in a different project and opening it without closing the project with the active editor.
	/// </summary>
	class ModuleGroupsToolbarItemBuilder : IToolBarItemBuilder, IMenuItemBuilder, ICSharpCode.Core.ICommand {
		object owner = null;
		ToolBarDropDownButton dropDownButton = null;
		
		public object Owner { get { return owner; }
			set {
				// OwnerChanged is raised only when the owner actually changes. Initialize sets the
				// field directly and raises nothing.
				if(owner != value) {
					owner = value;
					OwnerChanged(this, EventArgs.Empty);
				}
			}
		}
		
		/// <summary>
		/// The empty default delegate lets OwnerChanged be raised without a null check.
		/// </summary>
		public event EventHandler OwnerChanged = delegate {};
		
		public void Initialize(UIElement inputBindingOwner, Codon codon, object owner)
		{
			this.owner = owner;
		}
		
		public System.Collections.ICollection BuildItems(Codon codon, object owner)
		{
			dropDownButton = new ToolBarDropDownButton(codon, owner, GetDropDownItems(), codon.Conditions);
			dropDownButton.ContextMenu = dropDownButton.DropDownMenu;
			// The menu is rebuilt on PreviewMouseDown so it is current before the drop-down opens.
			dropDownButton.PreviewMouseDown += (_, __) => {
				dropDownButton.DropDownMenu = MenuService.CreateContextMenu(GetDropDownItems());
				dropDownButton.DropDownMenu.AddHandler(MenuItem.ClickEvent, new RoutedEventHandler(DropDownMenu_Click));
			};
			return new System.Collections.Generic.List<object>{dropDownButton};
		}
		
		void DropDownMenu_Click(object sender, RoutedEventArgs e) {
			FileService.OpenFile((string)((MenuItem)e.OriginalSource).Tag);
		}

		public void Run() {}

		static ArrayList GetDropDownItems() {
			var res = new ArrayList();
			foreach(FileProjectItem item in RxTestingUtil.ModuleGroupTableFPIs) {
				var project = item.Project;
				// Items without a project are left out. A table "Groups.ext" in project "Alpha"
				// shows as "Groups (Alpha)".
				if(project != null) {
					string moduleGroupsShortName = System.IO.Path.GetFileNameWithoutExtension(item.FileName);
					var menuItem = new MenuItem() {
						Header = moduleGroupsShortName+" ("+project.Name+")",
						Tag = item.FileName
					};
					res.Add(menuItem);
				}
			}
			return res;
		}
	}
}
