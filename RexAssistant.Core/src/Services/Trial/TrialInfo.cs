using System;

namespace RexAssistant.Core.Services.Trial
{
    /// <summary>
    /// Read-side mirror of the license engine's trial state.
    /// </summary>
    public sealed class TrialInfo
    {
        public TrialInfo(DateTime firstUseUtc, DateTime expiresUtc, int daysLeft, bool invalid, bool expired)
        {
            // Stamps the kind without converting, so values coming from the engine compare as UTC.
            FirstUseUtc = DateTime.SpecifyKind(firstUseUtc, DateTimeKind.Utc);
            ExpiresUtc = DateTime.SpecifyKind(expiresUtc, DateTimeKind.Utc);
            DaysLeft = daysLeft;
            Invalid = invalid;
            // A clock-rewind (Invalid) also counts as Expired.
            Expired = expired || invalid;
        }

        public DateTime FirstUseUtc { get; }

        public DateTime ExpiresUtc { get; }

        public int DaysLeft { get; }

        /// <summary>FirstUseUtc is in the future — clock-rewind detection.</summary>
        public bool Invalid { get; }

        /// <summary>Trial window elapsed, or Invalid.</summary>
        public bool Expired { get; }
    }
}
