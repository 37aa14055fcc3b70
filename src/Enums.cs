/// <summary>
/// Named constants for biome stages, pairing outcomes, pairing bonuses, biome environments and
/// mutagen upgrades; members take implicit values from zero in declaration order.
/// </summary>
public enum EBiome
{
    DNA,
    VIRUS,
    BACTERIUM,
    UNICELLUAR,
    MULTICELLUAR,
    INSECT,
    FISH,
    AMPHIBIAN,
    REPTILE,
    BIRD,
    RODENT,
    HERBIVORE,
    PREDATOR,
    PRIMACY,
    HUMAN
}

public enum EPairingResult
{
    FAIL,
    MUTATION,
    HOMOSEX,
    BONUS
}

public enum EBiomeEnvironment
{
    MICROWORLD,
    WATER,
    SURFACE
}

public enum EPairingBonus
{
    NONE,
    COINS,
    RUBY,
    MUTAGEN
}

public enum EUpgradeMutagen
{
    PROFIT,
    TIME
}
