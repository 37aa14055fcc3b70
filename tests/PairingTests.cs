/*
 * Drives Biome.Paring on the starting Earth. The first pairing of the DNA biome mutates and adds
 * the VIRUS biome. A second pairing pays a bonus split across the currencies. Same-gender pairs
 * and animals from another biome do not mutate. A final test uses reflection to check that the
 * planet view hooks the static add and remove delegates on Biome while it lives and clears them
 * once it is destroyed.
 */
using System.Linq;
using System.Reflection;
using Scripts.Data;
using UnityEngine;
using Xunit;

public class PairingTests
{
    [Fact]
    public void TheFirstPairingOnEarthMutatesThenPairingGivesABonus()
    {
        Game game = GameHost.Start();
        GameScene.Build();
        Planet earth = game.planets[0];
        Biome dna = earth.biomes[0];

        Assert.Equal(EPairingResult.MUTATION, dna.Paring(dna.Animals[0], dna.Animals[1]).eResult);
        Assert.Equal(new[] { EBiome.DNA, EBiome.VIRUS }, earth.biomes.Select(b => b.eBiome));
        Assert.Equal(2, dna.Animals.Count);
        // The mutation uses up two of the four starting animals and closes the biome to further
        // pairing.
        Assert.False(dna.IsOpenToPairing);

        double coins = game.coins, mutagen = game.mutagen;
        int ruby = game.ruby;
        PairingResult result = dna.Paring(dna.Animals[0], dna.Animals[1]);
        Assert.Equal(EPairingResult.BONUS, result.eResult);
        Assert.Equal(2, earth.biomes.Count);
        Assert.Empty(dna.Animals);
        Assert.True(result.bonusValue >= 1);
        // The bonus may land in coins, rubies or mutagen. The total gain across the three must
        // equal bonusValue.
        Assert.Equal(result.bonusValue, game.coins - coins + game.ruby - ruby + game.mutagen - mutagen, 6);
    }

    [Fact]
    public void SameGenderOrForeignAnimalsDoNotMutate()
    {
        Game game = GameHost.Start();
        Planet earth = game.planets[0];
        // New biomes are added until index 5 exists.
        while (earth.biomes.Count < 6)
        {
            earth.addNewBiome();
        }
        Biome insect = earth.biomes[5];
        // Takes two animals of the same gender from whichever gender group has at least two
        // members.
        Animal[] pair = insect.Animals.GroupBy(a => a.eGender).First(g => g.Count() >= 2).Take(2).ToArray();
        Assert.NotEqual(EGender.NONE, pair[0].eGender);

        Assert.Equal(EPairingResult.HOMOSEX, insect.Paring(pair[0], pair[1]).eResult);
        Assert.Equal(6, earth.biomes.Count);
        Assert.True(insect.IsOpenToPairing);

        Biome dna = earth.biomes[0];
        // The first animal belongs to another biome, so DNA refuses the pair: no animal is removed
        // and no biome is added.
        Assert.Equal(EPairingResult.FAIL, dna.Paring(insect.Animals[0], dna.Animals[0]).eResult);
        Assert.Equal(4, dna.Animals.Count);
        Assert.Equal(6, earth.biomes.Count);
    }

    [Fact]
    public void TheAnimalViewStopsListeningOnceDestroyed()
    {
        GameHost.Start();
        PlanetViewController view = new GameObject("Planet View").AddComponent<PlanetViewController>();
        view.animalsContiainer = new GameObject("Animals");
        GameHost.Frames(0.1f);
        // The delegate fields are static, so one subscription is shared by every Biome.
        FieldInfo onAdd = typeof(Biome).GetField("_onAddAnimalDel", BindingFlags.Static | BindingFlags.NonPublic);
        FieldInfo onRemove = typeof(Biome).GetField("_onRemoveAnimalDel", BindingFlags.Static | BindingFlags.NonPublic);
        Assert.NotNull(onAdd.GetValue(null));
        Assert.NotNull(onRemove.GetValue(null));

        Object.Destroy(view.gameObject);
        // The frame lets the Destroy take effect before the fields are read again.
        GameHost.Frames(0.1f);

        Assert.Null(onAdd.GetValue(null));
        Assert.Null(onRemove.GetValue(null));
    }
}
