/*
 * Maps Ranorex roles to fixed lists of lowercase attribute names and hands them out through one
 * shared instance. Lookups go through ItemsOf, which streams the names for a role in the order
 * listed and yields nothing for roles without an entry, such as Decorator or Foreign.
 */
using System;
using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.Tools.Strategies
{
	/// <summary>
	/// Defines attributes for RanorexRoles. The attributes are used
	/// to search for elements as well as to assemble recordings.
	/// </summary>
	internal sealed class RoleAttributeMap
	{
		/// <summary>
		/// Retrieves the single instance of this type.
		/// </summary>
		public static RoleAttributeMap Instance
		{
			get { return instance; }
		}

		/// <summary>
		/// Set by the static initializer, so every read of Instance returns the same map.
		/// </summary>
		private static readonly RoleAttributeMap instance = new RoleAttributeMap();
		/// <summary>
		/// Each role appears once as a key; the arrays never leave this class, because ItemsOf
		/// yields their elements one at a time, so callers cannot change the stored lists.
		/// </summary>
		private readonly Dictionary<RanorexRole, string[]> internalDict = new Dictionary<RanorexRole, string[]>
		{
			{ RanorexRole.Button, new [] { "pressed", "text" } },
			{ RanorexRole.Cell, new [] { "columnindex", "image", "isheader", "rowindex", "selected", "text" } }, 
			{ RanorexRole.CheckBox, new [] { "checked", "checkstate", "text" } }, 
			{ RanorexRole.Column, new [] { "index", "selected", "text" } }, 
			{ RanorexRole.ComboBox, new [] { "dropdownvisible", "selecteditemindex", "selecteditemtext", "text" } }, 
			{ RanorexRole.Container, new [] { "caption", "containertype" } }, 
			{ RanorexRole.DateTime, new [] { "value" } }, 
			{ RanorexRole.Form, new [] { "active", "appicon", "state", "title" } }, 
			{ RanorexRole.Host, new [] { "machinename", "osedition", "osversion", "processarchitecture", "ranorexversion", "remotesession", "runtimeversion", "username", "virtualmachinemanufacturer" } }, 
			{ RanorexRole.Link, new [] { "text", "url" } }, 
			{ RanorexRole.List, new [] { "selecteditemindex", "selecteditemtext" } }, 
			{ RanorexRole.ListItem, new [] { "image", "index", "selected", "text" } }, 
			{ RanorexRole.MenuItem, new [] { "checked", "image", "text" } }, 
			{ RanorexRole.ProgressBar, new [] { "maxvalue", "minvalue", "value" } }, 
			{ RanorexRole.RadioButton, new [] { "checked", "text" } }, 
			{ RanorexRole.Row, new [] { "index", "selected" } }, 
			{ RanorexRole.ScrollBar, new [] { "maxvalue", "minvalue", "pagesize", "style", "value" } }, 
			{ RanorexRole.Slider, new [] { "maxvalue", "minvalue", "value" } }, 
			{ RanorexRole.TabPage, new [] { "image", "index", "selected", "title" } }, 
			{ RanorexRole.Text, new [] { "caption", "selectionlength", "selectionstart", "selectiontext", "text", "textcolor", "backgroundcolor" } }, 
			{ RanorexRole.TitleBar, new [] { "text" } },
			{ RanorexRole.ToolTip, new [] { "text" } }, 
			{ RanorexRole.TreeItem, new [] { "checked", "expanded", "image", "selected", "text" } },
		};

		/// <summary>
		/// Retrieves attributes for a given Ranorex role.
		/// </summary>
		/// <param name="role">The role for which to get attributes.</param>
		/// <returns>It's attributes</returns>
		public IEnumerable<string> ItemsOf(RanorexRole role)
		{
			// Runs lazily, only when the result is enumerated; a role with no entry gives an empty
			// sequence instead of an exception, while ItemsOf(RanorexRole.Button) yields pressed,
			// then text.
			if (internalDict.TryGetValue(role, out string[] v))
			{
				foreach (var item in v) { yield return item; }
			}
		}
	}
}
