/*
 * Turns a game id into a numeric seed, or makes a time-based random seed.
 */
using System;
using System.Text.RegularExpressions;

namespace Alralin.Modules.Game
{
    public static class GameHelpers
    {
        public static int GameIdToSeed(string gameId)
        {
            Regex reg = new Regex("[^0-9]");
            gameId = reg.Replace(gameId, String.Empty);
            // At most eight digits are kept so int.Parse cannot overflow; for example
            // "g-12345678901" becomes "12345678".
            gameId = gameId.Substring(0, Math.Min(8, gameId.Length));
            if (gameId == String.Empty)
            {
                gameId = "0";
            }
            int result = int.Parse(gameId);
            return result;
        }

        public static int GenerateRandomSeed()
        {
            // Multiplies a 0 to 99 random value by the current second and millisecond, so the seed
            // is 0 whenever either clock part is 0.
            return UnityEngine.Random.Range(0, 100) * DateTime.Now.Second * DateTime.Now.Millisecond;
        }
    }
}
