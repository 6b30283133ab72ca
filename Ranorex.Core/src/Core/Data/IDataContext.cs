using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using WinForms = System.Windows.Forms;

using Ranorex.Core.Testing;
using Ranorex.Core.Repository;
using Ranorex.Libs;

namespace Ranorex.Core.Data
{
    /// <summary>
    /// Represents a <see cref="DataContext"/>.
    /// </summary>
    public interface IDataContext
    {
        /// <summary>
        /// The associated <see cref="DataCache"/> of this <see cref="DataContext"/>.
        /// </summary>
        DataCache Source { get; set; }

        /// <summary>
        /// the parent data context of the current data context
        /// </summary>
        DataContext Parent { get; }

        /// <summary>
        /// the current row context (of type <see cref="Row"/>)
        /// </summary>
        Row CurrentRow { get; }

        /// <summary>
        /// the index identifying the row within the data source
        /// </summary>
        int CurrentRowIndex { get; }

        /// <summary>
        /// All data parameters of this <see cref="DataContext"/>.
        /// </summary>
        IndexedDictionary<string, string> Parameters { get; }

        /// <summary>
        /// Gets all (in this and all parent-<see cref="DataContext">DataContexts</see>)
        /// available <see cref="DataColumn">DataColumns</see>.
        /// </summary>
        IList<DataConnectorBindingInfo> AvailableDataColumnNames { get; }

        /// <summary>
        /// Get the effective row combined from this and all parent contexts.
        /// </summary>
        Row EffectiveRow { get; }

        /// <summary>
        /// returns the value which is associated with the variable name
        /// </summary>
        string this[string variableName] { get; }

        ///<summary>
        /// Resets data context to its initial state
        /// </summary>
        void Reset();

        ///<summary>
        /// Resets data context to its initial state
        /// </summary>
        /// <param name="withAncestors">Indicate if also all parent data contexts should be reseted</param>
        void Reset(bool withAncestors);

        ///<summary>
        /// Reloads data from source
        /// </summary>
        void ReloadData();
        ///<summary>
        /// Reloads data from source
        /// </summary>
        void ReloadData(bool withAncestors);

        /// <summary>
        /// Clears the complete cached <see cref="DataContext"/> without reloading it.
        /// </summary>
        void ClearData();

        /// <summary>
        /// Sets the Range of the <see cref="DataContext"/>
        /// </summary>
        /// <param name="min">Lower bound of the context range.</param>
        /// <param name="max">Upper bound of the context range.</param>
        void SetRange(int min, int max);

        /// <summary>
        /// Sets the Range of the <see cref="DataContext"/>
        /// </summary>
        /// <param name="dataRange">A range object that encapsulates min and max bounds of the context range.</param>
        void SetRange(Ranorex.Core.Testing.DataRange dataRange);

        /// <summary>
        /// Similar to <see cref="GetDataRangeInvalidString(int min, int max, bool oneBasedErrorMessage)"/> with oneBasedErrorMessage = true.
        /// </summary>
        string GetDataRangeInvalidString(int min, int max);

        /// <summary>
        /// Checks, if given Range of the <see cref="DataContext"/>, is valid by checking whether it is a subset of the current range.
        /// </summary>
        /// <returns>If <c>null</c>, the range parameters are valid. If not <c>null</c>, the message is a reason why 
        /// it's an invalid range.</returns>
        string GetDataRangeInvalidString(int min, int max, bool oneBasedErrorMessage);

        /// <summary>
        /// Resets the Range of the <see cref="DataContext"/>.
        /// </summary>
        void SetFullRange();

        /// <summary>
        /// gets the next set of values
        /// </summary>
        bool Next();

        /// <summary>
        /// gets the next set of values
        /// </summary>
        /// <param name="withAncestors"></param>
        /// <returns></returns>
        bool Next(bool withAncestors);

        /// <summary>
        /// Item access over Data Binding Info
        /// </summary>
        string Get(IDataBindingInfo dataBindingInfo);

        /// <summary>
        /// Item access over Data Binding name
        /// </summary>
        string Get(string variableName);

        /// <summary>
        /// Sets or updates data parameter.
        /// </summary>
        /// <param name="name">parameter name</param>
        /// <param name="value">new or updated parameter value</param>
        void SetParameter(string name, string value);

        /// <summary>
        /// Removes a parameter.
        /// </summary>
        /// <param name="name">parameter name</param>
        /// <returns><c>true</c> if parameter was removed</returns>
        bool RemoveParameter(string name);
    }
}
