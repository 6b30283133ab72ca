/*
 * Checks that a Qt tree item's runtime token values differ for paths holding the same indices in
 * another order, and are equal for equal paths. The item is built through its non-public
 * constructor and read through a non-public method, both by reflection.
 */
using System;
using System.Reflection;
using System.Runtime.Serialization;
using Ranorex.Core;
using Ranorex.Plugin;
using Xunit;

namespace Ranorex.DesktopPlugins.Tests
{
    public class QtTreeItemTests
    {
        /// <summary>
        /// Builds a fresh item for each call, so equal results come from equal content and not from
        /// a shared instance.
        /// </summary>
        static object[] TokenValues(QtWidgetFlavorElement tree, params int[] path)
        {
            using (FlavorElement.__ForTestingOnly__DisableFlavorCheck())
            {
                // as the children rule makes a tree item from its tree view, tree path and column
                var item = Activator.CreateInstance(typeof(QtTreeItemFlavorElement), BindingFlags.Instance | BindingFlags.NonPublic, null,
                    new object[] { tree, path, 0, QtTreeItemFlavorElement.TreeItemKind.item }, null);
                return (object[])typeof(QtTreeItemFlavorElement).GetMethod("GetRuntimeTokenValues", BindingFlags.Instance | BindingFlags.NonPublic).Invoke(item, null);
            }
        }

        [Fact]
        public void TreeItemsWhosePathsHoldTheSameIndicesInAnotherOrderAreDistinct()
        {
            // The tree view is created without running any constructor, so none of its fields are
            // set.
            var tree = (QtWidgetFlavorElement)FormatterServices.GetUninitializedObject(typeof(QtWidgetFlavorElement));

            // xUnit compares the arrays element by element. Paths [0, 1] and [1, 0] must therefore
            // differ in at least one position.
            Assert.NotEqual(TokenValues(tree, 0, 1), TokenValues(tree, 1, 0));
            Assert.Equal(TokenValues(tree, 0, 1), TokenValues(tree, 0, 1));
        }
    }
}
