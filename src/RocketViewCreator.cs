/*
 * Keeps one live copy of the rocket view: ReinitView destroys the previous copy, clones the prefab
 * under the prefab's parent, activates it and initialises its RocketViewController.
 */
using UnityEngine;

public class RocketViewCreator : MonoBehaviour
{
    public static RocketViewCreator instance;

    public GameObject viewPrefab;

    GameObject _currentView;

    void Start()
    {
        instance = this;
        ReinitView();
    }

    void Update()
    {
        
    }

    public void DeleteCurrentView()
    {
        if(_currentView != null)
        {
            Destroy(_currentView);
        }
    }

    public void ReinitView()
    {
        DeleteCurrentView();

        // Destroy takes effect at frame end, so old and new copies coexist until then.
        _currentView = Instantiate(viewPrefab);
        _currentView.transform.SetParent(viewPrefab.transform.parent, false);
        _currentView.SetActive(true);

        _currentView.GetComponent<RocketViewController>().Init();
    }
}
