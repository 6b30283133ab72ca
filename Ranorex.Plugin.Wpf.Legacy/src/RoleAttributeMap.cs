/*
 * Holds a fixed table of the lower-case attribute names each role exposes and answers whether a
 * role has a given attribute or lists them all. It works like the action table but covers more
 * roles, including CheckBox, ComboBox and Host; roles left out, such as Desktop, Decorator or
 * Unknown, have no attributes.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Ranorex.Plugin.Wpf
{
    internal sealed class RoleAttributeMap
    {
        /// <summary>
        /// Array order is the order ItemsOf yields; most lists are alphabetical, but Text ends with
        /// textcolor then backgroundcolor, so callers should not assume sorting.
        /// </summary>
        private readonly Dictionary<RanorexRole, string[]> internalDict =
            new Dictionary<RanorexRole, string[]>
            {
                { RanorexRole.Button, new[] { "pressed", "text" } },
                { RanorexRole.Cell, new[] { "columnindex", "image", "isheader", "rowindex", "selected", "text" } },
                { RanorexRole.CheckBox, new[] { "checked", "checkstate", "text" } },
                { RanorexRole.Column, new[] { "index", "selected", "text" } },
                { RanorexRole.ComboBox, new[] { "dropdownvisible", "selecteditemindex", "selecteditemtext", "text" } },
                { RanorexRole.Container, new[] { "caption", "containertype" } },
                { RanorexRole.DateTime, new[] { "value" } },
                { RanorexRole.Form, new[] { "active", "appicon", "state", "title" } },
                { RanorexRole.Host, new[] { "machinename", "osedition", "osversion", "processarchitecture", "ranorexversion", "remotesession", "runtimeversion", "username", "virtualmachinemanufacturer" } },
                { RanorexRole.Link, new[] { "text", "url" } },
                { RanorexRole.List, new[] { "selecteditemindex", "selecteditemtext" } },
                { RanorexRole.ListItem, new[] { "image", "index", "selected", "text" } },
                { RanorexRole.MenuItem, new[] { "checked", "image", "text" } },
                { RanorexRole.ProgressBar, new[] { "maxvalue", "minvalue", "value" } },
                { RanorexRole.RadioButton, new[] { "checked", "text" } },
                { RanorexRole.Row, new[] { "index", "selected" } },
                { RanorexRole.ScrollBar, new[] { "maxvalue", "minvalue", "pagesize", "style", "value" } },
                { RanorexRole.Slider, new[] { "maxvalue", "minvalue", "value" } },
                { RanorexRole.TabPage, new[] { "image", "index", "selected", "title" } },
                { RanorexRole.Text, new[] { "caption", "selectionlength", "selectionstart", "selectiontext", "text", "textcolor", "backgroundcolor" } },
                { RanorexRole.TitleBar, new[] { "text" } },
                { RanorexRole.ToolTip, new[] { "text" } },
                { RanorexRole.TreeItem, new[] { "checked", "expanded", "image", "selected", "text" } }
            };

        /// <summary>
        /// Shared instance created when the type is initialised; the table is private and only read
        /// after construction.
        /// </summary>
        public static RoleAttributeMap Instance => instance;
        private static readonly RoleAttributeMap instance = new RoleAttributeMap();

        public bool Match(RanorexRole role, string value)
        {
            // Unlisted roles return false.
            if (!internalDict.TryGetValue(role, out string[] attributes))
                return false;

            // Case-sensitive exact match: Match(Cell, "rowindex") is true, while Match(Row,
            // "text") is false because Row lists only index and selected.
            return attributes.Contains(value);
        }

        [NotNull, ItemNotNull]
        public IEnumerable<string> ItemsOf(RanorexRole role)
        {
            // Deferred: the dictionary is read only when enumeration starts, and an unlisted role
            // gives an empty sequence rather than null.
            if (internalDict.TryGetValue(role, out string[] roleAttributes))
                foreach (string attr in roleAttributes)
                    yield return attr;
        }
    }
}
