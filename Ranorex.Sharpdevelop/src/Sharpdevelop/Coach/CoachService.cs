/*
 * Runs the file coaches when a file is saved or closed and sends any notification they return
 * through the injected notifications service. Init must run first: it registers the coach
 * notifications and subscribes to editor saves, which then arrive in FileSaved. Every run is
 * skipped while the coach option is off. Any exception from a coach is logged and does not reach
 * the caller.
 */
using System;
using ICSharpCode.Core;
using ICSharpCode.SharpDevelop;
using NLog;
using Ranorex.Common.Types;
using Ranorex.Contracts.Studio;
using Ranorex.Core.NotificationService;

namespace Ranorex.Sharpdevelop.Coach;

internal class CoachService : ICoachService
{
    private static readonly Logger logger = LogManager.GetCurrentClassLogger();

    private readonly INotificationsService notificationsService;

    public CoachService(INotificationsService notificationsService)
    {
        this.notificationsService = notificationsService;
    }

    public void Init()
    {
        RxCoachNotifications.RegisterNotifications(notificationsService);
        FileUtility.FileSaved += FileUtility_FileSaved;
    }

    public void FileSaved(string filename)
    {
        if (!CoachFactory.HasCoachForExtension(filename))
            return;
        // A saved file that is not open in the editor is not coached.
        if (!FileService.IsOpen(filename))
            return;
        IFileCoach coach = CoachFactory.CreateFileCoach(filename);
        PerformCoaching(() => coach.DoCoachingOnSave());
    }

    public void FileClosed(string filename)
    {
        // There is no extension check here: an unmatched file gets NoCoach and produces no
        // notification.
        IFileCoach coach = CoachFactory.CreateFileCoach(filename);
        PerformCoaching(() => coach.DoCoachingOnClose());
    }

    private void PerformCoaching(Func<Opt<CoachResult>> coachingFunc)
    {
        if (!AlvoViaOptions.RxCoachEnabled) return;
        try
        {
            var result = coachingFunc.Invoke();
            // Nothing is sent when the coach found nothing or returned a result without a token.
            if (result.HasValue && result.Value.NotificationToken != null)
                this.notificationsService.Send(result.Value.NotificationToken);
        }
        catch (Exception e)
        {
            logger.Error(e, "There was an error while trying to use RxCoach.");
        }
    }

    private void FileUtility_FileSaved(object sender, FileNameEventArgs e)
    {
        FileSaved(e.FileName);
    }
}
