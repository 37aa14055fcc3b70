/*
 * Serializable records for saving one planet's type, its rocket component levels and each biome's
 * level, gender and pairing flags.
 */
using Scripts.Data;

[System.Serializable]
public class BiomeSave
{
    public EBiome eBiome;
    public int level;
    public bool isGender;
    public bool isOpenToPairing;
}

[System.Serializable]
public class PlanetSave
{
    public EPlanet ePlanet;
    public int[] rocketCompsLevels;
    public BiomeSave[] biomeSaves; 
}
