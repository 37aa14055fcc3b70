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
    private float _delay;
    // 1 means no animation is running.
    private float _progress = 1;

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
    /// Same grow-in as the planet entries: hidden until the delay has passed, then a quarter of a
    /// second to full size.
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
        float s = 1 - Mathf.Pow(1 - _progress, 2);
        transform.localScale = new Vector3(s, s, 1);
    }
}
