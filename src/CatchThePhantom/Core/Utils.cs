using System;
using UnityEngine;
using CatchThePhantom.Core.Game;

namespace CatchThePhantom.Core
{
    /// <summary>
    /// Pomocná statická třída obsahující metody, které se mdeklarovat někde jinde, 
    /// ale zde se pomocí nich snáze dosáhne výsledného pohodlí
    /// </summary>
    public static class Utils
    {
        /// <summary>
        /// One shared instance, so quick successive calls do not start from the same time-based
        /// seed.
        /// </summary>
        private static Random _random = new Random();

        /// <summary>
        /// Metoda pro rychlejší zisk pseudonáhodného čísla
        /// </summary>
        /// <param name="maxValue">Maximální hodnota náhodného čísla (nesmí se opakovat)</param>
        /// <param name="minValue">Minimální hodnota náhodného čísla (může se opakovat)</param>
        /// <returns>Pseudonáhodné číslo</returns>
        public static int GetRandomInt(int maxValue, int minValue = 0)
        {
            // minValue is inclusive and maxValue exclusive, so GetRandomInt(6, 1) yields 1 to 5.
            return _random.Next(minValue, maxValue);
        }

        /// <summary>
        /// Pomocná statická metoda pro zaokrouhlování nepřesných hodnot
        /// </summary>
        /// <param name="angle">Úhel v rozmezí (-180) - 180</param>
        /// <returns>Jednu z: 0,90,180,270</returns>
        public static int RoundAngle(float angle)
        {
            // E.g. 100 gives 90, -100 gives 270, 10 gives 0 and 150 gives 180.
            if (angle > 75f && angle < 135f) return 90;
            if (angle < -75f && angle > -135f) return 270;
            if (angle < 75f && angle > -75f) return 0;
            return 180;
        }
    }
}
