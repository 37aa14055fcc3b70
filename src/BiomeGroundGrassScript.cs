/*
 * Sways one grass sprite around its z axis and tints it with one of two ground sub-colours chosen
 * at random on start; the ground biome passes in the colour table through SetColors.
 */
using System.Collections.Generic;
using UnityEngine;

public class BiomeGroundGrassScript : MonoBehaviour {
    public SpriteRenderer sprite;
    private float _phase;
    private int _colorNum;

    // Use this for initialization
    void Start() {
        _phase = Random.Range(0f, 99f);
        // Coin flip picks sub-colour 1 or 0 with roughly equal odds, and the choice is fixed for
        // this blade's lifetime.
        _colorNum = (Random.Range(0f, 1f) > 0.5f) ? 1 : 0;
    }

    // Update is called once per frame
    void Update() {
        _phase += Time.deltaTime;
        // A fast small wobble of ±3 degrees is added to a slow sway of ±10 degrees, so the tilt
        // stays within ±13 degrees; the random start phase keeps the blades out of step.
        transform.localEulerAngles = new Vector3(0, 0, Mathf.Sin(_phase *17f) * 3f + Mathf.Sin(_phase * 3f) * 10f);
    }

    public void SetColors(Dictionary<string, Color> colors) {
        if(colors != null) {
            if(_colorNum == 0) {
                sprite.color = colors ["groundSubColor1"];
            } else {
                sprite.color = colors ["groundSubColor2"];
            }
        }
    }
}
