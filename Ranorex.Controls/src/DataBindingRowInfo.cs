/*
 * Builds one grid row for a data source binding, together with the module variables that row can
 * show. The constructor adds cells in a fixed order: the source name, then one value cell for a
 * constant or a value and a mask cell for a parameter, and last a comma-joined list of the bound
 * variables. GetVars turns raw variable ids into ModuleVariableInfo entries and numbers ids that
 * occur more than once. It runs once for every variable and once for only those not taken by
 * another source. Equals and GetHashCode rest on the id and the cell list.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Ranorex.Common.Data;
using Ranorex.Core;
using Ranorex.Core.Testing;

namespace Ranorex.Controls
{
    internal class DataBindingRowInfo
    {
        public DataBindingRowInfo(IDataSourceDescriptor dataSourceDescriptor,
            IList<IModuleVariableId> allVars,
            IList<IModuleVariableId> allBoundVars,
            bool readOnly)
        {
            Id = dataSourceDescriptor.Id;
            IsInherited = dataSourceDescriptor.Inherited;
            Locked = readOnly;
            // The name cell is read-only for path sources, for inherited sources, or when the
            // whole row is read-only.
            cellValues.Add(new CellValue(dataSourceDescriptor.FullName,
                (dataSourceDescriptor.Type == DataSourceType.Path) || dataSourceDescriptor.Inherited ||
                readOnly));

            // Value and mask cells follow only the inherited flag, not readOnly. Other source
            // types add no middle cells, so a row holds two to four cells.
            if (dataSourceDescriptor.Type == DataSourceType.ConstantValue)
                cellValues.Add(new CellValue(dataSourceDescriptor.Value, dataSourceDescriptor.Inherited));

            if (dataSourceDescriptor.Type == DataSourceType.Parameter)
            {
                cellValues.Add(new CellValue(dataSourceDescriptor.Value, dataSourceDescriptor.Inherited));
                cellValues.Add(new CellValue(dataSourceDescriptor.Mask, dataSourceDescriptor.Inherited));
            }

            // Sinks are the variables this source binds. The first list marks each variable as
            // bound or not, and the second leaves out variables bound only by other sources.
            AllVariableCellValues = GetVars(allVars, dataSourceDescriptor.Sinks, allBoundVars, false);
            AvailableVariableCellValues = GetVars(allVars, dataSourceDescriptor.Sinks, allBoundVars, true);

            string boundVarNames = string.Empty;
            foreach (ModuleVariableInfo moduleVariableInfo in AllVariableCellValues)
                if (moduleVariableInfo.IsBound)
                    boundVarNames += moduleVariableInfo.Value + ", ";

            // For bound names "A.x, B.y, " the last two characters are dropped to give "A.x, B.y";
            // when nothing is bound the string is empty and the cell shows (Unbound).
            if (boundVarNames.Length >= 2)
                boundVarNames = boundVarNames.Remove(boundVarNames.Length - ", ".Length,
                    ", ".Length); //Remove trailing ", "
            else
                boundVarNames = "(Unbound)";
            // The bound-names cell is always the last cell and is read-only only when the whole
            // row is.
            cellValues.Add(new CellValue(boundVarNames, readOnly));
        }

        public IList<CellValue> CellValues
        {
            // Each call wraps the same list in a new read-only view, so callers can read the cells
            // but not add or remove them.
            get { return new ReadOnlyCollection<CellValue>(cellValues); }
        }

        public int Id { get; private set; }
        public IEnumerable<ModuleVariableInfo> AllVariableCellValues { get; private set; }
        public IEnumerable<ModuleVariableInfo> AvailableVariableCellValues { get; private set; }

        // MODEL
        // Locked: (Read-only) Cannot be edited in grid.
        public bool Locked { get; private set; }

        // MODEL:
        // IsInherited: whether this is an 'Inherited' datasource
        public bool IsInherited { get; private set; }

        public int DisplayCellCount
        {
            get { return CellValues.Count; }
        }

        public bool AllCellValuesReadOnly
        {
            // True when no cell in the row can be edited.
            get { return CellValues.All(cell => cell.Readonly); }
        }

        public override bool Equals(object obj)
        {
            var other = obj as DataBindingRowInfo;
            if (other == null)
                return false;

            // Count and id are checked first, so rows with different layouts or sources differ
            // before any cell is compared.
            if ((DisplayCellCount != other.DisplayCellCount) || (Id != other.Id))
                return false;

            for (int i = 0; i < CellValues.Count; i++)
                if (!CellValues[i].Equals(other.CellValues[i]))
                    return false;

            return true;
        }

        public override int GetHashCode()
        {
            return HashHelper.HashCode(HashHelper.HashCode(CellValues), Id);
        }

        // Private members
        private static void CountVarNames(IList<IModuleVariableId> allVars,
            IDictionary<CaseInsensitiveString, int> countVarNameMap)
        {
            // Tallies, per variable name, how many entries in allVars carry it, adding to any
            // counts already in the map.
            foreach (IModuleVariableId var in allVars)
            {
                if (!countVarNameMap.ContainsKey(var.Name))
                    countVarNameMap[var.Name] = 0;
                countVarNameMap[var.Name]++;
            }
        }

        private static void CountInstances(IList<IModuleVariableId> vars, IDictionary<CaseInsensitiveString, int> countMap)
        {
            // Counts how often each id occurs; for example, ids [a, b, a] give a=2 and b=1.
            foreach (IModuleVariableId var in vars)
            {
                if (!countMap.ContainsKey(var.Id))
                    countMap[var.Id] = 0;
                countMap[var.Id]++;
            }
        }

        private static bool VarFromOtherProjects(IList<IModuleVariableId> vars)
        {
            // Returns true as soon as a module name's first dot-separated segment differs from the
            // first one found; for example, "P1.M" and "P2.N" give true. Entries with no module
            // name are skipped.
            string projectName = string.Empty; // This holds the name of the first project that we find.
            foreach (IModuleVariableId var in vars)
            {
                if (!string.IsNullOrEmpty(var.FullyQualifiedModuleName))
                {
                    string[] fullyQualifiedNameComponents = var.FullyQualifiedModuleName.Split('.');
                    if (string.IsNullOrEmpty(projectName))
                        projectName = fullyQualifiedNameComponents[0];

                    if (projectName != fullyQualifiedNameComponents[0])
                        return true;
                }
            }

            return false;
        }

        private static ModuleVariableInfo Create(CaseInsensitiveString id, CaseInsensitiveString moduleId, string name,
            string moduleName, string modulePath, bool isBound,
            IDictionary<CaseInsensitiveString, int> countMap, int index)
        {
            // The instance count is looked up by id, so countMap must already hold that id;
            // GetVars fills it from the same allVars it iterates.
            return new ModuleVariableInfo(id, moduleId, name, moduleName, modulePath, isBound, index, countMap[id]);
        }

        private IList<ModuleVariableInfo> GetVars(IList<IModuleVariableId> allVars,
            IList<IModuleVariableId> boundVars,
            IList<IModuleVariableId> allBoundVars,
            bool availableOnly)
        {
            var instanceIndexMap = new Dictionary<CaseInsensitiveString, int>();
            var boundInstanceMap = new Dictionary<CaseInsensitiveString, int>();

            // Counts come from every variable, so a repeated id keeps its index and count even
            // when some copies are filtered out below.
            CountInstances(allVars, boundInstanceMap);

            ISet<IModuleVariableId> availableVars;
            if (availableOnly)
            {
                var boundSet = new HashSet<IModuleVariableId>(boundVars);
                var allBoundSet = new HashSet<IModuleVariableId>(allBoundVars);
                var allSet = new HashSet<IModuleVariableId>(allVars);

                IEnumerable<IModuleVariableId> boundOnlyVars = allBoundSet.Except(boundSet);
                // Removes variables bound by some other source; with all {a,b,c}, this source
                // binding a, and all bound {a,b}, b is dropped and a and c remain.
                availableVars = new HashSet<IModuleVariableId>(allSet.Except(boundOnlyVars));
            }
            else
            {
                availableVars = new HashSet<IModuleVariableId>(allVars);
            }

            var result = new List<ModuleVariableInfo>();
            foreach (IModuleVariableId var in allVars)
            {
                CaseInsensitiveString varId = var.Id;
                int instanceIndex = 0;
                // Only repeated ids get an index, counted from 1 in allVars order; id x listed
                // twice gives 1 and 2, and a unique id stays 0. Indexing runs before the
                // availability check, so numbers match in both lists.
                if (boundInstanceMap[varId] > 1)
                {
                    if (!instanceIndexMap.ContainsKey(varId))
                        instanceIndexMap[varId] = 1;
                    else
                        instanceIndexMap[varId]++;

                    instanceIndex = instanceIndexMap[varId];
                }

                if (availableVars.Contains(var))
                {
                    bool isBound = boundVars.Contains(var);
                    // Backslashes become dots and spaces become underscores, so a path such as
                    // Folder\Sub Mod becomes Folder.Sub_Mod.
                    string varModulePath = var.ModulePath.Replace("\\", ".").Replace(' ', '_');
                    result.Add(Create(varId, var.ModuleId, var.Name.ToString(), var.ModuleName,
                        varModulePath, isBound, boundInstanceMap, instanceIndex));
                }
            }

            instanceIndexMap.Clear();

            return result;
        }

        // Local data members.
        private readonly IList<CellValue> cellValues = new List<CellValue>();
    }
}
