/*
 * Switches screens by index: SelectView hides every view, activates the one at the EScreen value,
 * then refreshes it when it holds a rocket view (rebuilt, initialised and reset) or a reset view
 * (OnShow).
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Values index the views list, so the list order must follow this declaration order.
/// </summary>
public enum EScreen
{
    PLANET,
    BOOST,
    UPGRADE,
    RESET,
    DONATE,
    ROCKET
}

public class ViewContainerScript : MonoBehaviour
{
    public List<GameObject> views;

    void Start()
    {
        _instance = this;
    }

    public void SelectView(EScreen eScreen)
    {
        foreach (GameObject view in views)
        {
            view.SetActive(false);
        }

        views[(int)eScreen].SetActive(true);

        var rocketViewController = views[(int)eScreen].GetComponentInChildren<RocketViewController>();

        if (rocketViewController != null)
        {
            RocketViewCreator.instance.ReinitView();

            rocketViewController.Init();
            UIRocketView.instance.Reset();
        }

        var resetViewController = views[(int)eScreen].GetComponentInChildren<ResetViewController>();

        if (resetViewController != null)
        {
            resetViewController.OnShow();
        }
    }

    static ViewContainerScript _instance;

    public static ViewContainerScript instance
    {
        get
        {
            return _instance;
        }
    }
}
