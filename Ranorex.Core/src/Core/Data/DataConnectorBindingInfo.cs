using Ranorex.Libs;
using System;
using System.Linq;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// The Data Binding Info which encapsulates a data connector binding and created resp. updated by
    /// Ranorex Recorder while user selects a data connector cell in Recording UI.
    /// </summary>
    public class DataConnectorBindingInfo : DataBindingInfoBase
    {
        private readonly IDataContextInternal dataContext;

        /// <summary>
        /// Create new data binding info.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ownerGuid"></param>
        /// <param name="dataContext">Concrete context instance.</param>
        public DataConnectorBindingInfo(string name, CaseInsensitiveString ownerGuid, DataContext dataContext) : this(
            name, ownerGuid, dataContext as IDataContextInternal)
        {
        }

        /// <summary>
        /// Create new data binding info.
        /// </summary>
        /// <param name="name"></param>
        /// <param name="ownerGuid"></param>
        /// <param name="dataContext">Abstract context instance.</param>
        internal DataConnectorBindingInfo(string name, CaseInsensitiveString ownerGuid, IDataContextInternal dataContext) : base(name, ownerGuid)
        {
            this.dataContext = dataContext;
        }

        /// <summary>
        /// Gets the empty data binding info.
        /// </summary>
        public static DataConnectorBindingInfo Empty => new DataConnectorBindingInfo(string.Empty,
            (CaseInsensitiveString)Guid.Empty.ToString(), null);

        /// <summary>
        /// Gets the full name, including the source name (if available).
        /// </summary>
        public override string FullName
        {
            get
            {
                // Guard against an unparseable or empty owner GUID so the parent-context walk below cannot be
                // entered with an empty GUID that can never match a real connector.
                if (!Guid.TryParse(OwnerGuidString.ToString(), out var ownerId) || ownerId == Guid.Empty)
                {
                    return Name;
                }

                // The own source needs no qualification.
                if (dataContext?.Source != null && dataContext.Source.Connector.Id == ownerId)
                {
                    return Name;
                }

                // One pass over the lineage: return the name qualified by the source whose connector Id matches.
                foreach (var context in dataContext?.GetLineageContextsWithSources() ?? Enumerable.Empty<DataContext>())
                {
                    if (context.Source?.Connector != null && context.Source.Connector.Id == ownerId)
                    {
                        return context.Source.Connector.Name + "." + Name;
                    }
                }

                return Name;
            }
        }

        public override DataBindingType Type => DataBindingType.DataConnector;

        /// <summary>
        /// Gets or sets the value.
        /// </summary>
        public override string Value
        {
            get
            {
                return TargetContext.Get(this);
            }

            set
            {
                try
                {
                    var context = TargetContext;
                    var columnIndex = context.Source.Columns.IndexOf(Name);
                    var currentRowIndex = context.CurrentRowIndex - 1;
                    context.Source.Rows[currentRowIndex].Values.SetValue(value, columnIndex);
                }
                catch (Exception e)
                {
                    throw new RanorexException("Cannot set data cache value. ", e);
                }
            }
        }

        public override string Mask
        {
            get => "False";

            set { }
        }

        public override string MaskedUIValue
        {
            get
            {
                var context = TargetContext;
                if (context.Source.Connector.MaskedColumnNames.Contains(Name))
                {
                    return StringTools2.MaskString(context.Get(this));
                }

                return null;
            }
        }

        /// <summary>
        /// Gets a display name for the source where the binding info currently have.
        /// </summary>
        public override string SourceDisplayName
        {
            get
            {
                // Guard against an unparseable or empty owner GUID so the parent-context walk below cannot be
                // entered with an empty GUID that can never match a real connector.
                if (!Guid.TryParse(OwnerGuidString?.ToString(), out var ownerId) || ownerId == Guid.Empty)
                {
                    return null;
                }

                foreach (var context in dataContext?.GetLineageContextsWithSources() ?? Enumerable.Empty<DataContext>())
                {
                    if (context.Source?.Connector?.Id == ownerId)
                    {
                        return context.Source.Connector.Name;
                    }
                }

                return null;
            }
        }

        internal string[] Values
        {
            get
            {
                var cache = TargetContext?.Source;
                if (cache == null)
                {
                    return new string[0];
                }

                int? columnIndex = cache.Columns?.IndexOf(Name);
                if (!columnIndex.HasValue || columnIndex.Value < 0)
                {
                    return new string[0];
                }

                var values = new string[cache.Rows.Count];
                for (int i = 0; i < cache.Rows.Count; i++)
                {
                    values[i] = cache.Rows[i].Values[columnIndex.Value];
                }

                return values;
            }
        }

        internal IDataContextInternal TargetContext
        {
            get { return dataContext.GetTargetContext(FullName); }
        }
    }
}
