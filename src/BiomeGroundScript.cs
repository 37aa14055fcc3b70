/*
 * Ground biome background. On start it clones the grass prefab 15 times under the prefab's own
 * parent at random offsets within ±5 units, gathers the grass scripts under this object, and then
 * hides the prefab. Each frame the base Update advances the phase and calls RefreshColors, which
 * passes the colour table to every gathered blade and paints the background and a tinted deep
 * gradient.
 */
using UnityEngine;

public class BiomeGroundScript : BiomeScript {
    public const string BACKGROUND = "groundBackground";

    public const string SUB_COLOR1 = "groundSubColor1";
    public const string SUB_COLOR2 = "groundSubColor2";

    public SpriteRenderer background;
    public SpriteRenderer deepGradient;

    BiomeGroundGrassScript[] grassArr;
    public GameObject grassPrefab;
	// Use this for initialization
	void Start () {
        _phase = Random.Range(0f, 99f);
        for(int i = 0; i < 15; i++) {
            GameObject go = Instantiate(grassPrefab);
            go.transform.SetParent(grassPrefab.transform.parent);
            go.transform.localPosition = new Vector3(Random.Range(-5f, 5f), Random.Range(-5f, 5f), 0);
        }
        
        // This runs while the prefab is still active, so the prefab's own grass script is included
        // if the prefab lies under this object.
        grassArr = GetComponentsInChildren<BiomeGroundGrassScript>();
        grassPrefab.SetActive(false);
    }
	
	// Update is called once per frame
	void Update () {
        base.Update();
	}

    protected override void RefreshColors() {
        // Update repaints every frame, so this guard covers frames that run before SetPlanet has
        // filled the colour table.
        if(_colors == null) {
            Debug.LogWarning("BiomeGroundScript::RefreshColors no colors defined");
            return;
        }

        foreach(var grass in grassArr) {
            grass.SetColors(_colors);
        }
        background.color = _colors[BACKGROUND];

        // The deep gradient is the background with red scaled by 0.6, green by 0.85 and blue by
        // 1.2; for example, (0.5, 0.5, 0.5) becomes (0.3, 0.425, 0.6).
        Color deepColor = _colors[BACKGROUND];
        deepColor.r = deepColor.r * 0.6f;
        deepColor.g = deepColor.g * 0.85f;
        deepColor.b = deepColor.b * 1.2f;

        deepGradient.color = deepColor;
    }
}
