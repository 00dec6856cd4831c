using Xunit;

namespace EVTEREL.Tests
{
    public class Smoke
    {
        [Fact]
        public void Runs() { Assert.True(true); }
    }
}
