/*
 * Extends IReturnVariable with an argument list, its count, edit flags, supported types and owning
 * repository. SetArguments replaces the whole Arguments set in one call and returns a bool.
 */
using Ranorex.Core.Repository;
using System.Collections.Generic;

namespace Ranorex.Core.Recorder
{
    internal interface IArguments : IReturnVariable
    {
        Arguments Arguments
        {
            get;
        }
        
        int ArgumentCount
        {
            get;
        }

        bool IsBrowsable
        {
            get;
        }

        bool IsReadOnly
        {
            get;
        }

        bool IsRenamable
        {
            get;
        }

        string PropertyName
        {
            get;
        }

        ICollection<System.Type> SupportedTypes
        {
            get;
        }

        ElementRepository Repository
        {
            get;
        }
        bool SetArguments(Arguments arguments);

        /// <summary>
        /// This is called by the RecordItemProperty.ValueChanged property - will trigger array/action/helper updates to screen properties grid
        /// </summary>
        void Refresh();

    }
}
