/*
 * Checks a repository file when it is saved. It loads the repository from disk and runs its checks
 * in order, returning the first notification found. Closing a repository never produces a
 * notification.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Ranorex.Common.Types;
using Ranorex.Core.Repository;

namespace Ranorex.Sharpdevelop.Coach;

internal class RepositoryCoach : IFileCoach
{
    /// <summary>
    /// Allowed search timeout range, with both ends included.
    /// </summary>
    public static readonly Duration SearchTimeoutLowerLimit = Duration.FromTimeSpan(TimeSpan.FromSeconds(10));
    public static readonly Duration SearchTimeoutUpperLimit = Duration.FromTimeSpan(TimeSpan.FromMinutes(5));
    private readonly string fileName;

    /// <summary>
    /// A timeout problem is reported ahead of variables in a rooted folder.
    /// </summary>
    private readonly IEnumerable<Func<ElementRepository, Opt<CoachResult>>> coachingOnSaveFunctions =
    [
        CheckTimeoutDuration,
        VariableInRootedFolder
    ];

    public RepositoryCoach(string filename)
    {
        fileName = filename;
    }

    public Opt<CoachResult> DoCoachingOnSave()
    {
        var repository = ElementRepository.CreateFromFile(fileName);
        foreach (var func in coachingOnSaveFunctions)
        {
            var opt = func.Invoke(repository);
            if (opt.HasValue)
                return opt;
        }

        return Opt<CoachResult>.None;
    }

    public Opt<CoachResult> DoCoachingOnClose()
    {
        return Opt<CoachResult>.None;
    }

    private static Opt<CoachResult> VariableInRootedFolder(ElementRepository repository)
    {
        // Only rooted folders are inspected. The first whose relative base path contains variables
        // is reported.
        foreach (var folder in repository.AllFolders.OfType<RootedRepositoryFolder>())
            if (folder.RelativeBasePath.HasVars)
                return Opt.From(new CoachResult(RxCoachNotifications.VariableInRootedFolderNoti));

        return Opt<CoachResult>.None;
    }


    private static Opt<CoachResult> CheckTimeoutDuration(ElementRepository repository)
    {
        if (HasIncorrectSearchTimeout(repository))
            return Opt.From(new CoachResult(RxCoachNotifications.LongTimeoutDurationNoti));
        return Opt<CoachResult>.None;
    }

    private static bool HasIncorrectSearchTimeout(ElementRepository repository)
    {
        // Every item is checked against both limits. A 5-second or 6-minute timeout is flagged,
        // while exactly 10 seconds or 5 minutes passes.
        foreach (var item in repository.AllItems)
            if (item.SearchTimeout < SearchTimeoutLowerLimit || item.SearchTimeout > SearchTimeoutUpperLimit)
                return true;
        return false;
    }
}
