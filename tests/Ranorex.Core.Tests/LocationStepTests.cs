/*
 * Parses a path whose equality predicate holds '*' and checks that it prints back unchanged, so
 * the character is kept as plain text.
 */
using Xunit;

namespace Ranorex.Core.Tests
{
    public class LocationStepTests
    {
        [Fact]
        public void EqualityPredicateTakesRegexCharactersLiterally()
        {
            var path = RxPath.Parse("/form[@title='Calculator']/button[@text='*']");

            Assert.Equal("/form[@title='Calculator']/button[@text='*']", path.ToString());
        }
    }
}
