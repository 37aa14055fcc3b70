using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Jump button of one reached planet in the planet picker: it selects the planet, closes the picker
/// and shows the planet screen.
/// </summary>
public class UISelectPlanetButton : MonoBehaviour
{
    public Text title;

    private Planet _planet;

    /// <summary>
    /// The listener is added here, not in Start, so only the clones that get a planet listen,
    /// never the hidden template.
    /// </summary>
    public void Init(Planet planet)
    {
        _planet = planet;
        title.text = planet.name.ToUpper();
        GetComponent<Button>().onClick.AddListener(OnClick);
    }

    void OnClick()
    {
        UIPlanetView.instance.SelectPlanet(_planet);
        Game.instance.uiController.TogglePlanetSelectScreen();
        Game.instance.uiController.SelectScreen(EScreen.PLANET);
    }

    /// <summary>
    /// Same grow-in as the planet entries.
    /// </summary>
    public void PlayOpenAnimation(float delay)
    {
        StartCoroutine(UISelectPlanetSingleOne.GrowIn(transform, delay));
    }
}
