/*
 * Describes one module variable for display in a binding list and formats its label from the
 * module name, the variable name, an instance number and a module path. The instance number
 * appears only when the same id occurs more than once. Two entries are equal when id, instance
 * index, names and path all match; the bound flag and the instance count do not affect equality.
 */
using Ranorex.Common.Data;
using Ranorex.Core;

namespace Ranorex.Controls
{
    internal class ModuleVariableInfo
    {
        // Display this module variable in the following legacy format:
        //     ModuleName.VariableName [InstanceIndex]
        public ModuleVariableInfo(CaseInsensitiveString id, CaseInsensitiveString moduleId, string varName,
            string moduleName, string modulePath, bool bound, int instanceIndex, int instanceCount)
        {
            this.varName = varName;
            this.moduleName = moduleName;
            this.modulePath = modulePath;
            IsBound = bound;
            Id = id;
            this.instanceIndex = instanceIndex;
            this.instanceCount = instanceCount;
            ModuleId = moduleId;
        }

        public string Value
        {
            get
            {
                // Module "Login", variable "user", count 2, index 1 and path "Suite.Folder" give
                // "Login.user [1] (Suite.Folder)"; with count 1 and no path it is just
                // "Login.user".
                string legacyVarName = string.Format("{0}.{1}", moduleName, varName);
                if (instanceCount > 1)
                    legacyVarName = string.Format("{0} [{1}]", legacyVarName, instanceIndex);

                if (!string.IsNullOrEmpty(modulePath))
                    legacyVarName = string.Format("{0} ({1})", legacyVarName, modulePath);

                return legacyVarName;
            }
        }

        public bool IsBound { get; set; }

        public CaseInsensitiveString Id { get; private set; }
        public CaseInsensitiveString ModuleId { get; private set; }

        public override bool Equals(object obj)
        {
            // The hash uses only id and instance index, both of which Equals also compares, so
            // equal objects hash alike.
            if (obj is ModuleVariableInfo)
            {
                var info = (ModuleVariableInfo)obj;
                if (info.Id == this.Id && info.instanceIndex == this.instanceIndex && info.varName == this.varName &&
                    info.moduleName == this.moduleName && info.modulePath == this.modulePath)
                    return true;
            }

            return false;
        }

        public override int GetHashCode()
        {
            return HashHelper.HashCode(Id, instanceIndex);
        }

        // Private members
        private readonly string varName;
        private readonly string moduleName;
        private readonly string modulePath;
        private readonly int instanceIndex;
        private readonly int instanceCount;
    }
}
