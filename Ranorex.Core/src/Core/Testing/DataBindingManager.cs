/*
 * Fans data-binding maintenance out to every test module that the shared EntryManager lists,
 * covering refreshes after DOM or test suite changes, renaming binding data, removing bindings and
 * taking over binding maps from a copied suite. Each public method reads the module list anew on
 * each call, so EntryManager must be assigned before any of them runs. The targeted refresh checks
 * a module's DataBindingMap first and looks at its MissingDataSourceMap only when nothing in the
 * first map matched.
 */
using System.Collections.Generic;
using Ranorex.Core.Data;
using Ranorex.Core.Testing;
using Ranorex.Core.Testing.Interfaces;

namespace Ranorex.Core.Testing
{
    public class DataBindingManager
    {
        /// <summary>
        /// Every method goes through this manager; while it is null each call throws a
        /// NullReferenceException.
        /// </summary>
        internal FlatEntryListByIdManager EntryManager;
        /// <summary>
        /// Called when <see cref="IDomInternal.DomContentChanged"/> occurred.
        /// </summary>
        public void RefreshDataBindingsDomContentChanged()
        {
            var modules = EntryManager.GetAllTestModules();
            foreach (var module in modules)
            {
                module.RefreshDataBindingsDomUpdate();
            }
        }

        /// <summary>
        /// Refreshes the data bindings after the <see cref="TestSuite"/> changed.
        /// </summary>
        public void RefreshDataBindingsTestSuiteChanged(IList<CaseInsensitiveString> effectiveDataIds)
        {
            // A null or empty id list refreshes nothing; the parameterless overload refreshes
            // every module.
            if(effectiveDataIds != null && effectiveDataIds.Count > 0)
            {
                foreach (var module in EntryManager.GetAllTestModules())
                {
                    // For ids {A}, a module with a binding owned by A in DataBindingMap is
                    // refreshed there, and its missing-source map is skipped.
                    if (!RefreshDataBindings(effectiveDataIds, module, module.DataBindingMap))
                    {
                        RefreshDataBindings(effectiveDataIds, module, module.MissingDataSourceMap);
                    }
                }
            }
        }

        /// <summary>
        /// Refreshes all data bindings after {effectiveDataIds} is empty. Which means the test suite changed, e.g. datasource changed.
        /// </summary>
        public void RefreshDataBindingsTestSuiteChanged()
        {
            var modules = EntryManager.GetAllTestModules();
            foreach (var module in modules)
            {
                module.RefreshDataBindingsTestSuiteChanged();
            }
        }

        public void OverwriteDataBindingMaps(TestSuite testSuiteCopy)
        {
            var testModulesForCopy = ((ITestSuiteEntryRootInternal)testSuiteCopy).EntryManager.GetAllTestModules();
            foreach (var testModuleForCopy in testModulesForCopy)
            {
                // Modules in the copy whose id is not known here are skipped, and modules here
                // with no counterpart keep their maps.
                if (EntryManager.ContainsKey(testModuleForCopy.Id))
                {
                    var tsEntry = (TestModuleLeaf)EntryManager[testModuleForCopy.Id];
                    tsEntry.DataBindingMap = testModuleForCopy.DataBindingMap;
                    tsEntry.MissingDataSourceMap = testModuleForCopy.MissingDataSourceMap;
                    tsEntry.MissingDataVariableMap = testModuleForCopy.MissingDataVariableMap;
                }
            }
        }

        public void UpdateAllDataBindingsDataName(IDataBindingInfo oldBindingInfo, IDataBindingInfo newBindingInfo)
        {
            var modules = EntryManager.GetAllTestModules();
            foreach (var module in modules)
            {
                module.UpdateDataName(oldBindingInfo, newBindingInfo);
            }
        }

        internal void RemoveDataBindings(IDataBindingInfo dataBindingInfo)
        {
            var modules = EntryManager.GetAllTestModules();
            foreach (var module in modules)
            {
                // Matches go into a separate list so the loop over DataBindingMap ends before any
                // RemoveDataBinding call.
                var toBeDeletedKeys = new List<KeyValuePair<ModuleVarItem, IDataBindingInfo>>();
                foreach (var dbInfo in module.DataBindingMap)
                {
                    // Every key whose binding info equals the given one is removed, so one data
                    // binding mapped to several variables clears them all.
                    if (dbInfo.Value.Equals(dataBindingInfo))
                    {
                        toBeDeletedKeys.Add(dbInfo);
                    }
                }
                foreach (var toBeDeletedKey in toBeDeletedKeys)
                {
                    module.RemoveDataBinding(toBeDeletedKey.Key);
                }
            }
        }

        /// <summary>
        /// Returns true if any binding of the provided data refers to any of our effective data ids, false if none of our data refs matches any of the effective data ids.
        /// </summary>
        static bool RefreshDataBindings(IList<CaseInsensitiveString> effectiveDataIds, TestModuleLeaf module, IDictionary<ModuleVarItem, IDataBindingInfo> dataBindingMap)
        {
            foreach (var dataBindingInfo in dataBindingMap)
            {
                // The return on the first match means a module is refreshed at most once, however
                // many of its bindings match.
                if (effectiveDataIds.Contains(dataBindingInfo.Value.OwnerGuidString))
                    {
                        module.RefreshDataBindingsTestSuiteChanged();
                    return true;
                }
            }

            return false;
        }
    }
}
