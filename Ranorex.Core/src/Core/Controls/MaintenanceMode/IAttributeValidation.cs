/*
 * Describes one attribute validation for maintenance mode: the checked element, its RxPath, the
 * applied match and the repository item, plus report metadata inherited from IReportMetadata.
 */
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;
using Ranorex.Core;
using Ranorex.Core.Repository;
using System.IO;
using Ranorex.Libs;

namespace Ranorex.Core.Controls.MaintenanceMode
{
    internal interface IAttributeValidation : IReportMetadata
    {
        IElement Element { get; }
        RxPath Path { get; }
        IMatch Match { get; }
        RepoItemInfo RepoItemInfo { get; }
    }
}
