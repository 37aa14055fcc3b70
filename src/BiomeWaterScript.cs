/*
 * Water biome background. It initialises with the current planet on start, then each frame colours
 * the background, the deep gradient and both ray sprites, and slides the two rays from side to
 * side.
 */
using UnityEngine;

using Scripts.Data;

public class BiomeWaterScript : BiomeScript {
    public const string BACKGROUND = "waterBackground";
    public const string DEEP_GRADIENT = "waterDeepGradient";
    public const string RAYS = "waterRays";
    
    public SpriteRenderer background;
    public SpriteRenderer deepGradient;

    public SpriteRenderer rays1;
    public SpriteRenderer rays2;
    
    void Start () {
        Planet planet = Game.instance.GetCurrentPlanet();
        Init(planet);
    }
	
	void Update () {
        base.Update();

        // Sin and Cos keep the two rays a quarter cycle apart, each swinging ±1 on x at a fixed
        // height of 2.
        rays1.transform.localPosition = new Vector3(Mathf.Sin(_phase), 2, 0);
        rays2.transform.localPosition = new Vector3(Mathf.Cos(_phase), 2, 0);
    }

    protected override void RefreshColors() {
        background.color = _colors[BACKGROUND];
        deepGradient.color = _colors[DEEP_GRADIENT];
        rays1.color = _colors[RAYS];
        rays2.color = _colors[RAYS];
    }
}
