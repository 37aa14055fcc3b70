using UnityEngine;

/// <summary>
/// Added by Tutorial at step 1. Until the first pairing brings the tutorial to step 3 it holds the
/// animals still and shows the swipe hint.
/// </summary>
public class TutorialPairingScript : MonoBehaviour
{
    public static bool inProgress;

    private GameObject _swipeGO;

    void Awake()
    {
        inProgress = true;
    }

    /// <summary>
    /// Without the hint's prefab the tutorial still runs, only with no hint shown.
    /// </summary>
    void Start()
    {
        GameObject swipeReferenceGO = Resources.Load<GameObject>("UI/Prefabs/Tutorial Swipe");
        if (swipeReferenceGO != null)
        {
            _swipeGO = Instantiate(swipeReferenceGO, GameObject.Find("Canvas").transform);
        }
    }

    void Update()
    {
        if (Tutorial.GetInstance().step >= 3)
        {
            Destroy(this);
        }
    }

    /// <summary>
    /// Also runs when the scene goes away, so animals are never held still without the tutorial.
    /// </summary>
    void OnDestroy()
    {
        inProgress = false;
        if (_swipeGO != null)
        {
            Destroy(_swipeGO);
        }
    }
}
