/*
 * Builds the StoreVar rows the variable store editor shows: one row per own variable of the store
 * and one per associated variable. CreateEntriesFromStore reads the store's reference data once.
 * It then sets on each row whether it is in use here, only from user code, or from the associated
 * store, and whether it may be deleted.
 */
namespace Ranorex.Controls.Data
{
  using System;
  using System.Collections.Generic;
  using System.Linq;
  using Ranorex.Core;
  using Ranorex.Core.Data;

  #region Internal Form

  // helper class for VariableStoreEditor
  internal static class VariableStoreEditorFormHelpers
  {
    internal static List<StoreVar> CreateEntriesFromStore(VariableStore variableStore,
                                                          bool userCodeReferences = true)
    {
      var varList = new List<StoreVar>();

      var associatedStore = variableStore.AssociatedStore;
      var associatedVariables = variableStore.GetAssociatedVariables();
      var associatedVariablesWithoutOverrides = variableStore.GetAssociatedVariablesWithoutOverrides();
      var referencedVariables = variableStore.Container.VariableNames;
      // Copy of the names before the user code lookup, kept for comparison below.
      var referencedFromCode = new List<CaseInsensitiveString>(referencedVariables);

      // A failed lookup gives an empty list; with userCodeReferences false the lookup is skipped.
      if (userCodeReferences && !VariableStore.GetReferencedVariableNames(variableStore.Container, referencedVariables))
      {
        return varList;
      }

      // Names in referencedVariables that are not in the copy; empty when the lookup was skipped.
      var referencedInUserCodeOnly = referencedVariables.Except(referencedFromCode);

      foreach (var variable in variableStore.VariableNames)
      {
        // Associated names get their own row in the second loop.
        if (associatedVariables.ContainsKey(variable))
        {
          continue;
        }

        var curVar = new StoreVar(variable);
        curVar.InUseInCurrentStore = referencedVariables.Contains(variable);
        curVar.InUseFromCodeOnly = referencedInUserCodeOnly.Contains(variable) && (referencedFromCode.Contains(variable) == false);
        curVar.AllowDelete = curVar.InUseInCurrentStore == false;
        varList.Add(curVar);
      }

      foreach (var variable in associatedVariables)
      {
        // The map's value becomes VarName and its key becomes AssociatedVarName.
        var curVar = new StoreVar(variable.Value, variable.Key, associatedStore);
        curVar.InUseInCurrentStore = referencedVariables.Contains(curVar.VarName);
        curVar.InUseFromAssociatedStore = associatedVariablesWithoutOverrides.ContainsKey(variable.Key);
        curVar.InUseFromCodeOnly = referencedInUserCodeOnly.Contains(curVar.VarName);
        // A row is deletable only if it has a VarName and nothing in this store or in the
        // associated store's non-overridden variables references it.
        curVar.AllowDelete = ((curVar.VarName != null) && (curVar.InUseInCurrentStore == false) && (curVar.InUseFromAssociatedStore == false));
        varList.Add(curVar);
      }

      return varList;
    }
  }

  internal class StoreVar
  {
    public readonly VariableStore AssociatedStore;
    public CaseInsensitiveString VarName;
    public CaseInsensitiveString AssociatedVarName;
    public bool? RenameAssociatedVarName;
    public bool? ChangeAssociatedVarValue;
    public bool Copied;
    public bool InUseInCurrentStore;
    public bool InUseFromCodeOnly;
    public bool InUseFromAssociatedStore;

    public StoreVar(CaseInsensitiveString varName) : this(varName, null, null)
    {
    }

    public StoreVar(CaseInsensitiveString varName, CaseInsensitiveString associatedVarName, VariableStore associatedStore)
    {
      VarName = varName;
      AssociatedVarName = associatedVarName;
      AssociatedStore = associatedStore;
    }

    /// <summary>
    /// Every row built by CreateEntriesFromStore gets this overwritten.
    /// </summary>
    public bool AllowDelete = true;
  }

  #endregion
}
