// Stand-in for the XNA gamer services (Microsoft.Xna.Framework.GamerServices), the console's
// gamer and marketplace service, which MonoGame lacks and no registry serves. It holds only the
// two members the game calls: the game always runs as an unpaid trial, and the marketplace
// completes no purchase. Only a test's own call may set IsTrialMode false.
namespace Microsoft.Xna.Framework.GamerServices
{
    public static class Guide
    {
        public static bool IsTrialMode { get; internal set; } = true;

        public static void ShowMarketplace(PlayerIndex player)
        {
        }
    }
}
