/*
 * A finished job with its JobData, a settable new flag, report availability and a settable error
 * text.
 */
using Ranorex.Dex.Common.Dto;

namespace Ranorex.Dex.Client.Panel.Logic.ViewModels
{
    public interface IFinishedJobViewModel
    {
        bool IsNew { get; set; }
        bool IsReportAvailable { get; }
        JobData Job { get; }
        string ErrorText { get; set; }
    }
}
