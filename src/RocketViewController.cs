/*
 * Colours and scrolls the launch backdrop of the rocket mini-game from the current planet's colour
 * table. Init reads the planet into a field and UpdateColors sets the resting colours. While a
 * mini-game exists, Update passes its position to SetRocketHeight, which each frame recomputes the
 * sky, stars, glow and mountain colours and the position of every layer from that one height
 * value.
 */
using UnityEngine;

public class RocketViewController : MonoBehaviour
{
    public static RocketViewController instance;

    public GameObject backgroundColor;
    public GameObject backgroundGradient;

    public GameObject grass;
    public GameObject forest1;
    public GameObject forest2;
    public GameObject forest3;
    public GameObject forest4;
    public GameObject forestGrassGradient;

    public GameObject montain1;
    public GameObject montain2;

    public GameObject launchPad;
    public GameObject stars;

    public GameObject planetContainer;
    public GameObject planetColor;
    public GameObject planetInnerGlow;
    public GameObject planetOutterGlow;
    public GameObject planetContenets;

    public GameObject grandExplosion;

    /// <summary>
    /// Space colours the sky blends into as height grows; set in Start from hex strings.
    /// </summary>
    Color spaceColor;
    Color spaceGradientColor;

    Scripts.Data.Planet planet;

    void Start()
    {
        instance = this;

        spaceColor = Scripts.Data.Utils.HexToColor("#0f4057");
        spaceGradientColor = Scripts.Data.Utils.HexToColor("#1f1c23");

        Init();
    }

    void Update()
    {
        if(Game.instance.rocketMiniGame != null)
        {
            SetRocketHeight(Game.instance.rocketMiniGame.position);
        }
    }

    public void Init()
    {
        planet = Game.instance.GetCurrentPlanet();
        // On a null planet the earlier planet and colours stay in place.
        if (planet == null)
        {
            Debug.LogError("RocketViewController::Init() failed");
            return;
        }

        UpdateColors();
    }


    public void UpdateColors()
    {
        var planetColors = Scripts.Data.Planet.GetColors(planet.ePlanet);

        // Color is a struct, so these are copies and the changes below leave the table untouched.
        var planetGrassColor = planetColors["grass"];
        var planetSkyColor = planetColors["sky_color"];
        var planetWaterColor = planetColors["water"];

        grass.GetComponent<SpriteRenderer>().color = planetGrassColor;
        planetContenets.GetComponent<SpriteRenderer>().color = planetGrassColor;

        // Grass is darkened to 85%, and the four forest layers blend it toward the forest colour
        // at 25, 50, 75 and 100%. For red with grass 0.8 and forest 0.2: shade 0.68, so forest1
        // 0.56, forest2 0.44, forest3 0.32, forest4 0.2.
        var grassShadeColor = planetColors["grass"];
        grassShadeColor.r *= 0.85f;
        grassShadeColor.g *= 0.85f;
        grassShadeColor.b *= 0.85f;

        var forestColor = planetColors["forest"];

        forest1.GetComponent<SpriteRenderer>().color = new Color(grassShadeColor.r * 0.75f + forestColor.r * 0.25f, grassShadeColor.g * 0.75f + forestColor.g * 0.25f, grassShadeColor.b * 0.75f + forestColor.b * 0.25f);
        forest2.GetComponent<SpriteRenderer>().color = new Color(grassShadeColor.r * 0.5f + forestColor.r * 0.5f, grassShadeColor.g * 0.5f + forestColor.g * 0.5f, grassShadeColor.b * 0.5f + forestColor.b * 0.5f);
        forest3.GetComponent<SpriteRenderer>().color = new Color(grassShadeColor.r * 0.25f + forestColor.r * 0.75f, grassShadeColor.g * 0.25f + forestColor.g * 0.75f, grassShadeColor.b * 0.25f + forestColor.b * 0.75f);
        forest4.GetComponent<SpriteRenderer>().color = forestColor;

        // The gradient is the forest–grass midpoint at 75% brightness, fully opaque.
        Color c1 = Color.Lerp(planetColors["forest"], planetGrassColor, 0.5f);
        forestGrassGradient.GetComponent<SpriteRenderer>().color = new Color(c1.r * 0.75f, c1.g * 0.75f, c1.b * 0.75f, 1f);


        planetColor.GetComponent<SpriteRenderer>().color = planetWaterColor;
        planetInnerGlow.GetComponent<SpriteRenderer>().color = planetSkyColor;

        // SetRocketHeight overwrites this glow colour each frame while a mini-game exists.
        Color planetOutterGlowColor = new Color(planetSkyColor.r, planetSkyColor.g, planetSkyColor.b, 0.3f);

        planetOutterGlow.GetComponent<SpriteRenderer>().color = planetOutterGlowColor;
        planetContenets.GetComponent<SpriteRenderer>().color = planetGrassColor;

        backgroundColor.GetComponent<SpriteRenderer>().color = planetColors["sky_color"];
        backgroundGradient.GetComponent<SpriteRenderer>().color = planetColors["sky_gradient_color"];

        // Mountain 1 is the sky–forest average at 80%; mountain 2 averages that with the sky, so
        // it sits nearer the sky colour. With sky red 0.6 and forest 0.2 they get 0.32 and 0.46.
        Color montain1Color = new Color(1, 1, 1, 1);
        
        montain1Color.r = ((planetColors["sky_color"].r + planetColors["forest"].r) / 2) * 0.8f;
        montain1Color.g = ((planetColors["sky_color"].g + planetColors["forest"].g) / 2) * 0.8f;
        montain1Color.b = ((planetColors["sky_color"].b + planetColors["forest"].b) / 2) * 0.8f;

        montain1.GetComponent<SpriteRenderer>().color = montain1Color;

        Color montain2Color = new Color(montain1Color.r, montain1Color.g, montain1Color.b, 1);

        montain2Color.r = ((planetColors["sky_color"].r + montain2Color.r) / 2);
        montain2Color.g = ((planetColors["sky_color"].g + montain2Color.g) / 2);
        montain2Color.b = ((planetColors["sky_color"].b + montain2Color.b) / 2);

        montain2.GetComponent<SpriteRenderer>().color = montain2Color;
    }

    public void SetRocketHeight(float value)
    {
        var planetColors = Scripts.Data.Planet.GetColors(planet.ePlanet);

        var skyColor = planetColors["sky_color"];
        var skyGradientColor = planetColors["sky_gradient_color"];

        // The sky blends to the space colours over the first 50000 of height; at 25000 each
        // channel is halfway.
        var progress = value / 50000;

        if(progress > 1)
        {
            progress = 1;
        }

        var anti_progress = 1 - progress;

        skyColor.r = skyColor.r * anti_progress + spaceColor.r * progress;
        skyColor.g = skyColor.g * anti_progress + spaceColor.g * progress;
        skyColor.b = skyColor.b * anti_progress + spaceColor.b * progress;

        skyGradientColor.r = skyGradientColor.r * anti_progress + spaceGradientColor.r * progress;
        skyGradientColor.g = skyGradientColor.g * anti_progress + spaceGradientColor.g * progress;
        skyGradientColor.b = skyGradientColor.b * anti_progress + spaceGradientColor.b * progress;

        backgroundColor.GetComponent<SpriteRenderer>().color = skyColor;
        backgroundGradient.GetComponent<SpriteRenderer>().color = skyGradientColor;

        // Stars stay invisible up to 50000 and fade in linearly to full at 100000; at 75000 alpha
        // is 0.5.
        Color starsColor = new Color(1, 1, 1, 0);

        if (value > 100000)
        {
            starsColor.a = 1;
        }
        else if (value > 50000)
        {
            starsColor.a = (value - 50000) / 50000;
        }

        stars.GetComponent<SpriteRenderer>().color = starsColor;

        // The outer glow takes the stars' white and alpha, replacing the sky-tinted glow from
        // UpdateColors.
        Color planetOuterGlowColor = new Color(starsColor.r, starsColor.g, starsColor.b, starsColor.a);

        planetOutterGlow.GetComponent<SpriteRenderer>().color = planetOuterGlowColor;

        // The background gradient slides from y 10 down to 0 as height reaches 100000.
        float t = value / 100000;
        if(t > 1)
        {
            t = 1;
        }

        backgroundGradient.transform.localPosition = new Vector3(0, 10.0f - t * 10.0f, 0);
        // Layers move at different rates: mountain 1 drops 1 unit per 1000 of height, mountain 2
        // one per 1500, and grass one per 300 from -9.6. At 3000 they sit at -4, -3 and -19.6.
        montain1.transform.localPosition = new Vector3(0, -1 -(value / 15000) * 15, 0);
        montain2.transform.localPosition = new Vector3(0, -1 - (value / 15000) * 10, 0);

        grass.transform.localPosition = new Vector3(0, -9.6f - (value / 3000) * 10, 0);

        // Forest layers rise instead: forest1 stays at 10, while forest2, forest3 and forest4
        // climb 0.15, 3 and 5 units per 3000.
        forest1.transform.localPosition = new Vector3(0, 10 + (value / 3000) * 0, 0);
        forest2.transform.localPosition = new Vector3(0, 10 + (value / 3000) * 0.15f, 0);
        forest3.transform.localPosition = new Vector3(0, 8 + (value / 3000) * 3, 0);
        forest4.transform.localPosition = new Vector3(0, 8 + (value / 3000) * 5, 0);

        // The launch pad sinks 5 units per 500 of height while its y scale grows 0.5 per 1500.
        launchPad.transform.localPosition = new Vector3(0, -5 - (value / 500) * 5, 0);

        launchPad.transform.localScale = new Vector3(0.65f, 0.2f + (value / 1500) * 0.5f, 1);

        // The planet rises on a half sine: y -5 at launch, 0 at 50000, back to -5 at 100000 and
        // lower beyond.
        planetContainer.transform.localPosition = new Vector3(0, -5 + (Mathf.Sin(value / 100000 * Mathf.PI)) * 5, 0);

        // x scale is 1 + 10·(1 − value/75000)³: 11 at launch, 2.25 at 37500, and 1 from 75000 on.
        var planetScale = 1 - value / 75000;

        if (planetScale > 0)
        {
            planetScale = Mathf.Pow(planetScale, 3f);
        }
        else
            planetScale = 0;

        planetContainer.transform.localScale = new Vector3(1 + planetScale * 10, 1, 1);

        float t2 = 0;

        // t2 stays 0 up to 5000, then grows by 1 per 7500 and caps at 0.85, reached at 11375; at
        // 8750 it is 0.5.
        if (value > 5000)
        {
            t2 = (value - 5000) / 7500;
            if (t2 > 0.85f)
            {
                t2 = 0.85f;
            }
        }

        float antiT2 = 1 - t2;

        Color planetSkyColor = planetColors["sky_color"];
        Color planetForestColor1 = planetColors["forest"];
        Color planetForestColor2 = planetColors["forest"];

        // The mountain base colours match UpdateColors, then both blend toward the forest colour
        // by t2; mountain 2 is built from the already blended mountain 1 and blended again.
        Color montain1Color = new Color(1, 1, 1, 1);

        montain1Color.r = ((planetSkyColor.r + planetForestColor1.r) / 2) * 0.8f;
        montain1Color.g = ((planetSkyColor.g + planetForestColor1.g) / 2) * 0.8f;
        montain1Color.b = ((planetSkyColor.b + planetForestColor1.b) / 2) * 0.8f;

        montain1Color.r = montain1Color.r * antiT2 + planetForestColor2.r * t2;
        montain1Color.g = montain1Color.g * antiT2 + planetForestColor2.g * t2;
        montain1Color.b = montain1Color.b * antiT2 + planetForestColor2.b * t2;

        montain1.GetComponent<SpriteRenderer>().color = montain1Color;

        Color montain2Color = new Color(montain1Color.r, montain1Color.g, montain1Color.b, 1);

        montain2Color.r = ((planetSkyColor.r + montain2Color.r) / 2);
        montain2Color.g = ((planetSkyColor.g + montain2Color.g) / 2);
        montain2Color.b = ((planetSkyColor.b + montain2Color.b) / 2);

        montain2Color.r = montain2Color.r * antiT2 + planetForestColor2.r * t2;
        montain2Color.g = montain2Color.g * antiT2 + planetForestColor2.g * t2;
        montain2Color.b = montain2Color.b * antiT2 + planetForestColor2.b * t2;

        montain2.GetComponent<SpriteRenderer>().color = montain2Color;
    }
}
