/*
 * Holds a fixed table of the action names available for each role and answers membership and
 * listing queries on it; roles not in the table, such as CheckBox, have no actions.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using JetBrains.Annotations;

namespace Ranorex.Plugin.Wpf
{
    internal sealed class RoleActionMap
    {
        private readonly Dictionary<RanorexRole, string[]> internalDict =
            new Dictionary<RanorexRole, string[]>
            {
                { RanorexRole.Button, new[] { "press" } },
                { RanorexRole.Cell, new[] { "select" } },
                { RanorexRole.Column, new[] { "select" } },
                { RanorexRole.Form, new[] { "activate", "close", "move", "resize" } },
                { RanorexRole.Link, new[] { "open" } },
                { RanorexRole.ListItem, new[] { "select" } },
                { RanorexRole.MenuItem, new[] { "select" } },
                { RanorexRole.RadioButton, new[] { "select" } },
                { RanorexRole.Row, new[] { "select" } },
                { RanorexRole.TabPage, new[] { "select" } },
                { RanorexRole.Text, new[] { "select" } },
                { RanorexRole.TreeItem, new[] { "select" } }
            };

        public static RoleActionMap Instance => instance;
        private static readonly RoleActionMap instance = new RoleActionMap();

        public bool Match(RanorexRole role, string value)
        {
            // Unlisted roles give false rather than throwing.
            if (!internalDict.TryGetValue(role, out string[] actions))
                return false;

            // Exact, case-sensitive string match: Match(Form, "close") is true, while Match(Form,
            // "Close") and Match(Button, "select") are false.
            return actions.Contains(value);
        }

        [NotNull, ItemNotNull]
        public IEnumerable<string> ItemsOf(RanorexRole role)
        {
            // The lookup runs lazily when the sequence is enumerated; an unlisted role yields an
            // empty sequence, and names come in table order.
            if (internalDict.TryGetValue(role, out string[] roleActions))
                foreach (string action in roleActions)
                    yield return action;
        }
    }
}
