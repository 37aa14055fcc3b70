/*
 * Builds the planet selection screen from a fixed list of ten planets. Reinit destroys any
 * previous clones, then clones a planet entry and a button for each listed planet the game
 * returns, stacked 160 units apart. The Sun gets a button but no planet entry. The two prefabs
 * serve as templates: they are enabled only while cloning so the clones start active, then hidden
 * again. Start and Show both rebuild, and each rebuild ends with PlayOpenAnimation, which staggers
 * the entry animations and places the back button beside the current planet.
 */
using Scripts.Data;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UISelectPlanetView : MonoBehaviour
{
    public GameObject planetPrefab;
    public GameObject buttonPrefab;
    public Button backButton;

    private List<UISelectPlanetSingleOne> _planetArray;
    private List<UISelectPlanetButton> _buttonArray;

    List<EPlanet> eplanetList;

    // Start is called before the first frame update
    void Start()
    {
        Reinit();
    }

    public void Show()
    {
        Reinit();
    }

    void Reinit()
    {
        // List order sets each planet's slot index. PlayOpenAnimation searches the same list to
        // position the back button, so both stay aligned.
        eplanetList = new List<EPlanet>();
        eplanetList.Add(EPlanet.SUN);
        eplanetList.Add(EPlanet.MERCURY);
        eplanetList.Add(EPlanet.VENUS);
        eplanetList.Add(EPlanet.EARTH);
        eplanetList.Add(EPlanet.MOON);
        eplanetList.Add(EPlanet.MARS);
        eplanetList.Add(EPlanet.JUPITER);
        eplanetList.Add(EPlanet.SATURN);
        eplanetList.Add(EPlanet.URANUS);
        eplanetList.Add(EPlanet.NEPTUNE);

        // Both lists are null only before the first build and are then assigned together, so
        // checking one is enough.
        if (_planetArray != null)
        {
            foreach (var planet in _planetArray)
            {
                Destroy(planet.gameObject);
            }

            foreach (var button in _buttonArray)
            {
                Destroy(button.gameObject);
            }
        }

        _planetArray = new List<UISelectPlanetSingleOne>();
        _buttonArray = new List<UISelectPlanetButton>();

        planetPrefab.SetActive(true);
        buttonPrefab.SetActive(true);
        // The index advances for every listed planet, including ones getPlanet does not return, so
        // those leave empty slots.
        int index = 0;
        foreach (EPlanet ePlanet in eplanetList)
        {
            var planet = Game.instance.getPlanet(ePlanet);
            if (planet != null && ePlanet != EPlanet.SUN) {
                var go = Instantiate(planetPrefab);
                go.GetComponent<RectTransform>().SetParent(planetPrefab.GetComponent<RectTransform>().parent, false);
                var planetEntry = go.GetComponent<UISelectPlanetSingleOne>();
                // EARTH at index 3 gets -220 - 160 * 2 = -540.
                planetEntry.Init(ePlanet, -220 - 160 * (index - 1));
                _planetArray.Add(planetEntry);
            }
            if (planet != null)
            {
                var go = Instantiate(buttonPrefab);
                go.GetComponent<RectTransform>().SetParent(buttonPrefab.GetComponent<RectTransform>().parent, false);
                // The Sun at index 0 sits at 530 + 160 + 50 = 740, with an extra 50 of spacing,
                // and Mercury at index 1 sits at 530.
                go.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, 530 - 160 * (index - 1) + (index == 0 ? 50 : 0));
                var planetButton = go.GetComponent<UISelectPlanetButton>();
                planetButton.Init(planet);
                _buttonArray.Add(planetButton);
            }
            index++;
        }
        planetPrefab.SetActive(false);
        buttonPrefab.SetActive(false);

        PlayOpenAnimation();
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void PlayOpenAnimation() {     
        if (_planetArray == null) {
            return;
        }
        // Planet delays count down from 0.935 in steps of 0.065, while button delays count up as
        // 0.1, 0.2, 0.3 and so on.
        float delay = 1f;
        foreach (var planet in _planetArray) {   
            delay -= 0.065f;        
            planet.PlayOpenAnimation(delay);
        }
        float delayButtons = 0;
        foreach (var button in _buttonArray)
        {
            delayButtons += 0.2f;
            button.PlayOpenAnimation(delayButtons*0.5f);
        }

        var planetCurrent = Game.instance.GetCurrentPlanet();
        if (planetCurrent != null)
        {
            int index = 0;
            foreach (EPlanet ePlanet in eplanetList)
            {
                if (ePlanet == planetCurrent.ePlanet)
                {
                    break;
                }
                index++;
            }

            // EARTH at index 3 gives 790 - 480 - 50 = 260, and the Sun at index 0 gives 790. If
            // the current planet is not in the list, index ends at 10.
            backButton.GetComponent<RectTransform>().anchoredPosition = new Vector2(-40, 790 - 160 * index - (index != 0 ? 50 : 0));
        }
        else
        {
            Debug.LogError("UISelectPlanetView::PlayOpenAnimation() error: currentPlanet is null");
        }
    }
}
