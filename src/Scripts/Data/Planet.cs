/*
 * Holds one planet's progress in the game: its opened biomes, in the order they were opened, and
 * the upgrade level of each rocket component. A planet is built either fresh from an EPlanet,
 * which opens its first biome, or from a PlanetSave, and the planetSave property produces a new
 * snapshot of the same shape for saving. Opening a biome goes through addNewBiome, which notifies
 * a handler shared by all planets and grants achievements on Earth. Rocket upgrades read prices
 * from Balance, spend coins through Game.instance and raise levels, and CalcRocketStat turns a
 * level into a stat. Static helpers give each planet type's name, ring flag and color palette.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Data
{
    public class Planet
    {
        /// <summary>
        /// Signature of the callback that addNewBiome invokes with each biome it creates.
        /// </summary>
        public delegate void AddBiomeHandler(Biome biome);

        /// <summary>
        /// Keys for the five base colors that GetColors sets for every planet type; the other keys
        /// it returns are derived from these.
        /// </summary>
        public const string COLOR_GRASS = "grass";
        public const string COLOR_WATER = "water";
        public const string COLOR_SKY = "sky_color";
        public const string COLOR_SKY_GRADIENT = "sky_gradient_color";
        public const string COLOR_FOREST = "forest";

        private EPlanet _ePlanet;
        /// <summary>
        /// Static, so one handler chain is shared by every Planet instance and fires for biomes
        /// opened on any planet.
        /// </summary>
        private static AddBiomeHandler _addBiomeDel;
        /// <summary>
        /// Restores a planet from a save: biomes are rebuilt in the saved order, and the level
        /// array is cloned so the planet and the save object never share it and later upgrades do
        /// not write into the save.
        /// </summary>
        public Planet(PlanetSave planetSave)
        {
            this._ePlanet = planetSave.ePlanet;
            // Field initializers run before any constructor body, so _biomeList and
            // _rocketCompsLevels already exist here even though they are declared further down the
            // class.
            this._biomeList.Clear();
            foreach (BiomeSave biomeSave in planetSave.biomeSaves)
            {
                // Each biome gets this planet as its owner. Loading does not go through
                // addNewBiome, so the shared add-biome handler and the achievements are not
                // triggered for restored biomes.
                _biomeList.Add(new Biome(biomeSave, this));
            }
            _rocketCompsLevels = (int[])planetSave.rocketCompsLevels.Clone();
        }
        /// <summary>
        /// Starts a new planet: every rocket level is zero from the field initializer, and
        /// addNewBiome opens the biome for EBiome value 0 and calls the shared handler with it.
        /// </summary>
        public Planet(EPlanet ePlanet)
        {
            this._ePlanet = ePlanet;
            this.addNewBiome();
        }

        /// <summary>
        /// Total price of buying several upgrade levels of one component, summing the per-level
        /// price from the current level upward; levels 0 means use the UI multiplier
        /// UIController.mod. Example: at level 3 with levels 2 the result is the price at level 3
        /// plus the price at level 4. A negative levels skips the loop and returns 0.
        /// </summary>
        public double GetRocketPrice(ERocketComps eRocketComps, int levels=0)
        {
            if(levels == 0)
            {
                levels = UIController.mod;
            }

            // The planet type passed to Balance is the game's current planet, while the starting
            // level comes from this instance's array.
            var planet = Game.instance.GetCurrentPlanet();
            double price = 0;
            for(int i = 0; i < levels; i++)
            {
                price += Balance.GetRocketCompUpgradePrice(this._rocketCompsLevels[(int)eRocketComps] + i, eRocketComps, planet.ePlanet);
            }
            return price;
        }

        /// <summary>
        /// True when the humans biome is open on this planet and at least one component's price for
        /// mod levels is within the current coins; without that biome the result is false whatever
        /// the coins. Passing 0 makes every price use UIController.mod.
        /// </summary>
        public bool CanBuySomeRocketComp(int mod = 1)
        {
            if(this._biomeList.Find(p => p.eBiome == EBiome.HUMAN) != null)
            {
                foreach (ERocketComps erocketComps in Enum.GetValues(typeof(ERocketComps)))
                {
                    if (Game.instance.coins >= GetRocketPrice(erocketComps, mod))
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Buys UIController.mod levels of one component when the coins cover their summed price,
        /// withdrawing the coins before raising any level; when coins are short it returns false
        /// and changes nothing.
        /// </summary>
        public bool UpgradeRocketComp(ERocketComps eRocketComps)
        {
            if (GetRocketPrice(eRocketComps, 0) <= Game.instance.coins)
            {
                Game.instance.WithdrawCoins(GetRocketPrice(eRocketComps, 0));
                for (int i = 0; i < UIController.mod; i++)
                {
                    // Levels are raised one at a time on the game's current planet, and each call
                    // refreshes the rocket view, so the view updates once per level bought.
                    Game.instance.GetCurrentPlanet().IncreaseRocketCompLevel(eRocketComps);
                }
                return true;
            }

            return false;
        }

        /// <summary>
        /// Opens the next biome in EBiome order, because the new biome's enum value is the current
        /// count: with two biomes open it creates (EBiome)2. Once there are as many biomes as
        /// EBiome values it returns null and adds nothing.
        /// </summary>
        public Biome addNewBiome()
        {
            if (this._biomeList.Count >= Enum.GetValues(typeof(EBiome)).Length)
            {
                return null;
            }

            // The sixth biome and every later one (count >= StartGenderBiome) have genders.
            bool isGender = this._biomeList.Count >= Data.StartGenderBiome;
            Biome curBiome = new Biome((EBiome)this._biomeList.Count, this, isGender);
            this._biomeList.Add(curBiome);
            // The handler runs after the biome is already in the list, so a handler that reads
            // biomes or GetLastOpenBiome sees the new one.
            if(_addBiomeDel != null)
            {
                _addBiomeDel(curBiome);
            }

            // Achievements are granted only on Earth.
            if (this._ePlanet == EPlanet.EARTH)
            {
                switch(curBiome.eBiome)
                {
                    case EBiome.FISH:
                        Game.instance.mGPGSController.AddAchievement("<ACHIEVEMENT_ID_FISH_PLANET>");
                        break;
                    case EBiome.REPTILE:
                        Game.instance.mGPGSController.AddAchievement("<ACHIEVEMENT_ID_LIZARDS_PLANET>");
                        break;
                    case EBiome.HUMAN:
                        Game.instance.mGPGSController.AddAchievement("<ACHIEVEMENT_ID_HUMANS_PLANET>");
                        break;
                }
            }

            return curBiome;
        }

        /// <summary>
        /// The most recently added biome, which is the last one in list order; null when the planet
        /// has no biomes, as with a save that holds none.
        /// </summary>
        public Biome GetLastOpenBiome()
        {
            if(this._biomeList.Count > 0)
            {
                return this._biomeList[this._biomeList.Count - 1];
            }
            return null;
        }

        /// <summary>
        /// Advances every opened biome once per call, in the order they were opened.
        /// </summary>
        public void Update()
        {
            foreach (Biome biome in this._biomeList)
            {
                biome.Update();
            }
        }

        /// <summary>
        /// Builds a new PlanetSave on every read instead of returning a stored one. Biome saves
        /// keep list order, and the level array is cloned so the snapshot and the planet do not
        /// share it.
        /// </summary>
        public PlanetSave planetSave { get {
                PlanetSave planetSave = new PlanetSave();
                planetSave.ePlanet = this._ePlanet;
                planetSave.biomeSaves = new BiomeSave[this._biomeList.Count];
                planetSave.rocketCompsLevels = (int[])this._rocketCompsLevels.Clone();
                for (int i = 0; i < this._biomeList.Count; i++)
                {
                    planetSave.biomeSaves[i] = this._biomeList[i].biomeSave;
                }
                return planetSave;
            } }

        public EPlanet ePlanet { get { return this._ePlanet; } }

        /// <summary>
        /// Adds a handler to the shared chain; handlers accumulate, and registering the same
        /// handler twice makes it run twice for each new biome.
        /// </summary>
        public static void RegisterAddBiome(AddBiomeHandler _del)
        {
            _addBiomeDel += _del;
        }

        private List<Biome> _biomeList = new List<Biome>();
        /// <summary>
        /// Read-only wrapper over the live list: callers cannot add or remove through it, but they
        /// do see biomes added later.
        /// </summary>
        public IList<Biome> biomes
        {
            get
            {
                return this._biomeList.AsReadOnly();
            }
        }
        /// <summary>
        /// Linear scan of the opened biomes for one biome type; true on the first match.
        /// </summary>
        public bool IsBiomeOpened(EBiome ebiome)
        {
            foreach (Biome biome in this._biomeList)
            {
                if(biome.eBiome == ebiome)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// One level per ERocketComps value, indexed by the value cast to int, so the values must
        /// run from 0 to the count minus one; all start at zero.
        /// </summary>
        private int[] _rocketCompsLevels = new int[Enum.GetValues(typeof(ERocketComps)).Length];
        /// <summary>
        /// Raises one component by a single level and then refreshes the rocket view.
        /// </summary>
        public void IncreaseRocketCompLevel(ERocketComps eRocketComp)
        {
            this._rocketCompsLevels[(int)eRocketComp]++;
            UIRocketView.instance.UpdateStatus();
        }

        public int GetRocketCompLevel(ERocketComps eRocketComp)
        {
            return this._rocketCompsLevels[(int)eRocketComp];
        }

        /// <summary>
        /// Turns the component's current level into its stat through the matching Balance formula
        /// for this planet type; any component value without a case gives 0.
        /// </summary>
        public float CalcRocketStat(ERocketComps eRocketComp)
        {
            int level = GetRocketCompLevel(eRocketComp);
            switch (eRocketComp)
            {
                case ERocketComps.ENGINE:
                    return Balance.CalcEngineThrust(level, this.ePlanet);
                case ERocketComps.FUEL:
                    return Balance.CalcStageFuelCapacity(level, this.ePlanet);
                case ERocketComps.STREAMLINED:
                    return Balance.CalcStreamlining(level, this.ePlanet);
                case ERocketComps.WEIGHT:
                    return Balance.CalcStageWeight(level, this.ePlanet);
            }
            return 0;
        }

        /// <summary>
        /// Localized name of this planet's type, looked up through GetName on every read.
        /// </summary>
        public string name
        {
            get
            {
                return GetName(this.ePlanet);
            }
        }

        public bool hasCircles
        {
            get
            {
                return HasCircles(ePlanet);
            }
        }

        /// <summary>
        /// Only SATURN and URANUS return true; every other planet type returns false.
        /// </summary>
        public static bool HasCircles(EPlanet ePlanet)
        {
            if (ePlanet == EPlanet.SATURN || ePlanet == EPlanet.URANUS)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Builds a new palette for a planet type: five base colors from hex strings, then nine
        /// derived keys for the microworld, water and ground views, giving fourteen entries in
        /// every branch. The default branch serves EARTH and any value without its own case. Each
        /// call returns a fresh dictionary, so changes by a caller do not reach other calls.
        /// </summary>
        public static Dictionary<string, Color> GetColors(EPlanet eplanet)
        {
            Dictionary<string, Color> colors = new Dictionary<string, Color>();
            switch (eplanet)
            {
                default:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#207CDD"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#80DFFB"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#0161FF"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#79A446"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#1b607a"));

                    // Both arguments are the grass color. Dictionary.Add throws on a repeated key,
                    // so each key may be set only once per branch.
                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    // The only derived key that mixes two different base colors, grass and forest.
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                // Every planet case repeats the default branch's derivation with its own base
                // colors, so a new key must be added to every branch to keep the same key set for
                // all planets.
                case EPlanet.MOON:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#666677"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#222222"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#080808"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#999999"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#444455"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                case EPlanet.MARS:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#8b2400"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#f8a787"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#a93111"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#b04e4e"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#b00e4e"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                case EPlanet.VENUS:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#b65587"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#7859ff"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#511166"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#923163"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#5e3d99"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                case EPlanet.MERCURY:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#b49342"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#96dc62"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#225d1a"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#9c5e36"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#677748"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                case EPlanet.JUPITER:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#a3c84a"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#a87a43"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#7e7e7e"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#6f8c28"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#8b4c00"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                case EPlanet.SATURN:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#8553e9"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#8553e9"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#173e3f"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#3f9da0"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#3f3da0"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                case EPlanet.URANUS:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#404861"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#ac5743"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#3c4762"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#6686a3"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#4f3774"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                case EPlanet.NEPTUNE:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#5b83b1"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#caaf70"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#4db6a1"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#a6c1cd"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#a651cd"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
                case EPlanet.SUN:
                    colors.Add(COLOR_WATER, Utils.HexToColor("#ffffff"));
                    colors.Add(COLOR_SKY, Utils.HexToColor("#95938b"));
                    colors.Add(COLOR_SKY_GRADIENT, Utils.HexToColor("#2d373e"));
                    colors.Add(COLOR_GRASS, Utils.HexToColor("#ffe99e"));
                    colors.Add(COLOR_FOREST, Utils.HexToColor("#fff1ae"));

                    colors.Add("microworldBackground", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_GRASS]));
                    colors.Add("microworldSubColor1", colors[COLOR_FOREST]);
                    colors.Add("microworldSubColor2", colors[COLOR_SKY]);

                    colors.Add("waterBackground", colors[COLOR_WATER]);
                    colors.Add("waterDeepGradient", colors[COLOR_SKY_GRADIENT]);
                    colors.Add("waterRays", colors[COLOR_SKY]);

                    colors.Add("groundBackground", colors[COLOR_GRASS]);
                    colors.Add("groundSubColor1", colors[COLOR_FOREST]);
                    colors.Add("groundSubColor2", Utils.MiddleColor(colors[COLOR_GRASS], colors[COLOR_FOREST]));
                    break;
            }
            return colors;
        }
        
        /// <summary>
        /// Looks up the localized name by the key planetName followed by the enum value plus one,
        /// so enum value 0 reads planetName1.
        /// </summary>
        public static string GetName(EPlanet eplanet)
        {
            return Localization.instance.Get("planetName" + ((int)eplanet+1));
        }
    }
}
