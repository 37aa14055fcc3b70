/*
 * Models one biome on a planet: its animals, level, star count and periodic coin profit. Update
 * must be called every frame. It advances two timers, paying _profit through OnProfit each time
 * the profit interval passes and adding an animal each time Data.CreatingAnimalTime passes, up to
 * Data.MaxAnimalInBiome. UpdateData recalculates profit and interval from Balance, level stars and
 * the upgrader's speed multiplier; it runs on construction and after each level purchase. Paring
 * consumes two animals and yields a mutation, which adds a new biome to the planet, or else a
 * ruby, mutagen or coin bonus. Static delegates report animal additions and removals for all
 * biomes together.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Scripts.Data
{
    public class Biome
    {
        /// <summary>
        /// For example, a planet whose enum value is 7 with an INSECT biome (5 variations) gives 7
        /// % 5 + 1 = 3. Humans on SUN always get 6.
        /// </summary>
        public int Variation
        {
            get
            {
                if (planet.ePlanet == EPlanet.SUN && eBiome == EBiome.HUMAN)
                {
                    return 6;
                }
                else
                {
                    return ((int)planet.ePlanet % viewVariationCount) + 1;
                }
            }
        }

        private readonly List<Animal> _animalList = new List<Animal>();
        private EBiome _eBiom;
        private Planet _planet;

        private int _level = 1;
        private float _animalTime;
        /// <summary>
        /// Seconds between payouts, derived by ApplyStars and UpdateData; halving stops once it
        /// reaches 1 or less.
        /// </summary>
        private float _ProfitTime;
        private float _deltaProfitTime;
        private int _stars;
        private double _profit;

        //Паренгг
        private bool _isOpenToPairing = true;

        //Мутация в гомосеть
        private bool _isGender;

        private OnProfitHandler _onProfitDel;
        private OnUpdateDataHandler _onUpdateDataDel;

        /// <summary>
        /// Static, so handlers registered here fire for animals of every Biome instance.
        /// </summary>
        private static OnAddAnimalHandler _onAddAnimalDel;
        private static OnRemoveAnimalHandler _onRemoveAnimalDel;

        /// <summary>
        /// Restores level and flags from a save; animals and timers are not saved, so a fresh set
        /// is created by init.
        /// </summary>
        public Biome(BiomeSave biomeSave, Planet planet)
        {
            _eBiom = biomeSave.eBiome;
            _planet = planet;
            _level = biomeSave.level;
            _isGender = biomeSave.isGender;
            _isOpenToPairing = biomeSave.isOpenToPairing;
            init();
        }

        public Biome(EBiome eBiom, Planet planet, bool isGender = false)
        {
            _eBiom = eBiom;
            _planet = planet;
            _isGender = isGender;
            init();
        }

        /// <summary>
        /// Seeds four animals through AddAnimal, which fires the static add callback during
        /// construction. It then closes pairing for HUMAN, overriding any saved flag, and computes
        /// profit data.
        /// </summary>
        private void init()
        {
            for (var i = 0; i < 4; i++)
            {
                AddAnimal();
            }

            if (_eBiom == EBiome.HUMAN)
            {
                _isOpenToPairing = false;
            }

            UpdateData();
        }

        public void Update()
        {
            _deltaProfitTime += Time.deltaTime;
            _animalTime += Time.deltaTime;

            // When triggered, OnProfit resets the timer to 0 rather than subtracting, so any
            // overshoot past _ProfitTime is dropped.
            if (_deltaProfitTime >= _ProfitTime)
            {
                OnProfit();
            }

            // The timer resets even when the biome is full and AddAnimal returns null.
            if (_animalTime >= Data.CreatingAnimalTime)
            {
                _animalTime = 0;
                AddAnimal();
            }
        }

        public void AddAnimal()
        {
            AddAnimal(Vector2.zero);
        }

        public Animal AddAnimal(Vector2 position)
        {
            // A full biome returns null and fires no callback.
            if (_animalList.Count >= Data.MaxAnimalInBiome)
            {
                return null;
            }

            // Picks the smallest free id starting at 1; for ids 1, 2 and 4 it returns 3, so ids of
            // removed animals are reused.
            var newAnimalId = 1;
            while (_animalList.Find(p => p.id == newAnimalId) != null)
            {
                newAnimalId++;
            }

            // Repeats the Variation property's rule. The result is at least 1, so Animal's random
            // pick is never used from here; its gender remapping still applies.
            int newVariation = ((int)planet.ePlanet % viewVariationCount) + 1;
            if (planet.ePlanet == EPlanet.SUN && eBiome == EBiome.HUMAN)
            {
                newVariation = 6;
            }

            var newAnimal = new Animal(this, newAnimalId, GetGenderForNext(), newVariation);
            newAnimal.SetStartPosition(position);
            _animalList.Add(newAnimal);

            if (_onAddAnimalDel != null)
            {
                _onAddAnimalDel(newAnimal);
            }

            return newAnimal;
        }

        /// <summary>
        /// Without gender mode, this returns NONE. With it, any non-male animal counts as female.
        /// Three or more males force FEMALE, and three or more females force MALE, so four seeded
        /// animals cannot all share one gender. Otherwise, integer Random.Range(1, 3) yields 1 or 2
        /// cast to EGender.
        /// </summary>
        private EGender GetGenderForNext()
        {
            if (_isGender)
            {
                var male = 0;
                var female = 0;

                foreach (var animal in _animalList)
                {
                    if (animal.eGender == EGender.MALE)
                    {
                        male++;
                    }
                    else
                    {
                        female++;
                    }
                }

                if (male >= 3)
                {
                    return EGender.FEMALE;
                }

                if (female >= 3)
                {
                    return EGender.MALE;
                }

                return (EGender)UnityEngine.Random.Range(1, 3);
            }

            return EGender.NONE;
        }

        private void RemoveAnimal(Animal animal)
        {
            _animalList.Remove(animal);

            if (_onRemoveAnimalDel != null)
            {
                _onRemoveAnimalDel(animal);
            }
        }

        /// <summary>
        /// Listeners run before the coins are added.
        /// </summary>
        private void OnProfit()
        {
            _deltaProfitTime = 0;

            if (_onProfitDel != null)
            {
                _onProfitDel();
            }

            Game.instance.AddCoins(_profit);
        }

        /// <summary>
        /// Order matters here. _profit must be set before ApplyStars, because ApplyStars multiplies
        /// it. ApplyStars also resets _ProfitTime from Balance, so the speed halving below starts
        /// fresh on each call instead of compounding.
        /// </summary>
        public void UpdateData()
        {
            _profit = Balance.getBiomeProfit(this);

            _stars = getStars();
            ApplyStars();

            var mult = Game.instance.upgrader.SpeedMult;

            // Same rule as ApplyStars: each unit of speed multiplier halves the interval (floored)
            // while it is above 1. Units left over double the profit instead. For example, an
            // interval of 2 with a multiplier of 3 halves once to 1, and the remaining 2 units
            // give ×4 profit.
            while (_ProfitTime > 1 && mult != 0)
            {
                _ProfitTime = Mathf.Floor(_ProfitTime / 2);
                mult -= 1;
            }

            _profit *= Math.Pow(2, mult);

            if (_onUpdateDataDel != null)
            {
                _onUpdateDataDel();
            }
        }

        /// <summary>
        /// If either animal is not in this biome, this returns FAIL and removes nothing. Every
        /// other outcome removes both animals at the end.
        /// </summary>
        public PairingResult Paring(Animal animal1, Animal animal2)
        {
            var result = new PairingResult();

            if (!_animalList.Contains(animal1) || !_animalList.Contains(animal2))
            {
                result.eResult = EPairingResult.FAIL;
                return result;
            }

            if (_isGender && animal1.eGender == animal2.eGender)
            {
                result.eResult = EPairingResult.HOMOSEX;
            }
            else if (UnityEngine.Random.Range(0f, 100f) < Balance.GetMutChance(this) && _isOpenToPairing)
            {
                Game.instance.AddScores(1);
                _isOpenToPairing = false;
                var newBiome = _planet.addNewBiome();
                UINewBiome.Show(newBiome);
                result.eResult = EPairingResult.MUTATION;

                // Integer Random.Range(1, 5) picks one of the sounds good1 to good4.
                AudioController.PlaySound("good" + UnityEngine.Random.Range(1, 5), 1);
                AudioController.MuffleMusic(0.1f, 0.5f, 1.5f);

                // Each tutorial dialog fires only on EARTH, for its biome type, and while its step
                // is still relevant.
                if (_planet.ePlanet == EPlanet.EARTH)
                    if (newBiome.eBiome == EBiome.MULTICELLUAR)
                        if (Tutorial.GetInstance().IsStepRelevant(3))
                        {
                            Tutorial.GetInstance().SetProgress(3);
                            Game.instance.uiController.ShowDialog(Localization.instance.Get("tutorialStep2"));
                        }
                if (_planet.ePlanet == EPlanet.EARTH)
                {
                    if (newBiome.eBiome == EBiome.AMPHIBIAN)
                        if (Tutorial.GetInstance().IsStepRelevant(8))
                        {
                            Tutorial.GetInstance().SetProgress(8);
                            Game.instance.uiController.ShowDialog(Localization.instance.Get("tutorialStep3"));
                        }
                }
                if (_planet.ePlanet == EPlanet.EARTH)
                {
                    if (newBiome.eBiome == EBiome.RODENT)
                        if (Tutorial.GetInstance().IsStepRelevant(12))
                        {
                            Tutorial.GetInstance().SetProgress(12);
                            Game.instance.uiController.ShowDialog(Localization.instance.Get("tutorialStep4"));
                        }
                }
                if (_planet.ePlanet == EPlanet.EARTH)
                {
                    if (newBiome.eBiome == EBiome.HUMAN)
                        if (Tutorial.GetInstance().IsStepRelevant(17))
                        {
                            Tutorial.GetInstance().SetProgress(17);
                            Game.instance.uiController.ShowDialog(Localization.instance.Get("tutorialStep5"));
                        }
                }
            }
            else
            {
                result.eResult = EPairingResult.BONUS;

                // The ruby bonus has a 1.5% chance. The mutagen bonus uses a second, independent
                // 10% roll, so it occurs about 0.985 × 0.1 ≈ 9.85% of the time, and coins take the
                // rest.
                if (UnityEngine.Random.Range(0f, 1f) < 0.015f)
                {
                    result.bonusValue = 1;
                    result.eBonus = EPairingBonus.RUBY;
                    Game.instance.AddRuby((int)result.bonusValue);
                }
                else if (UnityEngine.Random.Range(0f, 1f) < 0.1f)
                {
                    // One percent of current mutagen, scaled by 0.8 to 1.2 and floored at 1; for
                    // example, 500 mutagen gives 4 to 6.
                    var mutBonus = Game.instance.mutagen * 0.01f * UnityEngine.Random.Range(0.8f, 1.2f);
                    if (mutBonus < 1)
                    {
                        mutBonus = 1;
                    }
                    result.bonusValue = mutBonus;
                    result.eBonus = EPairingBonus.MUTAGEN;
                    Game.instance.AddMutagen(result.bonusValue);
                }
                else
                {
                    // Ten times the base profit of Data.CalcProfit(1), scaled by 0.8 to 1.2 and
                    // floored at 1.
                    var bonusCoins = Data.CalcProfit(1) * 10 * UnityEngine.Random.Range(0.8f, 1.2f);
                    if (bonusCoins < 1)
                    {
                        bonusCoins = 1;
                    }
                    result.bonusValue = bonusCoins;
                    result.eBonus = EPairingBonus.COINS;
                    Game.instance.AddCoins(result.bonusValue);
                }
            }

            RemoveAnimal(animal1);
            RemoveAnimal(animal2);

            return result;
        }

        /// <summary>
        /// If withdrawing the total cost fails, neither the level nor the profit data changes.
        /// </summary>
        public void IncreseLevels(int levelsCount)
        {
            if (Game.instance.WithdrawCoins(getSeveralLevelsCost(levelsCount)))
            {
                _level += levelsCount;
                UpdateData();
            }
        }

        /// <summary>
        /// Each star halves the floored interval while it is above 1, and stars left over double
        /// profit. For example, a start interval of 8 with 4 stars goes 8 → 4 → 2 → 1, then the
        /// remaining star gives ×2 profit; an interval of 5 floors to 2 and then 1.
        /// </summary>
        private void ApplyStars()
        {
            _ProfitTime = Balance.getBiomeStartProfitTime(this);

            var tempStars = _stars;

            while (_ProfitTime > 1 && tempStars != 0)
            {
                _ProfitTime = Mathf.Floor(_ProfitTime / 2);
                tempStars -= 1;
            }
            _profit *= Math.Pow(2, tempStars);
        }

        /// <summary>
        /// Counts the thresholds in Data.LevelStars that the level has reached; with thresholds 25,
        /// 50 and 100, level 60 gives 2 stars.
        /// </summary>
        private int getStars()
        {
            var res = 0;
            for (var i = 0; i < Data.LevelStars.Length; i++)
            {
                if (_level >= Data.LevelStars[i])
                {
                    res += 1;
                }
            }
            return res;
        }

        /// <summary>
        /// Sums the cost of each level from the current one upward; at level 3 with a count of 2,
        /// this is cost(3) + cost(4). A count of 0 or less returns 0.
        /// </summary>
        public double getSeveralLevelsCost(int levelsCount)
        {
            double sum = 0;
            for (var i = 0; i < levelsCount; i++)
            {
                sum += Balance.getBiomeLevelCost(_level + i, this);
            }
            return sum;
        }

        /// <summary>
        /// Список животных
        /// </summary>
        public IList<Animal> Animals
        {
            get
            {
                // A read-only wrapper over the live list, so it reflects later additions and
                // removals.
                return _animalList.AsReadOnly();
            }
        }

        /// <summary>
        /// Уровень
        /// </summary>  
        public int level
        {
            get
            {
                return _level;
            }
        }

        /// <summary>
        /// Тип биома
        /// </summary>
        public EBiome eBiome
        {
            get
            {
                return _eBiom;
            }
        }

        public BiomeSave biomeSave
        {
            get
            {
                // A new snapshot on each read; it holds no animals or timers.
                return new BiomeSave()
                {
                    eBiome = _eBiom,
                    level = _level,
                    isGender = _isGender,
                    isOpenToPairing = _isOpenToPairing
                };
            }
        }

        /// <summary>
        /// Прибыль
        /// </summary>
        public double profit
        {
            get
            {
                return _profit;
            }
        }

        /// <summary>
        /// Время прибыли
        /// </summary>
        public float profitTime
        {
            get
            {
                return _ProfitTime;
            }
        }

        /// <summary>
        /// Дельта времени прибыли
        /// </summary>
        public float deltaProfitTime
        {
            get
            {
                return _deltaProfitTime;
            }
        }

        /// <summary>
        /// Планета
        /// </summary>
        public Planet planet
        {
            get
            {
                return _planet;
            }
        }

        /// <summary>
        /// Открыт под спарку
        /// </summary>
        public bool IsOpenToPairing
        {
            get
            {
                return _isOpenToPairing;
            }
        }

        /// <summary>
        /// Локализация биома
        /// </summary>
        public string name
        {
            get
            {
                // The key is offset by one from the enum value, so the first EBiome member maps to
                // biomeName1.
                return Localization.instance.Get("biomeName" + (int)(eBiome + 1));
            }
        }

        /// <summary>
        /// Invokes the new handler once immediately, so a listener can sync before the next payout.
        /// </summary>
        public void RegisterOnProfit(OnProfitHandler _del)
        {
            _onProfitDel += _del;
            _del();
        }

        public void RegisterOnUpdateData(OnUpdateDataHandler _del)
        {
            _onUpdateDataDel += _del;
        }

        public static void RegisterAddAnimal(OnAddAnimalHandler _del)
        {
            _onAddAnimalDel += _del;
        }

        public static void RegisterRemoveAnimal(OnRemoveAnimalHandler _del)
        {
            _onRemoveAnimalDel += _del;
        }

        public void UnRegisterOnProfit(OnProfitHandler _del)
        {
            _onProfitDel -= _del;
        }

        public void UnRegisterOnUpdateData(OnUpdateDataHandler _del)
        {
            _onUpdateDataDel -= _del;
        }

        public static void UnRegisterAddAnimal(OnAddAnimalHandler _del)
        {
            _onAddAnimalDel -= _del;
        }

        public static void UnRegisterRemoveAnimal(OnRemoveAnimalHandler _del)
        {
            _onRemoveAnimalDel -= _del;
        }

        public delegate void OnProfitHandler();
        public delegate void OnUpdateDataHandler();
        public delegate void OnAddAnimalHandler(Animal animal);
        public delegate void OnRemoveAnimalHandler(Animal animal);

        /// <summary>
        /// Id биома
        /// </summary>
        public float id {
            get
            {
                // Returns 1 to 15 in biome order, as a float; unlisted values return 0.
                switch(_eBiom)
                {
                    case EBiome.DNA: return 1;
                    case EBiome.VIRUS: return 2;
                    case EBiome.BACTERIUM: return 3;
                    case EBiome.UNICELLUAR: return 4;
                    case EBiome.MULTICELLUAR: return 5;
                    case EBiome.INSECT: return 6;
                    case EBiome.FISH: return 7;
                    case EBiome.AMPHIBIAN: return 8;
                    case EBiome.REPTILE: return 9;
                    case EBiome.BIRD: return 10;
                    case EBiome.RODENT: return 11;
                    case EBiome.HERBIVORE: return 12;
                    case EBiome.PREDATOR: return 13;
                    case EBiome.PRIMACY: return 14;
                    case EBiome.HUMAN: return 15;
                }
                return 0;
            }
        }

        /// <summary>
        /// Количество вариаций отображения вида
        /// </summary>
        public int viewVariationCount {
            get
            {
                // Unlisted values return 0.
                switch(_eBiom)
                {
                    case EBiome.DNA: return 1;
                    case EBiome.VIRUS: return 1;
                    case EBiome.BACTERIUM: return 1;
                    case EBiome.UNICELLUAR: return 1;
                    case EBiome.MULTICELLUAR: return 1;
                    case EBiome.INSECT: return 5;
                    case EBiome.FISH: return 5;
                    case EBiome.AMPHIBIAN: return 3;
                    case EBiome.REPTILE: return 2;
                    case EBiome.BIRD: return 11;
                    case EBiome.RODENT: return 6;
                    case EBiome.HERBIVORE: return 10;
                    case EBiome.PREDATOR: return 10;
                    case EBiome.PRIMACY: return 2;
                    case EBiome.HUMAN: return 5;
                }
                return 0;
            }
        }

        public EBiomeEnvironment environment {
            get
            {
                switch (eBiome)
                {
                    case EBiome.DNA:
                    case EBiome.VIRUS:
                    case EBiome.BACTERIUM:
                    case EBiome.UNICELLUAR:
                    case EBiome.MULTICELLUAR:
                    case EBiome.INSECT:
                        return EBiomeEnvironment.MICROWORLD;
                    case EBiome.FISH:
                    case EBiome.AMPHIBIAN:
                        return EBiomeEnvironment.WATER;
                    case EBiome.REPTILE:
                    case EBiome.BIRD:
                    case EBiome.RODENT:
                    case EBiome.HERBIVORE:
                    case EBiome.PREDATOR:
                    case EBiome.PRIMACY:
                    case EBiome.HUMAN:
                        return EBiomeEnvironment.SURFACE;
                }
                // Any biome not listed above falls back to SURFACE.
                return EBiomeEnvironment.SURFACE;
            }
        }
    }
}
