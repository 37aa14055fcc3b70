/*
 * Keeps the planet picker button's title and its water and continent icon colours matching Game's
 * current planet. It does this through a callback registered in Start; null planets are ignored.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Scripts.Data;


public class UIPlanetPickerButton : MonoBehaviour {
	public Image iconWater;
	public Image iconContenents;
	public Text title;
	
	// Use this for initialization
	void Start () {
		Game.instance.RegisterCurentPlanetUpdate(planet => {
			if (planet != null) {
				Dictionary<string, Color> color = Planet.GetColors(planet.ePlanet);
				iconWater.color = color["water"];
				iconContenents.color = color["grass"];
				title.text = Planet.GetName(planet.ePlanet).ToUpper();
			}
		});		
		
	}
}
