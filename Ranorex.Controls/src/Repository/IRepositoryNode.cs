using System.Collections.Generic;
using Ranorex.Core.Repository;

namespace Ranorex.Controls.Repository
{
    /// <summary>
    /// A node of the repository tree and the entry it shows.
    /// </summary>
    public interface IRepositoryNode
    {
        IRepositoryNode NodeParent { get; }

        RepositoryEntry Entry { get; }

        IEnumerable<IRepositoryNode> NodeChildren { get; }
    }
}
