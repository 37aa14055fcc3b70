/*
 * Lists the biome rows of the selected planet, marks one row as selected and shows the mutation
 * chance for that biome. Start registers callbacks with Game and Planet, loads the row prefab and
 * builds rows for the current planet. SelectPlanet clears and rebuilds the rows, while AddBiome
 * appends a row for a biome added later. Update fades the black overlay and scrolls to the bottom
 * whenever the content height changes.
 */
using System.Collections.Generic;
using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

public class UIPlanetView : MonoBehaviour
{
    public static UIPlanetView instance;
    IList<Planet> planets = null;
    Transform _biomeContainer;
    Planet _curentPlanet;
    GameObject _BiomeRowReferenceGO;
    public Image fader;
    public UINewBiome newBiome;
    public UIMutationPanel mutationPanel;
    public RectTransform scrollViewContent;
    public ScrollRect scrollRect;

    Biome _currentBiome;
    /// <summary>
    /// Last content height seen by Update; SelectPlanet resets it to 0 so the next frame with any
    /// height scrolls down.
    /// </summary>
    float _scroolContentSize;

    void Awake()
    {
        instance = this;
    }

    void Start()
    {
        instance = this;
        Game.instance.RegisterPlanetsUpdate(UpdatePlanets);
        Game.instance.RegisterResetGame(Init);
        Planet.RegisterAddBiome(AddBiome);

        _biomeContainer = transform.Find("Workspace").Find("Scroll View").Find("Viewport").Find("Content");
        _BiomeRowReferenceGO = Resources.Load<GameObject>("UI/Prefabs/Biome Row");

        Init();
        ScrollDown();
    }

    void Update()
    {
        if (fader.color.a > 0f)
        {
            // Alpha drops by the frame time, so a fully opaque fader clears in about one second.
            fader.color = new Color(fader.color.r, fader.color.g, fader.color.b, fader.color.a - Time.deltaTime);
        }
        // Both branches do the same thing: any change in content height, growth or collapse,
        // scrolls to the bottom and records the new height.
        if(_scroolContentSize < scrollViewContent.sizeDelta.y)
        {
            ScrollDown();
            _scroolContentSize = scrollViewContent.sizeDelta.y;
        }
        else if (_scroolContentSize > scrollViewContent.sizeDelta.y)  // something was collapsed
        {
            ScrollDown();
            _scroolContentSize = scrollViewContent.sizeDelta.y;
        }
    }

    void FadeOnce()
    {
        fader.gameObject.SetActive(true);
        // Sets the fader to opaque black; Update then fades it out.
        fader.color = new Color(0f, 0f, 0f, 1f);
    }


    void Init()
    {
        SelectPlanet(Game.instance.GetCurrentPlanet());
    }

    public void SelectPlanet(Planet planet)
    {
        _scroolContentSize = 0;
        _curentPlanet = planet;
        Game.instance.SelectPlanet(planet);

        Utils.ClearChildren(_biomeContainer);
        // Each AddBiome call also selects its biome, so the loop selects every biome in turn and
        // ends on the last one.
        foreach (var biome in _curentPlanet.biomes)
        {
            AddBiome(biome);
        }
        // Assumes the planet has at least one biome; an empty list would make this index -1.
        var lastBiome = _curentPlanet.biomes[_curentPlanet.biomes.Count - 1];
        PlanetViewController.instance.SetBiome(lastBiome);
        SetBiome(lastBiome);

        ScrollDown();
    }

    void UpdatePlanets(IList<Planet> planets)
    {
        this.planets = planets;
    }

    void AddBiome(Biome biome)
    {
        if (biome.planet != _curentPlanet)
        {
            // If we in different planets - do not add biome yet,
            // but guarantee that we will add it to the right list later
            return;
        }
        GameObject rowGO = Instantiate(_BiomeRowReferenceGO, _biomeContainer);
        rowGO.GetComponent<UIBiomeRow>().Init(biome);

        // A newly added biome becomes the selected one, both in this list and in
        // PlanetViewController.
        SetBiome(biome);
        PlanetViewController.instance.SetBiome(biome);
    }

    public void SetBiome(Biome pBiome)
    {
        FadeOnce();
        UIBiomeRow[] biomeRows = GetComponentsInChildren<UIBiomeRow>();
        foreach (var row in biomeRows)
        {
            // Rows are matched by eBiome value, not by object reference.
            if (row.biome.eBiome == pBiome.eBiome)
            {
                row.selected = true;
            }
            else
            {
                row.selected = false;
            }
        }

        // Mut chance
        if (pBiome.IsOpenToPairing)
        {
            mutationPanel.gameObject.SetActive(true);
        }
        else
        {
            mutationPanel.gameObject.SetActive(false);
        }
        // The handler is moved from the old biome to the new one so only the shown biome's updates
        // refresh the chance.
        if (_currentBiome!=null)
        {
            _currentBiome.UnRegisterOnUpdateData(UpdateMutChance);
        }
        _currentBiome = pBiome;
        _currentBiome.RegisterOnUpdateData(UpdateMutChance);
        
        UpdateMutChance();
    }

    void UpdateMutChance()
    {
        mutationPanel.SetValue(Balance.GetMutChance(_currentBiome));
    }

    public Biome currentBiome()
    {
        return _currentBiome;
    }

    public void ScrollDown()
    {
        // (0, 0) in normalized position is the bottom of the vertical content.
        scrollRect.normalizedPosition = new Vector2(0, 0);
    }
}
