/*
 * Carries the game id that Server sends with its login call.
 */
namespace Kanga
{
    public class AuthDetails
    {
        public string authGameId;
    }
}
