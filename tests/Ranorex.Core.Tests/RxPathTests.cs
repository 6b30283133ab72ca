/*
 * Checks that RxPath parsing normalizes spacing and the long descendant step, and that a parse
 * error reports the position where parsing stopped.
 */
using Xunit;

namespace Ranorex.Core.Tests
{
    public class RxPathTests
    {
        [Fact]
        public void ParsedPathPrintsInNormalizedForm()
        {
            var path = RxPath.Parse("/form[ @title = 'Calculator' ]/descendant-or-self::node()/button[@text~'^1$' and @enabled='True']");

            Assert.True(path.IsAbsolute);
            Assert.Equal(3, path.Length);
            // descendant-or-self::node() prints as //, and the path counts three steps: form, that
            // step, and button.
            Assert.Equal("/form[@title='Calculator']//button[@text~'^1$' and @enabled='True']", path.ToString());
            // Printing the path and parsing the text again must give the same string, so the
            // normal form is stable.
            Assert.Equal(path.ToString(), RxPath.Parse(path.ToString()).ToString());
        }

        [Fact]
        public void UnclosedPredicateIsRejected()
        {
            var ex = Assert.Throws<RxPathException>(() => RxPath.Parse("/form[@title='x'"));
            // The input has 16 characters, and the error is reported at position 17, past its end,
            // where the closing ']' is missing.
            Assert.Contains("position 17", ex.Message);
        }
    }
}
