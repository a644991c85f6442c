/*
 * Returns fixed link strings for rating the game, reaching customer support and finding more
 * games, the same text on every call.
 */
namespace MelriLor.Core
{
    public static class Links
    {
        public static string RateGame()
        {
            return "http://links.example/rate/DC";
        }

        public static string CustomerSupport()
        {
            return "http://links.example/support/DC";
        }

        public static string MoreGames()
        {
            return "http://links.example/moregames/DC";
        }
    }
}
