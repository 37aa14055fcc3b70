using System.Collections;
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
        StartCoroutine(GrowIn(transform, delay));
    }

    /// <summary>
    /// Shared with the planet buttons, which grow in the same way.
    /// </summary>
    public static IEnumerator GrowIn(Transform target, float delay)
    {
        target.localScale = new Vector3(0, 0, 1);
        yield return new WaitForSeconds(delay);
        for (float progress = 0; progress < 1; progress += Time.deltaTime * 4)
        {
            // Eases out: fast at first, slowing down to scale 1.
            float s = 1 - Mathf.Pow(1 - progress, 2);
            target.localScale = new Vector3(s, s, 1);
            yield return null;
        }
        target.localScale = new Vector3(1, 1, 1);
    }
}
