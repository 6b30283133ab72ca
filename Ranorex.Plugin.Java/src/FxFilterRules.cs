/*
 * Answers yes/no filtering questions about JavaFX scene-graph nodes, each wrapped in a
 * JavaObjectWrapper. IsNodeFiltered rejects a node when any class in its lineage is a listed
 * layout container, or when its lineage, its parent's class and its style class together match one
 * of the type/style rules. AreNodeChildrenFiltered rejects all children of certain controls based
 * only on the parent's class, and IsNodeProcessedElsewhere flags a small set of row and cell
 * types. The first two methods return false at once when the "plugins.java.fxfilter" configuration
 * value is false. Within one IsNodeFiltered call, the style class is fetched lazily, at most once,
 * through Cached.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Ranorex.Core;

namespace Ranorex.Plugin
{
    /// <summary>
    /// Filter rules for javafx.
    /// </summary>
    internal class FxFilterRules
    {
        /// <summary>
        /// Names compared against every entry of a node's Lineage through OneOf. If the lineage
        /// contains any of them, the node is filtered no matter what its parent or style class is.
        /// Many names appear twice, once with and once without the "com.sun." prefix.
        /// </summary>
        private static readonly string[] UselessLayoutContainers = new string[]
        {
            "com.sun.javafx.scene.control.skin.VirtualFlow",
            "javafx.scene.control.skin.VirtualFlow",
            "com.sun.javafx.scene.control.skin.VirtualFlow$ClippedContainer",
            "javafx.scene.control.skin.VirtualFlow$ClippedContainer",
            "com.sun.javafx.scene.control.skin.TabPaneSkin$TabContentRegion",
            "javafx.scene.control.skin.TabPaneSkin$TabContentRegion",
            "com.sun.javafx.scene.control.skin.TabPaneSkin$TabHeaderArea$1",
            "com.sun.javafx.scene.control.skin.TabPaneSkin$TabHeaderSkin$4",
            "com.sun.javafx.scene.control.skin.TabPaneSkin$TabControlButtons",
            "com.sun.javafx.scene.control.skin.TabPaneSkin$TabControlButtons$1",
            "com.sun.javafx.scene.control.skin.TabPaneSkin$TabHeaderSkin$2",
            "javafx.scene.control.skin.TabPaneSkin$TabHeaderArea$1",
            "javafx.scene.control.skin.TabPaneSkin$TabHeaderSkin$4",
            "javafx.scene.control.skin.TabPaneSkin$TabControlButtons",
            "javafx.scene.control.skin.TabPaneSkin$TabControlButtons$1",
            "javafx.scene.control.skin.TabPaneSkin$TabHeaderSkin$2",
            "com.sun.javafx.scene.control.skin.ScrollPaneSkin$4",
            "javafx.scene.control.skin.ScrollPaneSkin$4",
            "javafx.scene.control.skin.ScrollPaneSkin$5",
            "javafx.scene.control.skin.ScrollPaneSkin$6",
            "com.sun.javafx.scene.control.skin.ColorPickerSkin$PickerColorBox",
            "javafx.scene.control.skin.ColorPickerSkin$PickerColorBox",
            "com.sun.javafx.scene.control.skin.NestedTableColumnHeader",
            "javafx.scene.control.skin.NestedTableColumnHeader",
            "com.sun.javafx.scene.control.skin.ContextMenuContent$MenuBox",
            "com.sun.javafx.scene.control.ContextMenuContent$MenuBox",
            "javafx.scene.control.skin.ContextMenuContent$MenuBox",
            "com.sun.javafx.scene.control.ContextMenuContent$ArrowMenuItem",
            "com.sun.javafx.scene.control.skin.ProgressIndicatorSkin$IndeterminateSpinner$IndicatorPaths",
            "javafx.scene.control.skin.ProgressIndicatorSkin$IndeterminateSpinner$IndicatorPaths",
            "javafx.scene.control.PopupControl$CSSBridge",
            "com.sun.javafx.scene.control.skin.DatePickerContent",
            "com.sun.javafx.scene.control.DatePickerContent",
            "javafx.scene.control.skin.DatePickerContent",
        };

        /// <summary>
        /// One rule has three conditions. The node's lineage must contain Type, and the parent must
        /// be of class ParentType, where null accepts any parent. The node's style class must also
        /// equal Style exactly.
        /// </summary>
        private class TypeStyleMatch
        {
            public string ParentType { get; set; }
            public string Type { get; set; }
            public string Style { get; set; }
        }
        
        /// <summary>
        /// Rules are tried in array order and the first full match filters the node. Entries that
        /// share Type and ParentType but differ in Style, such as the two ScrollBar StackPane rules
        /// "track-background" and "track", let either style match.
        /// </summary>
        private static readonly TypeStyleMatch[] UselessFluff = new TypeStyleMatch[]
        {
            new TypeStyleMatch { ParentType = "javafx.scene.control.ProgressBar", Type = "com.sun.javafx.scene.control.skin.ProgressBarSkin$5", Style = "bar"},
            new TypeStyleMatch { ParentType = "javafx.scene.control.ProgressBar", Type = "javafx.scene.control.skin.ProgressBarSkin$5", Style = "bar"},
            new TypeStyleMatch { ParentType = "javafx.scene.control.ProgressBar", Type = "javafx.scene.layout.StackPane", Style = "track"},

            new TypeStyleMatch { ParentType = null, Type = "com.sun.javafx.scene.control.skin.ProgressIndicatorSkin$DeterminateIndicator", Style = "determinate-indicator"},
            new TypeStyleMatch { ParentType = null, Type = "javafx.scene.control.skin.ProgressIndicatorSkin$DeterminateIndicator", Style = "determinate-indicator"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.ProgressIndicator", Type = "javafx.scene.layout.StackPane", Style = "progress"},
            new TypeStyleMatch { ParentType = "javafx.scene.control.ProgressIndicator", Type = "javafx.scene.layout.StackPane", Style = "indicator"},

            new TypeStyleMatch { ParentType = null, Type = "javafx.scene.Group", Style = "sheet"},

            new TypeStyleMatch { ParentType = "javafx.scene.layout.StackPane", Type = "javafx.scene.layout.StackPane", Style = "mark"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.CheckBox", Type = "javafx.scene.layout.StackPane", Style = "box"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.RadioButton", Type = "javafx.scene.layout.StackPane", Style = "radio"},
            new TypeStyleMatch { ParentType = "javafx.scene.control.RadioButton", Type = "javafx.scene.layout.StackPane", Style = "dot"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.ComboBox", Type = "javafx.scene.layout.StackPane", Style = "box"},
            new TypeStyleMatch { ParentType = "javafx.scene.control.ComboBox", Type = "javafx.scene.layout.StackPane", Style = "arrow"},
            new TypeStyleMatch { ParentType = "javafx.scene.layout.StackPane", Type = "javafx.scene.layout.StackPane", Style = "arrow"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.ColorPicker", Type = "javafx.scene.layout.StackPane", Style = "arrow"},

            new TypeStyleMatch { ParentType = null, Type = "com.sun.javafx.scene.control.skin.LabeledText", Style = "text"},
            new TypeStyleMatch { ParentType = null, Type = "javafx.scene.control.skin.LabeledText", Style = "text"},

            new TypeStyleMatch { ParentType = null, Type = "javafx.scene.layout.Region", Style = "focus-indicator"},

            new TypeStyleMatch { ParentType = null, Type = "javafx.scene.control.Label", Style = "tab-label"},

            new TypeStyleMatch { ParentType = null, Type = "com.sun.javafx.scene.control.skin.ScrollPaneSkin$3", Style = "viewport"},
            new TypeStyleMatch { ParentType = null, Type = "javafx.scene.control.skin.ScrollPaneSkin$3", Style = "viewport"},

            new TypeStyleMatch { ParentType = null, Type = "com.sun.javafx.scene.control.skin.ContextMenuContent", Style = "context-menu"},
            new TypeStyleMatch { ParentType = null, Type = "com.sun.javafx.scene.control.ContextMenuContent", Style = "context-menu"},
            new TypeStyleMatch { ParentType = null, Type = "javafx.scene.control.skin.ContextMenuContent", Style = "context-menu"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.MenuBar", Type = "javafx.scene.layout.HBox", Style = "container"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.ScrollBar", Type = "javafx.scene.layout.StackPane", Style = "track-background"},
            new TypeStyleMatch { ParentType = "javafx.scene.control.ScrollBar", Type = "javafx.scene.layout.StackPane", Style = "track"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.Slider", Type = "javafx.scene.chart.NumberAxis", Style = "axis"},
            new TypeStyleMatch { ParentType = "javafx.scene.control.Slider", Type = "javafx.scene.layout.StackPane", Style = "track"},

            new TypeStyleMatch { ParentType = "javafx.scene.control.TitledPane", Type = "com.sun.javafx.scene.control.skin.TitledPaneSkin$1", Style = "content"},
            new TypeStyleMatch { ParentType = "javafx.scene.control.TitledPane", Type = "javafx.scene.control.skin.TitledPaneSkin$1", Style = "content"},
        };

        /// <summary>
        /// Lineage names for which IsNodeProcessedElsewhere returns true, matched the same way as
        /// UselessLayoutContainers.
        /// </summary>
        private static readonly string[] elseWhereTypes = new string[]
        {
            "javafx.scene.control.ListCell",
            "javafx.scene.control.TableRow",
            "javafx.scene.control.TreeTableRow",

            "com.sun.javafx.scene.control.skin.TreeViewSkin$1",
            "javafx.scene.control.skin.TreeViewSkin$1",
        };
        
        #region IsNodeFiltered
        /// <summary>
        /// Returns true when the node should be dropped. The checks run in order: the configuration
        /// switch, then the container list, then the style rules.
        /// </summary>
        internal static bool IsNodeFiltered(JavaObjectWrapper parentNode, JavaObjectWrapper node)
        {
            // This is shortcut to the filter if not enabled.
            if(Configuration.Current.Get<bool>("plugins.java.fxfilter") == false)
                return false;
            
            // Any exception from reading the lineage, IsClass or the style lookup is caught below,
            // and the node is kept.
            try
            {
                // The lambda is not run here. If the container check below succeeds, the style
                // class is never fetched.
                var getStyleClass = new Cached<string>(() => FxUtil.GetStyleClass(node));
                if(OneOf(node.Lineage, UselessLayoutContainers))
                    return true;

                // Example: a StackPane whose parent is a ProgressBar and whose style class is
                // "track" has "javafx.scene.layout.StackPane" in its lineage. The parent passes
                // IsClass for the third rule and the style equals "track", so the method returns
                // true. The null check after each rule calls Get, so the style class is fetched
                // during the first iteration at the latest.
                foreach(var rule in UselessFluff)
                {
                    if(node.Lineage.Contains(rule.Type))
                    {
                        // parentNode is consulted only when the rule names a parent type.
                        if(rule.ParentType == null || parentNode.IsClass(rule.ParentType))
                        {
                            // String == is an exact, case-sensitive comparison, so a node carrying
                            // several style classes matches only if FxUtil returns exactly the
                            // rule's string.
                            if(getStyleClass.Get() == rule.Style)
                                return true;
                        }
                    }
                    
                    // PERF: By definition, if getStyleClass.Get() is null no other
                    // style matcher is going to succeed.
                    if(getStyleClass.Get() == null)
                        break;
                }

                // Reached when no rule matched, or when the loop stopped early because the style
                // class was null.
                return false;
            }
            catch
            {
                // A failure counts as "not filtered", so the node stays visible.
                return false;
            }
        }
        
        
        /// <summary>
        /// Lazy single-value memoizer used by IsNodeFiltered so that repeated rule checks share one
        /// style-class lookup.
        /// </summary>
        private class Cached<T>
        {
            private readonly Func<T> getter;
            private bool hasValue;
            private T value;
            
            public Cached(Func<T> getter)
            {
                this.getter = getter;
            }
            
            public T Get()
            {
                // A separate flag is used instead of testing value for null, so a null or default
                // result is stored too and the getter is not called again.
                if(!hasValue)
                {
                    value = getter();
                    hasValue = true;
                }
                
                return value;
            }
        }
        #endregion


        #region AreNodeChildrenFiltered
        /// <summary>
        /// Returns true when every child of parent should be dropped. Only the parent's class is
        /// examined, never the children themselves.
        /// </summary>
        internal static bool AreNodeChildrenFiltered(JavaObjectWrapper parent)
        {
            // This is shortcut to the filter if not enabled.
            if(Configuration.Current.Get<bool>("plugins.java.fxfilter") == false)
                return false;

            // Most checks use IsClass on a single class name. The two IndeterminateSpinner checks
            // instead test the start of GetClassName, so any class whose name begins with that
            // text matches, for example "...IndeterminateSpinner$IndicatorPaths".
            if(
                // We actually need this node to decode the value.
                parent.IsClass("javafx.scene.control.PasswordField")
                || parent.IsClass("javafx.scene.control.TextField")
                // Includes the label.
                || parent.IsClass("com.sun.javafx.scene.control.skin.ContextMenuContent$MenuItemContainer")
                || parent.IsClass("javafx.scene.control.skin.ContextMenuContent$MenuItemContainer")
                // Includes the label and the shadow.
                || parent.GetClassName().StartsWith("com.sun.javafx.scene.control.skin.ProgressIndicatorSkin$IndeterminateSpinner")
                || parent.GetClassName().StartsWith("javafx.scene.control.skin.ProgressIndicatorSkin$IndeterminateSpinner")
                // Includes the StackPane.
                || parent.IsClass("javafx.scene.control.TextArea")
                // Includes the label, rectangle and line separator.
                || parent.IsClass("javafx.scene.control.MenuButton")
                || parent.IsClass("com.sun.javafx.scene.control.skin.ScrollBarSkin$EndButton")
                || parent.IsClass("javafx.scene.control.skin.ScrollBarSkin$EndButton")
                // Includes the rectangle.
                || parent.IsClass("javafx.scene.control.Separator")
            )
            {
                // A true result applies to all children of this parent at once.
                return true;
            }

            // Any other parent keeps its children subject to the per-node checks.
            return false;
        }
        #endregion
        /// <summary>
        /// True when any class in the node's lineage is one of the list, table-row or tree names in
        /// elseWhereTypes. Unlike the other two entry points, this check ignores the
        /// "plugins.java.fxfilter" setting and has no exception handling.
        /// </summary>
        internal static bool IsNodeProcessedElsewhere(JavaObjectWrapper node)
        {
            return OneOf(node.Lineage, elseWhereTypes);
        }
        /// <summary>
        /// Returns true on the first entry of list that appears in values, and false for an empty
        /// list. Each Contains is a linear scan, so the cost is the lineage length times the table
        /// size.
        /// </summary>
        private static bool OneOf(IList<string> list, IList<string> values)
        {
            foreach(var item in list)
            {
                if(values.Contains(item))
                    return true;
            }
            
            return false;
        }
    }
}
