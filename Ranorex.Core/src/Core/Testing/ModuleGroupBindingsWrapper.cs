/*
 * Presents two indexed dictionaries, one keyed by ModuleGroupVariable and one keyed by
 * ModuleGroupConstantValue, as a single collection keyed by their shared ModuleVarItem type.
 * Lookup, get-or-create and removal check the runtime type of the key, hand the call to the
 * matching dictionary, and throw InvalidOperationException for any other type, null included.
 * Enumeration lazily yields every variable binding first and then every constant-value binding,
 * each in its dictionary's own order. HackUpdateDicts can swap both dictionaries, and every member
 * afterwards reads the new pair.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Ranorex.Common.Extensions;
using Ranorex.Core.Data;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// Holds two binding sequences side by side: one keyed by module group variables, one by
    /// constant values, each entry pointing at a single ModuleVarItem. The readonly fields fix
    /// which sequences are held, but a lazy sequence is still evaluated each time it is read.
    /// </summary>
    internal struct BindingsToReAdd
    {
        public readonly IEnumerable<KeyValuePair<ModuleGroupVariable, ModuleVarItem>> ModuleGroupBindings;
        public readonly IEnumerable<KeyValuePair<ModuleGroupConstantValue, ModuleVarItem>> ConstantValueBindings;

        public BindingsToReAdd(
            IEnumerable<KeyValuePair<ModuleGroupVariable, ModuleVarItem>> moduleGroupBindings,
            IEnumerable<KeyValuePair<ModuleGroupConstantValue, ModuleVarItem>> constantValueBindings)
        {
            ModuleGroupBindings = moduleGroupBindings;
            ConstantValueBindings = constantValueBindings;
        }
    }

    // Wraps binding dictionaries
    internal class ModuleGroupBindingsWrapper : IEnumerable<KeyValuePair<ModuleVarItem, ModuleVarItemList>>
    {
        // in order to retain ordering of bindings in the VarTable, we
        // keep [...]Bindings dictionaries in the ModuleGroupTable and
        // its VarTable
        IndexedDictionary<ModuleGroupVariable, ModuleVarItemList> ModuleGroupVariableBindings;
        IndexedDictionary<ModuleGroupConstantValue, ModuleVarItemList> ConstantValueBindings;

        public ModuleGroupBindingsWrapper(
            IndexedDictionary<ModuleGroupVariable, ModuleVarItemList> moduleGroupVariables,
            IndexedDictionary<ModuleGroupConstantValue, ModuleVarItemList> moduleGroupConstantValue )
        {
            ModuleGroupVariableBindings = moduleGroupVariables;
            ConstantValueBindings = moduleGroupConstantValue;
        }

        /// <summary>
        /// Runs as an iterator, so the dictionaries are read when the caller enumerates, not when
        /// the property is fetched. Each enumeration reflects their contents at that moment.
        /// </summary>
        public IEnumerable<ModuleVarItemList> Values
        {
            get 
            {
                foreach (var i in ModuleGroupVariableBindings)
                {
                    yield return i.Value;
                }
                foreach (var i in ConstantValueBindings)
                {
                    yield return i.Value;
                }
            }
        }

        /// <summary>
        /// Keys are upcast to ModuleVarItem so that entries from both dictionaries fit one pair
        /// type. The order matches Values.
        /// </summary>
        public IEnumerable<KeyValuePair<ModuleVarItem, ModuleVarItemList>> KeyValuePairs
        {
            get 
            {
                foreach (var i in ModuleGroupVariableBindings)
                {
                    yield return new KeyValuePair<ModuleVarItem, ModuleVarItemList>(i.Key,i.Value);
                }
                foreach (var i in ConstantValueBindings)
                {
                    yield return new KeyValuePair<ModuleVarItem, ModuleVarItemList>(i.Key, i.Value);
                }
            }
        }

        public ModuleVarItemList this[ModuleVarItem source]
        {
            get 
            {
                // A null source fails both `is` checks and reaches the throw below instead of a
                // dictionary lookup.
                if (source is ModuleGroupVariable)
                    return ModuleGroupVariableBindings[(ModuleGroupVariable)source];
                else if(source is ModuleGroupConstantValue)
                    return ConstantValueBindings[(ModuleGroupConstantValue)source];
                throw new InvalidOperationException(GetMsg(source));
            }
        }

        /// <summary>
        /// Uses the same type dispatch as the indexer, then calls GetOrAddNew on the matching
        /// dictionary.
        /// </summary>
        public ModuleVarItemList GetOrCreateValue( ModuleVarItem source )
        {
            if (source is ModuleGroupVariable)
                return ModuleGroupVariableBindings.GetOrAddNew((ModuleGroupVariable)source);
            else if (source is ModuleGroupConstantValue)
                return ConstantValueBindings.GetOrAddNew((ModuleGroupConstantValue)source);

            throw new InvalidOperationException(GetMsg(source));
        }

        /// <summary>
        /// Returns the matching dictionary's Remove result, while a key of an unknown type throws
        /// instead of returning false.
        /// </summary>
        public bool Remove(ModuleVarItem source)
        {
            if (source is ModuleGroupVariable)
                return ModuleGroupVariableBindings.Remove((ModuleGroupVariable)source);
            else if (source is ModuleGroupConstantValue)
                return ConstantValueBindings.Remove((ModuleGroupConstantValue)source);

            throw new InvalidOperationException(GetMsg(source));
        }

        public IEnumerator<KeyValuePair<ModuleVarItem, ModuleVarItemList>> GetEnumerator()
        {
            // Both enumerators go through KeyValuePairs, so foreach over the wrapper keeps the
            // variables-then-constants order.
            return KeyValuePairs.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal void HackUpdateDicts(IndexedDictionary<ModuleGroupVariable, ModuleVarItemList> moduleGroupVariableBindings, IndexedDictionary<ModuleGroupConstantValue, ModuleVarItemList> constantValueBindings)
        {
            ModuleGroupVariableBindings = moduleGroupVariableBindings;
            ConstantValueBindings = constantValueBindings;
        }

        private static string GetMsg(ModuleVarItem source)
        {
            // The null-conditional operators keep a null source from throwing here, so its message
            // shows an empty type name.
            return "ModuleVariable Id type unknown. Type is " + source?.GetType()?.ToString() + ", while we expected a ModuleGroupVariable or a ModuleGroupConstantValue";
        }
    }
}
