/*
 * Declares the maintenance-mode dialog contract and its result enum. Each of the three Show
 * methods returns the user's choice as a MaintenanceModeResult and also receives a report view
 * file path.
 */
using System.Windows.Forms;

using Ranorex.Core;
using Ranorex.Core.Repository;
using Ranorex.Core.Testing;
using Ranorex.Libs;


namespace Ranorex.Core.Controls.MaintenanceMode
{
    /// <summary>
    /// Interface for maintenance mode dialog.
    /// </summary>
    internal interface IMaintenanceModeDialog
    {
        MaintenanceModeResult ShowElementNotFound(RanorexException ex, Core.Repository.IRepositoryEntry repoItemInfo, 
            string reportViewFilePath);
        MaintenanceModeResult ShowExceptionMessage(RanorexException ex, 
            string reportViewFilePath);
        MaintenanceModeResult ShowAttributeValidation(ValidationException exception, IAttributeValidation attributeValidation, 
            string reportViewFilePath);
    }

    internal enum MaintenanceModeResult
    {
        /// <summary>
        /// Zero, so a default-initialized result reads as Unknown.
        /// </summary>
        Unknown=0,
        Continue=1,
        Abort=2,
        Retry=3,
        OpenReport=4,
        OpenSpy=5,
        InspectInSpy =6,
        EditAndRetry = 7,
        OpenSpyEmpty = 8,
        /// <summary>
        /// Each alias shares the numeric value of a primary member, so Ignore equals Continue (1),
        /// and a switch cannot list an alias and its target as separate cases.
        /// </summary>
        Ignore = Continue,
        Report = OpenReport,
        ViewInReportView = OpenReport,
        EditInSpyAndReplay = EditAndRetry,
        EditAttributeValues = EditAndRetry,
        Repair = Retry,
    }
}
