using System;
using Xunit;

namespace BPXNA.Tests
{
    /// <summary>
    /// The one BP of the test run: MonoGame's graphics calls must come from the thread that made
    /// it, so every test shares it in one collection.
    /// </summary>
    public class GameFixture : IDisposable
    {
        public BP Game = new BP();

        public GameFixture()
        {
            Game.RunOneFrame();
        }

        public void Dispose()
        {
            Game.Dispose();
        }
    }

    [CollectionDefinition("Game")]
    public class GameCollection : ICollectionFixture<GameFixture>
    {
    }
}
