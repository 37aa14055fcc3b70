/*
 * Microworld biome background. It initialises with the game's current planet on start. Each frame
 * it moves every layer along a looping path, with the phase lag, swing size and depth growing with
 * the layer's index, and repaints the background and four layers from the planet's colour table.
 */
using UnityEngine;
using System.Collections.Generic;

using Scripts.Data;

public class BiomeMicroworldScript : BiomeScript {
    public const string BACKGROUND = "microworldBackground";

    public const string SUB_COLOR1 = "microworldSubColor1";
    public const string SUB_COLOR2 = "microworldSubColor2";

    public const float movingSpeed = 0.15f;
    public const float movingAmplitude = 0.7f;
    public const float deepFactor = 1.1f;
    public const float phaseDelay = 0.6f;

    public SpriteRenderer background;

    public List<SpriteRenderer> layers;
    
	void Start () {
        Planet planet = Game.instance.GetCurrentPlanet();
        Init(planet);
    }
	
	void Update () {
        base.Update();
        int i = 0;
        foreach(SpriteRenderer layer in layers) {
            // Layer i lags by i * 0.6 in phase and swings with amplitude 0.7 + 1.1 * i; for
            // example, layer 2 swings by 2.9 units.
            float offset = _phase * movingSpeed + i * phaseDelay;
            float amplitude = movingAmplitude + i * deepFactor;
            // x moves three times as fast as y, around a centre raised by 3, and z = -1 - i gives
            // each layer its own depth.
            layer.transform.localPosition = new Vector3(Mathf.Sin(offset * 3f) * amplitude, Mathf.Cos(offset) * amplitude + 3f, -1 - i);
            i++;
        }
    }

    /// <summary>
    /// At least four layers are required; they alternate between the two sub-colours, with opacity
    /// falling from 1 to 0.25 in steps of 0.25.
    /// </summary>
    protected override void RefreshColors() {
        background.color = _colors[BACKGROUND];

        layers[0].color = new Color(_colors[SUB_COLOR1].r, _colors[SUB_COLOR1].g, _colors[SUB_COLOR1].b, 1);
        layers[1].color = new Color(_colors[SUB_COLOR2].r, _colors[SUB_COLOR2].g, _colors[SUB_COLOR2].b, 0.75f);
        layers[2].color = new Color(_colors[SUB_COLOR1].r, _colors[SUB_COLOR1].g, _colors[SUB_COLOR1].b, 0.5f);
        layers[3].color = new Color(_colors[SUB_COLOR2].r, _colors[SUB_COLOR2].g, _colors[SUB_COLOR2].b, 0.25f);
    }
}
