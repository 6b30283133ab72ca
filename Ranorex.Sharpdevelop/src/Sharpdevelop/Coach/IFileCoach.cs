using Ranorex.Common.Types;

namespace Ranorex.Sharpdevelop.Coach
{
    /// <summary>
    /// Interface for coaches that operate on a specific code file.
    /// </summary>
    internal interface IFileCoach
    {
        /// <summary>
        /// Is called when the code file is about to be saved.
        /// This gives coaches the possibility to do their actions before files are saved (e.g. writing new code).
        /// </summary>
        /// <returns>An opt with the <see cref="CoachResult" /> if the coach did actions, otherwise an empty opt.</returns>
        /// <seealso cref="DoCoachingOnClose" />
        Opt<CoachResult> DoCoachingOnSave();

        /// <summary>
        /// Is called when the code file is about to be closed.
        /// This gives coaches the possibility to do their actions before files are closed (e.g. writing new code).
        /// </summary>
        /// <returns>An opt with the <see cref="CoachResult" /> if the coach did actions, otherwise an empty opt.</returns>
        /// <seealso cref="DoCoachingOnSave" />
        Opt<CoachResult> DoCoachingOnClose();
    }
}
