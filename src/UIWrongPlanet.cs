/*
 * Panel pointing back to the last planet. Each frame it shows that planet's name and tints the
 * water and contents images from its colour table. OnClick selects that planet in the game and the
 * planet view, then opens the rocket screen.
 */
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using Scripts.Data;

public class UIWrongPlanet : MonoBehaviour {
    public Text planetTitle;
    public Image planetWater;
    public Image planetContents;

    // Use this for initialization
    void Start () {
    }

    // Update is called once per frame
    void Update () {
        Refresh();
    }

    private void Refresh() {
        Planet pl = Game.instance.GetLastPlanet();
        planetTitle.text = pl.name;
        // The colour table must contain "water" and "grass" entries.
        Dictionary<string, Color> colors = Planet.GetColors(pl.ePlanet);
        planetWater.color = colors["water"];
        planetContents.color = colors["grass"];

    }

    public void OnClick() {
        Planet pl = Game.instance.GetLastPlanet();
        Game.instance.SelectPlanet(pl);
        UIPlanetView.instance.SelectPlanet(pl);
        Game.instance.uiController.SelectScreen(EScreen.ROCKET, true);
    }
}
