/*
 * Base class for biome backgrounds. SetPlanet stores the planet, looks up its colour table and
 * repaints, and each frame Update advances the shared phase clock and repaints again through the
 * overridable RefreshColors.
 */
using System.Collections.Generic;

using UnityEngine;

using Scripts.Data;

public class BiomeScript : MonoBehaviour {
    protected Planet _planet;

    protected float _phase;

    protected Dictionary<string, Color> _colors;

	void Start () {
		
	}
	
	/// <summary>
	/// Subclasses declare their own Update and call this one, which keeps _phase moving and the
	/// colours current.
	/// </summary>
	public virtual void Update () {
        _phase += Time.deltaTime;
        RefreshColors();
    }

    public void Init(Planet planet) {
        SetPlanet(planet);
    }

    public void SetPlanet(Planet planet) {
        _planet = planet;
        _colors = Planet.GetColors(planet.ePlanet);
        RefreshColors();
    }

    protected virtual void RefreshColors() {
        
    }
}
