using System.Collections.Generic;

namespace Ranorex.Plugin.Wpf.Core.TreeBuilding
{
    /// <summary>
    /// The nodes between a bottom and a top element, as gathered while walking up the parents.
    /// </summary>
    internal interface IStrauch<T>
    {
        T Bottom { get; }

        T Top { get; }

        bool Contains(T value);

        IEnumerable<T> GetAllNodes();

        void SetBottom(T bottom);

        void SetTop(T top);
    }
}
