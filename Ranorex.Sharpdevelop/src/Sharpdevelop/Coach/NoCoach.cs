/*
 * Coach for unsupported files: both hooks always return None, so nothing is ever sent.
 */
using Ranorex.Common.Types;

namespace Ranorex.Sharpdevelop.Coach;

internal class NoCoach : IFileCoach
{
    public Opt<CoachResult> DoCoachingOnSave()
    {
        return Opt<CoachResult>.None;
    }

    public Opt<CoachResult> DoCoachingOnClose()
    {
        return Opt<CoachResult>.None;
    }
}
