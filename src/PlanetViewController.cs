/*
 * Shows the biome scene for the selected planet. SetPlanet forwards the planet to the three biome
 * backgrounds. SetBiome, when given a different biome, rebuilds the animal objects and activates
 * only the background that fits the biome kind. Start stores the static instance, loads the animal
 * prefab and subscribes AddAnimal and RemoveAnimal to Biome's events, and OnDestroy unsubscribes
 * them. Both handlers act only on animals whose biome is the very object being shown.
 */
using UnityEngine;

using Scripts.Data;

public class PlanetViewController : BiomeScript {
    private static PlanetViewController _instance;
    public static PlanetViewController instance { get { return _instance; } }

    public BiomeScript biomeMicroworld;
    public BiomeScript biomeWater;
    public BiomeScript biomeSurface;

    public GameObject animalsContiainer;

    Biome _biome;
    GameObject _animalReferenceGO;

    BoxCollider2D _collider;

    /// <summary>
    /// This hides BiomeScript.SetPlanet rather than overriding it, so a call through a BiomeScript
    /// reference runs the base version instead.
    /// </summary>
    public void SetPlanet(Planet planet) {
        biomeMicroworld.SetPlanet(planet);
        biomeWater.SetPlanet(planet);
        biomeSurface.SetPlanet(planet);
    }

    public void SetBiome(Biome pBiom){
        // Passing the same biome object again does nothing, so repeated calls don't rebuild the
        // animals.
        if(_biome != pBiom) {
            _biome = pBiom;
            Utils.ClearChildren(animalsContiainer.transform);

            // AddAnimal uses the prefab and collider set in Start, so SetBiome must run after
            // Start.
            foreach(Animal an in _biome.Animals) {
                AddAnimal(an);
            }

            biomeMicroworld.gameObject.SetActive(false);
            biomeWater.gameObject.SetActive(false);
            biomeSurface.gameObject.SetActive(false);

            // Biome kinds not listed here leave all three backgrounds hidden.
            switch(pBiom.eBiome) {
                case EBiome.DNA:
                case EBiome.VIRUS:
                case EBiome.BACTERIUM:
                case EBiome.UNICELLUAR:
                case EBiome.MULTICELLUAR:
                case EBiome.INSECT:
                    biomeMicroworld.gameObject.SetActive(true);
                    break;
                case EBiome.FISH:
                case EBiome.AMPHIBIAN:
                    biomeWater.gameObject.SetActive(true);
                    break;
                case EBiome.REPTILE:
                case EBiome.BIRD:
                case EBiome.RODENT:
                case EBiome.HERBIVORE:
                case EBiome.PREDATOR:
                case EBiome.PRIMACY:
                case EBiome.HUMAN:
                    biomeSurface.gameObject.SetActive(true);
                    break;
            }
        }
    }

    // Use this for initialization
    void Start() {
        _instance = this;

        _animalReferenceGO = Resources.Load<GameObject>("Prefabs/Animal");

        _collider = animalsContiainer.GetComponent<BoxCollider2D>();

        Biome.RegisterAddAnimal(AddAnimal);
        Biome.RegisterRemoveAnimal(RemoveAnimal);
    }

    void OnDestroy() {
        Biome.UnRegisterAddAnimal(AddAnimal);
        Biome.UnRegisterRemoveAnimal(RemoveAnimal);
    }

    // Update is called once per frame
    void Update() {

    }

    private void AddAnimal(Animal animal) {
        if(ReferenceEquals(_biome, animal.biome)) {
            GameObject animalGO = Instantiate(_animalReferenceGO, animalsContiainer.transform);
            animalGO.name = "Animal";

            var bounds = _collider.bounds;

            // A zero start position is treated as unset, and the animal is placed at random within
            // x ±5 and y 2 to 6.5.
            if(animal.startPosition != Vector2.zero) {
                animalGO.transform.position = animal.startPosition;
            } else {
                animalGO.transform.position = new Vector2(Random.Range(-5f, 5f), Random.Range(2f, 6.5f));
            }
            animalGO.GetComponent<AnimalScript>().Init(animal);
        }
        
    }

    private void RemoveAnimal(Animal animal) {
        if(ReferenceEquals(_biome, animal.biome)) {
            foreach(Transform a in animalsContiainer.transform) {
                // Matches on the animal tag and id, and destroys only the first match.
                if(a.tag == "animal" && a.GetComponent<AnimalScript>().animal.id == animal.id) {
                    Destroy(a.gameObject);
                    break;
                }
            }
        }
    }

}
