using System.Collections.Generic;
using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One planet in the planet picker, coloured as that planet; it grows in when the picker opens.
/// </summary>
public class UISelectPlanetSingleOne : MonoBehaviour
{
    public Image planetWater;
    public Image planetContents;

    private float _delay;
    // 1 means no animation is running.
    private float _progress = 1;

    public void Init(EPlanet ePlanet, float y)
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, y);

        Dictionary<string, Color> colors = Planet.GetColors(ePlanet);
        planetWater.color = colors["water"];
        planetContents.color = colors["grass"];
    }

    /// <summary>
    /// The entry is hidden (scale 0) until the delay has passed, then grows to full size in a
    /// quarter of a second.
    /// </summary>
    public void PlayOpenAnimation(float delay)
    {
        _delay = delay;
        _progress = 0;
        transform.localScale = new Vector3(0, 0, 1);
    }

    void Update()
    {
        if (_progress >= 1) return;
        if (_delay > 0)
        {
            _delay -= Time.deltaTime;
            return;
        }

        _progress += Time.deltaTime * 4;
        if (_progress > 1)
        {
            _progress = 1;
        }
        // Eases out: fast at first, slowing down to scale 1.
        float s = 1 - Mathf.Pow(1 - _progress, 2);
        transform.localScale = new Vector3(s, s, 1);
    }
}
