/*
 * Checks the two results this test fixes for c.Utils.GetLength: a two-string array and null.
 */
using Xunit;

namespace Security.Tests
{
    public class CTests
    {
        [Fact]
        public void LengthCountsEachStringItsSeparatorAndTheTerminator()
        {
            Assert.Equal(8u, c.Utils.GetLength(new[] { "ab", "cde" }));
            Assert.Equal(1u, c.Utils.GetLength(null));
        }
    }
}
