/*
 * Immutable page offset that the wizard applies after a page's Continue. Because the constructor
 * is private, instances come only from the static fields and SkipPages.
 */
using Ranorex.Common.Types;
using Ranorex.Common.Validation;

namespace Ranorex.Mvvm.ViewModels.Navigation
{
    public sealed class ContinueAction
    {
        public static readonly ContinueAction GoToNextPage = new ContinueAction(1);
        public static readonly ContinueAction FinishWizard = new ContinueAction(32767);
        public static readonly ContinueAction StayOnPage = new ContinueAction(0);

        public static ContinueAction SkipPages(int skip)
        {
            skip.CheckGreaterEqual(1, nameof(skip));
            // Skipping n pages moves n + 1 forward. For example, SkipPages(2) gives offset 3,
            // which lands two pages after the next one.
            return new ContinueAction(GoToNextPage.Offset + skip);
        }

        internal int Offset { get; } = 1;

        private ContinueAction(int offset)
        {
            Offset = offset;
        }
    }
}
