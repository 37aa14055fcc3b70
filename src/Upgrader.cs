using System;
using System.Collections.Generic;
using Scripts.Data;

/// <summary>
/// Keeps the upgrades bought with coins (lost on a world reset), with mutagen and with rubies.
/// </summary>
public class Upgrader
{
    private List<Upgrade> _ownedUpgrades = new List<Upgrade>();
    private List<Upgrade> _nonOwnedUpgrades = new List<Upgrade>();
    private List<MutagenUpgrade> _ownedMUpgrades = new List<MutagenUpgrade>();
    private List<MutagenUpgrade> _nonOwnedMUpgrades = new List<MutagenUpgrade>();

    private int _paringChanceLevel;
    private int _multiplierCoinsLevel;
    private int _boosterLevel;

    public delegate void OnUpdateHandler();
    private OnUpdateHandler _onUpdateUpgradeDel;
    private OnUpdateHandler _onUpdateMUpgradeDel;
    private OnUpdateHandler _onUpdateDonateUpgradeDel;

    public void Init()
    {
        Clear();
        UpdateAll();
    }

    /// <summary>
    /// Restores the levels and the owned upgrades, coin upgrades in their buying order.
    /// </summary>
    public void Init(UpgraderSave upgraderSave)
    {
        Clear();

        _paringChanceLevel = upgraderSave.paringChanceLevel;
        _multiplierCoinsLevel = upgraderSave.multiplierCoinsLevel;
        _boosterLevel = upgraderSave.boosterLevel;

        foreach (int id in upgraderSave.biomeUpgradeIds)
        {
            Upgrade upgrade = _nonOwnedUpgrades.Find(p => p.id == id);
            if (upgrade != null)
            {
                _nonOwnedUpgrades.Remove(upgrade);
                _ownedUpgrades.Add(upgrade);
            }
        }

        foreach (int id in upgraderSave.mutagenUpgradeIds)
        {
            MutagenUpgrade mUpgrade = _nonOwnedMUpgrades.Find(p => p.id == id);
            if (mUpgrade != null)
            {
                _nonOwnedMUpgrades.Remove(mUpgrade);
                _ownedMUpgrades.Add(mUpgrade);
            }
        }

        UpdateAll();
    }

    /// <summary>
    /// A world reset drops the coin upgrades; mutagen and ruby upgrades stay.
    /// </summary>
    public void ResetUpgrades()
    {
        CreateUpgrades();

        if (_onUpdateUpgradeDel != null)
        {
            _onUpdateUpgradeDel();
        }
    }

    private void Clear()
    {
        _paringChanceLevel = 0;
        _multiplierCoinsLevel = 0;
        _boosterLevel = 0;

        CreateUpgrades();

        _ownedMUpgrades.Clear();
        _nonOwnedMUpgrades.Clear();
        for (int i = 0; i < Data.MUpgradePriceArray.Length; i++)
        {
            _nonOwnedMUpgrades.Add(new MutagenUpgrade(i));
        }
    }

    /// <summary>
    /// Every coin upgrade back on sale: Data.UpgradeProfitArray.Length rounds of one per biome plus
    /// one for every biome.
    /// </summary>
    private void CreateUpgrades()
    {
        _ownedUpgrades.Clear();
        _nonOwnedUpgrades.Clear();
        int count = Data.UpgradeProfitArray.Length * (Enum.GetValues(typeof(EBiome)).Length + 1);
        for (int i = 0; i < count; i++)
        {
            _nonOwnedUpgrades.Add(new Upgrade(i));
        }
    }

    public void BuyUpgrade(int id)
    {
        Upgrade upgrade = _nonOwnedUpgrades.Find(p => p.id == id);
        if (upgrade != null && Game.instance.WithdrawCoins(upgrade.price))
        {
            _nonOwnedUpgrades.Remove(upgrade);
            _ownedUpgrades.Add(upgrade);
            UpdateUpgrades();
        }
    }

    /// <summary>
    /// Buys in price order while the coins cover the next upgrade.
    /// </summary>
    public void BuyAllUpgrades()
    {
        bool bought = false;
        while (_nonOwnedUpgrades.Count > 0 && Game.instance.WithdrawCoins(_nonOwnedUpgrades[0].price))
        {
            _ownedUpgrades.Add(_nonOwnedUpgrades[0]);
            _nonOwnedUpgrades.RemoveAt(0);
            bought = true;
        }

        if (bought)
        {
            UpdateUpgrades();
        }
    }

    public bool CanBuySomeUpgrade(double coins)
    {
        return _nonOwnedUpgrades.Exists(p => p.price <= coins);
    }

    /// <summary>
    /// The summed profit percent of the owned upgrades of this biome.
    /// </summary>
    public int GetBiomeUpgrade(EBiome eBiome)
    {
        return SumUpgradeProfit(eBiome);
    }

    /// <summary>
    /// The summed profit percent of the owned upgrades of every biome.
    /// </summary>
    public int GetBiomesUpgrade()
    {
        return SumUpgradeProfit(null);
    }

    private int SumUpgradeProfit(EBiome? biome)
    {
        int profit = 0;
        foreach (Upgrade upgrade in _ownedUpgrades)
        {
            if (upgrade.biome == biome)
            {
                profit += upgrade.profit;
            }
        }
        return profit;
    }

    public void BuyMUpgrade(int id)
    {
        MutagenUpgrade mUpgrade = _nonOwnedMUpgrades.Find(p => p.id == id);
        if (mUpgrade != null && Game.instance.WithdrawMutagen(mUpgrade.price))
        {
            _nonOwnedMUpgrades.Remove(mUpgrade);
            _ownedMUpgrades.Add(mUpgrade);
            Game.instance.UpdateBiomes();
            if (_onUpdateMUpgradeDel != null)
            {
                _onUpdateMUpgradeDel();
            }
        }
    }

    public bool CanBuySomeMUpgrade(double mutagen)
    {
        return _nonOwnedMUpgrades.Exists(p => p.price <= mutagen);
    }

    /// <summary>
    /// Each mutagen adds this many percent of profit: 1 plus the owned PROFIT upgrades.
    /// </summary>
    public int MutagenMult
    {
        get { return 1 + SumMUpgradeProfit(EUpgradeMutagen.PROFIT); }
    }

    /// <summary>
    /// How many times the biomes' profit time is halved: the owned TIME upgrades.
    /// </summary>
    public int SpeedMult
    {
        get { return SumMUpgradeProfit(EUpgradeMutagen.TIME); }
    }

    private int SumMUpgradeProfit(EUpgradeMutagen eUpgradeMutagen)
    {
        int profit = 0;
        foreach (MutagenUpgrade mUpgrade in _ownedMUpgrades)
        {
            if (mUpgrade.eUpgradeMutagen == eUpgradeMutagen)
            {
                profit += mUpgrade.profit;
            }
        }
        return profit;
    }

    public void BuyUpgradePairingChance()
    {
        BuyDonateUpgrade(Data.UpgradePairingChancePriceArray, ref _paringChanceLevel);
    }

    public void BuyUpgradeMultiplierCoins()
    {
        BuyDonateUpgrade(Data.UpgradeMultiplyCoinsPriceArray, ref _multiplierCoinsLevel);
    }

    public void BuyUpgradeBooster()
    {
        BuyDonateUpgrade(Data.UpgradeBoosterPriceArray, ref _boosterLevel);
    }

    /// <summary>
    /// Pays the ruby price of the current level and raises it, up to the length of the price array.
    /// </summary>
    private void BuyDonateUpgrade(int[] prices, ref int level)
    {
        if (level < prices.Length && Game.instance.WithdrawRuby(prices[level]))
        {
            level++;
            Game.instance.UpdateBiomes();
            if (_onUpdateDonateUpgradeDel != null)
            {
                _onUpdateDonateUpgradeDel();
            }
        }
    }

    private void UpdateUpgrades()
    {
        Game.instance.UpdateBiomes();
        if (_onUpdateUpgradeDel != null)
        {
            _onUpdateUpgradeDel();
        }
    }

    private void UpdateAll()
    {
        if (_onUpdateUpgradeDel != null)
        {
            _onUpdateUpgradeDel();
        }
        if (_onUpdateMUpgradeDel != null)
        {
            _onUpdateMUpgradeDel();
        }
        if (_onUpdateDonateUpgradeDel != null)
        {
            _onUpdateDonateUpgradeDel();
        }
    }

    public void RegisterOnUpdateUpgradeHandler(OnUpdateHandler del)
    {
        _onUpdateUpgradeDel += del;
    }

    public void RegisterOnUpdateMUpgradeHandler(OnUpdateHandler del)
    {
        _onUpdateMUpgradeDel += del;
    }

    public void RegisterOnUpdateDonateUpgradeHandler(OnUpdateHandler del)
    {
        _onUpdateDonateUpgradeDel += del;
    }

    public IList<Upgrade> OwnedUpgrades { get { return _ownedUpgrades.AsReadOnly(); } }
    public IList<Upgrade> NonOwnedUpgrades { get { return _nonOwnedUpgrades.AsReadOnly(); } }
    public IList<MutagenUpgrade> OwnedMUpgrades { get { return _ownedMUpgrades.AsReadOnly(); } }
    public IList<MutagenUpgrade> NonOwnedMUpgrades { get { return _nonOwnedMUpgrades.AsReadOnly(); } }

    public int ParingChanceLevel { get { return _paringChanceLevel; } }
    public int MultiplierCoinsLevel { get { return _multiplierCoinsLevel; } }
    public int BoosterLevel { get { return _boosterLevel; } }
}
