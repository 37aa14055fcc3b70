using System;
using Scripts.Data;

/// <summary>
/// A coin upgrade. The catalogue runs in rounds of one upgrade per biome plus one for every biome;
/// ids follow the price order.
/// </summary>
public class Upgrade
{
    private int _id;
    private double _price;
    private EBiome? _biome;
    private int _profit;

    public Upgrade(int id)
    {
        int roundSize = Enum.GetValues(typeof(EBiome)).Length + 1;
        int slot = id % roundSize;

        _id = id;
        _price = Balance.GetUpgradePrice(id);
        // The last slot of a round is the upgrade of every biome.
        _biome = slot < roundSize - 1 ? (EBiome?)slot : null;
        _profit = Data.UpgradeProfitArray[id / roundSize];
    }

    public int id { get { return _id; } }
    public double price { get { return _price; } }
    public EBiome? biome { get { return _biome; } }
    /// <summary>
    /// Percent added to the profit of the biome, or of every biome.
    /// </summary>
    public int profit { get { return _profit; } }
}
