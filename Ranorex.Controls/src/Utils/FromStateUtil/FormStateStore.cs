/*
 * Captures and reapplies per-control UI state for every control in the tree under a root control,
 * and leaves storage to subclasses through Save and Load. Store clears the shared map, walks the
 * tree recording splitter distances and tab indexes, then passes the map to Save. Restore replaces
 * the map with Load's result and walks the tree again, applying matching values. Both steps run
 * inside Try, so any exception ends the step silently.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

namespace Ranorex.Controls.Utils.FromStateUtil
{
    internal abstract class FormStateStore
    {
        internal void Store()
        {
            Try(SaveAllControlEnties);
        }

        internal void Restore()
        {
            Try(RestoreAllControlEntries);
        }

        /// <summary>
        /// Nested dictionaries keyed first by control name, then by type name, each holding a list
        /// of property-name/value pairs. Matching is by Name alone, so same-named controls in one
        /// tree share an entry.
        /// </summary>
        protected sealed class ControlStateMap
        {
            public void Clear()
            {
                map.Clear();
            }

            public bool Contains(Control c)
            {
                return map.ContainsKey(c.Name);
            }

            public bool Contains(Control c, string type)
            {
                return map.ContainsKey(c.Name) && map[c.Name].ContainsKey(type);
            }

            public object ValueOrDefault(Control c,string type, string prop, object defaultValue)
            {
                return Value(c,type,prop) ?? defaultValue;
            }

            /// <summary>
            /// Appends instead of replacing, so repeated adds keep duplicates; Value returns the
            /// first pair with the requested property name.
            /// </summary>
            public void Add(Control c, string type, string prop, object value)
            {
                var name = c.Name;
                if (!map.ContainsKey(name))
                {
                    map[name] =
                        new Dictionary<string, List<KeyValuePair<string, object>>>();
                }
                if (!map[name].ContainsKey(type))
                {
                    map[name][type] =
                        new List<KeyValuePair<string, object>>();
                }

                map[name][type].Add(new KeyValuePair<string, object>(prop,value));
            }

            private object Value(Control c, string type, string prop)
            {
                if (Contains(c, type))
                {
                    var match = map[c.Name][type].Where(kv => kv.Key == prop).Select(e => e.Value);

                    return match.FirstOrDefault();
                }
                return null;
            }

            public Dictionary<string, Dictionary<string, List<KeyValuePair<string, object>>>> map =
                new Dictionary<string, Dictionary<string, List<KeyValuePair<string, object>>>>();
        }

        private readonly Control rootControl;

        protected abstract void Save(ControlStateMap m);
        protected abstract ControlStateMap Load();

        private ControlStateMap map = new ControlStateMap();

        protected FormStateStore(Control c)
        {
            rootControl = c;
        }

        /// <summary>
        /// Depth-first, parent before children, so the root control itself is included.
        /// </summary>
        private static void ForAllControls(Control c, Action<Control> action)
        {
            action(c);
            for (var i = 0; i < c.Controls.Count; i++)
            {
                ForAllControls(c.Controls[i], action);
            }
        }

        /// <summary>
        /// Any exception is discarded. If a step fails partway, controls visited earlier keep the
        /// restored values and later ones stay untouched.
        /// </summary>
        private static void Try(Action a)
        {
            // intentional side effect suppressing
            try
            {
                a();
            }
            catch (Exception)
            { }
        }

        private void RestoreAllControlEntries()
        {
            LoadIntoMap();

            ForAllControls(rootControl, RestoreControl);
        }

        private void SaveAllControlEnties()
        {
            ClearMap();
            ForAllControls(rootControl, CreateEntry);
            SaveMap();
        }

        private void CreateEntry(Control c)
        {
            // Only SplitContainer and TabControl record anything; every other control is visited
            // but adds no entry.
            if (c is SplitContainer)
            {
                var s = c as SplitContainer;
                map.Add(c, typeof (SplitContainer).Name, "SplitterDistance", s.SplitterDistance);
            }

            if (c is TabControl)
            {
                var s = c as TabControl;
                map.Add(c, typeof(TabControl).Name, "SelectedIndex", s.SelectedIndex);
            }
        }

        /// <summary>
        /// A control with no entry under its name keeps its current values.
        /// </summary>
        private void RestoreControl(Control c)
        {
            if (!map.Contains(c))
            {
                return;
            }

            if (c is SplitContainer)
            {
                var s = c as SplitContainer;
                var spd = map.ValueOrDefault(c, typeof (SplitContainer).Name, "SplitterDistance", s.SplitterDistance);
                // Json.NET deserializes whole numbers in object slots as boxed long, so the value
                // is unboxed to long before being narrowed to int.
                s.SplitterDistance = (int) (long) spd;
            }
            if (c is TabControl)
            {
                var s = c as TabControl;
                var si = map.ValueOrDefault(c, typeof(TabControl).Name, "SelectedIndex", s.SelectedIndex);
                s.SelectedIndex = (int) (long) si;
            }
        }

        private void ClearMap()
        {
            map.Clear();
        }

        private void LoadIntoMap()
        {
            // The whole map object is replaced rather than filled, so whatever Load returns
            // becomes the shared state.
            map = Load();
        }

        private void SaveMap()
        {
            Save(map);
        }
    }
}
