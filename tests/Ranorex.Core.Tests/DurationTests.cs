/*
 * Checks that Duration addition and subtraction on spans of many days give the exact day count, 40
 * days for 20 + 20 and 10 for 30 − 20.
 */
using System;
using Xunit;

namespace Ranorex.Core.Tests
{
    public class DurationTests
    {
        [Fact]
        public void LongDurationsAddAndSubtractWithoutWrapping()
        {
            var twentyDays = Duration.FromTimeSpan(TimeSpan.FromDays(20));
            var thirtyDays = Duration.FromTimeSpan(TimeSpan.FromDays(30));

            Assert.Equal(TimeSpan.FromDays(40), (twentyDays + twentyDays).TimeSpan);
            Assert.Equal(TimeSpan.FromDays(10), (thirtyDays - twentyDays).TimeSpan);
        }
    }
}
