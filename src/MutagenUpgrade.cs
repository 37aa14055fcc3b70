using Scripts.Data;

/// <summary>
/// A permanent upgrade paid with mutagen; upgrade i is entry i of the Data.MUpgrade* arrays.
/// </summary>
public class MutagenUpgrade
{
    private int _id;
    private double _price;
    private EUpgradeMutagen _eUpgradeMutagen;
    private int _profit;

    public MutagenUpgrade(int id)
    {
        _id = id;
        _price = Data.MUpgradePriceArray[id];
        _eUpgradeMutagen = Data.MUpgradeEArray[id];
        _profit = Data.MUpgradeProfitArray[id];
    }

    public int id { get { return _id; } }
    public double price { get { return _price; } }
    public EUpgradeMutagen eUpgradeMutagen { get { return _eUpgradeMutagen; } }
    public int profit { get { return _profit; } }
}
