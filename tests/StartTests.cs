using Xunit;

namespace Tests
{
    public class StartTests
    {
        [Fact]
        public void FirstSceneLoadsAndAsksTheServerForItsStatus()
        {
            using (GameRun run = new GameRun())
            {
                Assert.True(run.WaitFor("cleanUpdateCache", 30), run.Output);
                Assert.StartsWith("--- screen init ", run.Screen());
            }
        }
    }
}
