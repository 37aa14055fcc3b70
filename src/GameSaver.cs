/*
 * Stores the save snapshot as JSON in PlayerPrefs under the key "save" and reads it back. The
 * serializable classes below define that snapshot, which SaveGame fills and initSaveData applies.
 */
using UnityEngine;

public class GameSaver
{
    public const int version = 2; 
    private Game game;

    public GameSaver()
    {
        game = Game.instance;
    }

    public void Save(SaveData saveData)
    {
        PlayerPrefs.SetString("save", JsonUtility.ToJson(saveData));
    }

    /// <summary>
    /// Init calls this path only after checking that the key exists.
    /// </summary>
    public SaveData Load()
    {
        return JsonUtility.FromJson<SaveData>(PlayerPrefs.GetString("save"));
    }
}

[System.Serializable]
public class BoosterSave
{
    public int multiplier;
    public int intTime;
}

[System.Serializable]
public class UpgraderSave
{
    public int paringChanceLevel;
    public int multiplierCoinsLevel;
    public int boosterLevel;
    public int[] biomeUpgradeIds;
    public int[] mutagenUpgradeIds;
}

[System.Serializable]
public class SaveData
{
    public bool isAdRemoved;
    public int version;
    public double coins;
    public int ruby;
    public double mutagen;
    public double newMutagen;
    public float time;
    public PlanetSave[] planetSaves;
    public BoosterSave boosterSave;
    public UpgraderSave upgraderSave;
}
