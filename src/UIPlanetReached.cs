/*
 * Result panel shown when the rocket reaches a planet. Show fills the title and colours, puts the
 * panel at y -3000 and blocks input for 2 seconds; the panel also stays in place during that wait.
 * Update then slides the panel up. A mouse release or the end of the first touch calls
 * OnMoveNoNextPlanet, which stops the rocket mini-game, returns to the planet screen with an ad
 * allowed, selects the current planet and clears the rocket.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIPlanetReached : MonoBehaviour {

    public GameObject main;
    public Text planetTitle;
    public Image planetWater;
    public Image planetContenents;

    private float resultDelay = 0;
    private float glideSpeed = 10;
    // Use this for initialization
    void Start ()
    {
    }

    // Update is called once per frame
    void Update ()
    {
        // The early return also skips the glide below, so the panel stays in place until the delay
        // ends.
        if (resultDelay > 0)
        {
            resultDelay -= Time.deltaTime;
            return;
        }

        if (Input.GetMouseButtonUp(0))
        {
            OnMoveNoNextPlanet();
        }
        else if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Ended)
            {
                OnMoveNoNextPlanet();
            }
        }

        Vector2 pos = new Vector2();
        // Each frame y is multiplied by 10/11, giving -3000, -2727.3, -2479.3 and so on; x is
        // forced to 0.
        pos.y = main.GetComponent<RectTransform>().anchoredPosition.y * glideSpeed / (glideSpeed + 1);
        main.GetComponent<RectTransform>().anchoredPosition = pos;
    }

    public void Show (Scripts.Data.Planet planet)
    {
        if (planetTitle != null)
        {
            planetTitle.text = planet.name.ToUpper();
        }

        Dictionary<string, Color> color = Scripts.Data.Planet.GetColors(planet.ePlanet);
        if (planetWater != null)
        {
            planetWater.color = color["water"];
        }

        if (planetContenents != null)
        {
            planetContenents.color = color["grass"];
        }

        // Starting far below the screen is what lets the glide in Update bring the panel up.
        main.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, -3000);
        resultDelay = 2;
    }

    public void OnMoveNoNextPlanet()
    {
		// The rate window opens only when the last planet is Mars and no "rateGame" key has been
		// saved yet.
		if(Game.instance.GetLastPlanet().ePlanet == Scripts.Data.EPlanet.MARS && !PlayerPrefs.HasKey("rateGame")) {
			RankWindow.Show();
		}
		
        Game.instance.StopRocketMiniGame();

        Game.instance.uiController.SelectScreen(EScreen.PLANET, true);
        Game.instance.uiController.topPanel.SetActive(true);
        // SelectScreen activates only the top panel, so the bottom panel is turned on here.
        Game.instance.uiController.bottomPanel.SetActive(true);

        Scripts.Data.Planet p = Game.instance.GetCurrentPlanet();
        // The view and Game are both told which planet is current after the return to the planet
        // screen.
        UIPlanetView.instance.SelectPlanet(p);
        Game.instance.SelectPlanet(p);
        UIRocketView.instance.Reset();
        RocketScript.instance.RemoveMe();
    }
}
