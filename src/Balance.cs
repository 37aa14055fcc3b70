/*
 * Static balance formulas for rocket stage stats, planet gravity, mutation chance, biome profit
 * and cost, and upgrade prices, several of them reading global state through Game.instance. Biome
 * formulas use a global index, eBiome + ePlanet × the number of EBiome values, so every biome on a
 * later planet ranks above all biomes on earlier ones.
 */
using System;
using UnityEngine;
using Scripts.Data;

public class Balance
{
	public static float CalcStageFuelCapacity(int upgradeLevel, EPlanet eplanet)
	{
		return 10 + upgradeLevel * 1.35f;
	}

	public static float CalcStageWeight(int upgradeLevel, EPlanet eplanet)
	{
		// Falls from 40 toward 10; at level 20, 0.965^20 ≈ 0.49 gives about 24.7.
		return 40 - ((1 - Mathf.Pow (0.965f, upgradeLevel)) * 30);
	}

	public static float CalcStreamlining(int upgradeLevel, EPlanet eplanet)
	{
		// Runs from 0.9 at level 0 toward 0.5; thrust below runs from 1.5 toward 3.
		return 0.9f - ((1 - Mathf.Pow (0.97f, upgradeLevel)) * 0.4f);
	}

	public static float CalcEngineThrust(int upgradeLevel, EPlanet eplanet)
	{
		return 1.5f + (1 - Mathf.Pow (0.935f, upgradeLevel)) * 1.5f;
	}

	public static float GetPlanetGravity(EPlanet eplanet)
	{
		switch (eplanet) {
		case EPlanet.MOON:
			return 1.15f;
		case EPlanet.MARS:
			return 1.4f;
		case EPlanet.VENUS:
			return 1.7f;
		case EPlanet.MERCURY:
			return 2.0f;
		case EPlanet.JUPITER:
			return 2.3f;
		case EPlanet.SATURN:
			return 2.6f;
		case EPlanet.URANUS:
			return 3.0f;
		case EPlanet.NEPTUNE:
			return 4.0f;
		case EPlanet.SUN:
			return 5.0f;
		}
		// Planets not listed, such as EARTH, get 1.0.
		return 1.0f;
	}

	public static float GetMutChance(Biome biome)
	{
		float additivePl = (int)biome.planet.ePlanet * 8f;
		// crowded lies in [0, 1), so mutationDecrease runs from 4 for the first biome down toward
		// 1.
		float crowded = (int)biome.eBiome / (float)Enum.GetValues (typeof(EBiome)).Length;

		float mutationDecrease = 1 + 3 * (1 - crowded);
		// optimal starts once the level passes additivePl + 1 and saturates at 100 -
		// mutationDecrease after 299 + 3 × additivePl more levels; on planet 0 that is level 300.
		// The total is then scaled by the upgrade level, by the Earth early-biome multipliers, and
		// clamped to 1–100.
		float optimal = (1 - Mathf.Pow (1 - Math.Min (Math.Max (biome.level - (additivePl + 1), 0f) / (299 + additivePl * 3), 1f), 1.1f)) * (100 - mutationDecrease);

		float pairingMutation = (mutationDecrease + optimal) * (Game.instance.upgrader.ParingChanceLevel + 1);
		if (biome.planet.ePlanet == EPlanet.EARTH) {
			if(biome.eBiome == EBiome.DNA)
			{
				pairingMutation = 100;
			} else if (biome.eBiome == EBiome.VIRUS) {
				pairingMutation *= 10;
			} else if (biome.eBiome == EBiome.BACTERIUM) {
				pairingMutation *= 5;
			} else if (biome.eBiome == EBiome.UNICELLUAR) {
				pairingMutation *= 3;
			} else if (biome.eBiome == EBiome.MULTICELLUAR) {
				pairingMutation *= 2;
			}
		}

		if (pairingMutation > 100)
			pairingMutation = 100;
		if (pairingMutation < 1)
			pairingMutation = 1;

		return pairingMutation;
	}

	public static float getBiomeStartProfitTime(Biome biome)
	{
		// Five seconds plus 3 per global index: index 0 gives 5, index 10 gives 35.
		return 5 + ((int)(biome.eBiome) + ((int)biome.planet.ePlanet * Enum.GetValues (typeof(EBiome)).Length)) * 3;
	}

	public static double getBiomeStartProfit(Biome biome)
	{
		int factor = (int)(biome.eBiome) + ((int)biome.planet.ePlanet * Enum.GetValues (typeof(EBiome)).Length);
		return 5 * Math.Pow (3.76, factor);
	}

	public static double getBiomeProfit(Biome biome)
	{
		double profit = getBiomeStartProfit(biome) * biome.level;
		// Coin multiplier level n > 0 gives ×2n. Each mutagen adds MutagenMult percent, upgrades
		// add their percentages, and an unexpired booster multiplies by its multiplier plus
		// BoosterLevel.
		if (Game.instance.upgrader.MultiplierCoinsLevel > 0) {
			profit *= Game.instance.upgrader.MultiplierCoinsLevel * 2;
		}
		profit *= 1 + (Game.instance.mutagen * Game.instance.upgrader.MutagenMult / 100);
		float upgradePercentage = Game.instance.upgrader.GetBiomeUpgrade(biome.eBiome) + Game.instance.upgrader.GetBiomesUpgrade();
		profit *= 1 + upgradePercentage / 100;
		if (Game.instance.booster.time > Game.instance.GlobalTime) {
			profit *= Game.instance.booster.multiplier + Game.instance.upgrader.BoosterLevel;
		}
		return profit;
	}

	public static double getBiomeLevelCost(int level, Biome biome)
	{
		int factor = (int)(biome.eBiome) + ((int)biome.planet.ePlanet * Enum.GetValues (typeof(EBiome)).Length);
		// Cost grows ×5.25 per global index and ×1.1 per level above 1: the first biome costs 20
		// at level 1 and about 51.9 at level 11.
		double cost = 20 * Math.Pow (5.25, factor);
		cost *= Math.Pow (1.1, level-1);
		return cost;
	}

	public static double GetNewMetagenSecProfit()
	{
		if (Game.instance.planets.Count == 0)
			return 0;
		// The exponent is ((planets - 1) × 15 + biomes on the last planet) / 150. One planet with
		// 5 biomes gives 10^(14/30) × 0.0004 ≈ 0.0012, which is raised to the 0.5 floor.
		double busterFactor = Math.Pow (100000000000000, (double)((Game.instance.planets.Count - 1) * 15 + Game.instance.planets [Game.instance.planets.Count - 1].biomes.Count) / 150) * 0.0004;
		if (busterFactor < 0.5f)
			busterFactor = 0.5;
		return busterFactor;
	}

	public static double GetUpgradePrice(int index)
	{
		// Index 0 costs 10, index 1 costs 200, index 2 costs 3000, and index 3 starts again at
		// 10000 × 1.
		return Math.Pow (10, index + 1) * (index % 3 + 1);
	}

	public static double GetRocketCompUpgradePrice(int currentLevel, ERocketComps comp, EPlanet ePlanet)
	{
		Planet curentPlanet = Game.instance.getPlanet (ePlanet);
		if (curentPlanet == null)
			return 1;
		// Prices come from the planet's last open biome: level 0 uses the level-55 cost, later
		// levels use 35 + 10 × level (level 1 → 45). An unknown planet costs 1.
		if (currentLevel == 0) {
			return Balance.getBiomeLevelCost (55, curentPlanet.GetLastOpenBiome ());
		} else {
			return Balance.getBiomeLevelCost (35 + 10 * currentLevel, curentPlanet.GetLastOpenBiome ());
		}
	}
}
