using System.Collections.Generic;
using System.Threading;
using Ranorex.Core.Data;

namespace Ranorex.Core.Testing
{
    /// <summary>
    /// A data source row (parameter, data column, group variable or constant) offered for binding
    /// module variables, with the module variables bound to it. Name, value and mask hold the
    /// edited values until they are applied to the binding.
    /// </summary>
    internal sealed class BindingData : IDataSourceDescriptor
    {
        private static int lastId;

        public BindingData(IDataBindingInfo bindingInfo, bool inherited, DataSourceType type)
        {
            BindingInfo = bindingInfo;
            Inherited = inherited;
            Type = type;
            Id = Interlocked.Increment(ref lastId);
            OriginalName = bindingInfo.Name;
            Name = bindingInfo.Name;
            Value = bindingInfo.Value;
            Mask = bindingInfo.Mask;
            Index = -1;
        }

        /// <summary>Creates a row for a module group variable or constant value.</summary>
        public BindingData(ModuleVarItem moduleVariableId, bool inherited, DataSourceType type)
        {
            ModuleVariableId = moduleVariableId;
            Inherited = inherited;
            Type = type;
            Id = Interlocked.Increment(ref lastId);
            OriginalName = moduleVariableId?.Name;
            Name = moduleVariableId?.Name;
            var groupVariable = moduleVariableId as ModuleGroupVariable;
            Value = groupVariable != null ? (groupVariable.Value ?? groupVariable.DefaultValue) : (string)moduleVariableId?.Name;
            Index = -1;
        }

        /// <summary>Gets the module group variable or constant value of the row (<c>null</c> for other rows).</summary>
        public ModuleVarItem ModuleVariableId { get; }

        public bool Inherited { get; }
        public int Id { get; }
        public string Name { get; set; }

        /// <summary>Gets the name the data source had when the row was created.</summary>
        public string OriginalName { get; }

        public string FullName
        {
            get { return BindingInfo != null ? BindingInfo.FullName : ModuleVariableId?.ToString(); }
        }

        public string Value { get; set; }
        public string Mask { get; set; }
        public int Index { get; set; }
        public DataSourceType Type { get; }
        public IDataBindingInfo BindingInfo { get; }
        public IList<IModuleVariableId> Sinks { get; } = new List<IModuleVariableId>();

        public string SourceDisplayName
        {
            get { return BindingInfo != null ? BindingInfo.SourceDisplayName : ModuleVariableId?.ModuleName; }
        }
    }
}
