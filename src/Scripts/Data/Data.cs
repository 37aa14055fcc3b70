/*
 * Holds game tuning constants and price tables, plus static helpers that format large numbers and
 * durations with localized suffixes and add up profit over all planets' biomes. GetTime and
 * GetTimeHM share five cached unit strings, which whichever runs first loads from Localization.
 * GetMutagenProfit and CalcProfit read live state from Game.instance, so they need the game
 * instance to exist.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace Scripts.Data
{
    public class Data
    {
        public const int ConvertMutagenPrice = 100;
        public const int RewindWeekPrice = 80;
        public const int RechargeBoosterCost = 10;
        public const int RubyRewardForAd = 5;
        public const int MaxAnimalInBiome = 6;
        /// <summary>
        /// The index of the first biome whose animals have genders.
        /// </summary>
        public const int StartGenderBiome = MaxAnimalInBiome - 1;
        public const int BoosterTime = 7200; // 2h
        /// <summary>
        /// 84 blocks of two hours is 168 hours, so this is 604800 seconds, or seven days.
        /// </summary>
        public const int WeekTime = BoosterTime * 84; // one week time
        public const int OfflineTimeForAd = 20 * 60; // 20 min
        public const float AdRestTime = 2.5f * 60; // restart ad time in sec
        public const int CreatingAnimalTime = 4;


        public static int[] UpgradePairingChancePriceArray =
        {
            200,
            300,
            400,
            500,
            600
        };

        public static int[] UpgradeMultiplyCoinsPriceArray =
        {
            20,
            40,
            60,
            80,
            100,
            120,
            140,
            160,
            180,
            200,
        };

        public static int[] UpgradeBoosterPriceArray =
        {
            50,
            100,
            150,
            200,
            300,
        };

        public static int[] InAppRubyArray =
        {
            300,
            700,
            2000,
        };

        public static int[] LevelStars =
        {
            10,
            20,
            50,
            100,
            150,
            200,
            250,
            300,
            400,
            500,
            600,
            700,
            800,
            900,
            1000,
        };

        public static int[] UpgradeProfitArray =
        {
            10,
            20,
            50,
            100,
            150,
            200,
            250,
            300,
        };

        /// <summary>
        /// This array, MUpgradePriceArray and MUpgradeEArray each have 29 entries and line up by
        /// index; wherever MUpgradeEArray holds TIME this array holds 1, while the PROFIT entries
        /// count up from 1 to 24.
        /// </summary>
        public static int[] MUpgradeProfitArray =
        {
            1, 2, 3, 1, 4, 5, 6, 7, 8, 1, 9, 10, 11, 12, 13, 1, 14, 15, 16, 17, 18, 1, 19, 20,
            21, 22, 23, 1, 24,
        };

        /// <summary>
        /// Stored as double because the later prices, up to 1e14, are beyond the range of int.
        /// </summary>
        public static double[] MUpgradePriceArray =
        {
            20, 50, 120, 250, 500,
            1000, 4000, 7000, 10000,
            50000, 100000, 500000,
            1000000, 5000000, 10000000,
            50000000, 100000000, 500000000,
            1000000000, 5000000000, 10000000000,
            50000000000, 100000000000, 500000000000,
            1000000000000, 5000000000000, 10000000000000,
            50000000000000, 100000000000000
        };

        public static EUpgradeMutagen[] MUpgradeEArray =
        {
            EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT,
            EUpgradeMutagen.TIME, EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT,
            EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT, EUpgradeMutagen.TIME, EUpgradeMutagen.PROFIT,
            EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT,
            EUpgradeMutagen.PROFIT, EUpgradeMutagen.TIME, EUpgradeMutagen.PROFIT,
            EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT,
            EUpgradeMutagen.PROFIT, EUpgradeMutagen.TIME, EUpgradeMutagen.PROFIT,
            EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT, EUpgradeMutagen.PROFIT,
            EUpgradeMutagen.PROFIT, EUpgradeMutagen.TIME, EUpgradeMutagen.PROFIT,
        };


        /// <summary>
        /// Cached localized unit strings; an empty timeM means they have not been loaded yet.
        /// </summary>
        private static string timeM = string.Empty;

        private static string timeS = string.Empty;

        private static string timeH = string.Empty;

        private static string timeMfull = string.Empty;

        private static string timeHfull = string.Empty;

        /// <summary>
        /// Divides by 1000 until the value drops below 1000, counting the steps to choose the "num"
        /// + step suffix key. For example, 1234567 becomes 1.234567 after two steps and prints as
        /// 1.23 followed by the "num2" text.
        /// </summary>
        public static string GetValue(double value)
        {
            var point = 0;
            var rnd = 0;
            // Infinity divided by 1000 stays infinite, so without these checks the loop would
            // never end; infinity and NaN are printed as they are.
            while (!double.IsInfinity(value) && !double.IsNaN(value) && value >= 1000)
            {
                // Two decimals are kept only once the value has been scaled; a value under 1000 is
                // rounded to a whole number.
                rnd = 2;
                value /= 1000;
                point++;
            }

            return Math.Round(value, rnd) + (point == 0
                       ? string.Empty
                       : " " + Localization.instance.Get("num" + point));
        }

        public static string GetTime(float value)
        {
            // All five strings are loaded together, so checking timeM alone is enough to tell
            // whether they are loaded.
            if (timeM == string.Empty)
            {
                timeM = Localization.instance.Get("m");
                timeS = Localization.instance.Get("s");
                timeH = Localization.instance.Get("h");
                timeMfull = Localization.instance.Get("minutes");
                timeHfull = Localization.instance.Get("hours");
            }

            // Seconds are rounded up, so 125.3 gives 2 minutes and 6 seconds, and 59.5 gives 0
            // minutes and 60 seconds with the minutes part left out.
            var min = (int) Mathf.Floor(value / 60f);
            var sec = (int) Mathf.Ceil(value % 60f);

            return (min > 0 ? min + timeM + " " : string.Empty) + sec + timeS;
        }

        public static string GetTimeHM(float value, bool full = false, bool addSpaces = true)
        {
            if (timeM == string.Empty)
            {
                timeM = Localization.instance.Get("m");
                timeS = Localization.instance.Get("s");
                timeH = Localization.instance.Get("h");
                timeMfull = Localization.instance.Get("minutes");
                timeHfull = Localization.instance.Get("hours");
            }

            var maxDelta = 60 * 60;
            // Durations under an hour go to GetTime and keep their seconds; longer ones show only
            // hours and minutes.
            if (value < maxDelta) return GetTime(value);
            var hour = (int) Mathf.Floor(value / maxDelta);
            // For 3725 seconds this gives 1 hour and 2 minutes, and the 5 leftover seconds are
            // dropped.
            var min = (int) Mathf.Floor((value % maxDelta) / 60f);

            return (hour > 0 ? hour + (addSpaces ? " " : string.Empty) + (full ? timeHfull : timeH) + " " : string.Empty) + min + (addSpaces ? " " : string.Empty) + (full ? timeMfull : timeM);
        }

        public static int GetMutagenProfit()
        {
            // The cast truncates, so a mutagen count of 250 yields 2.
            return (int) (Game.instance.mutagen / 100);
        }


        /// <summary>
        /// Each biome adds its profit scaled by how many of its profitTime periods fit into time,
        /// so a profit of 10 with a profitTime of 5 adds 2 when time is 1.
        /// </summary>
        public static double CalcProfit(float time = 1)
        {
            double result = 0;
            foreach (var item in Game.instance.planets)
            foreach (var biome in item.biomes)
                result += biome.profit * (time / biome.profitTime);

            return result;
        }
    }
}
