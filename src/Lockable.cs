using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Put on a button that must not be pressed while the reset or booster animation plays. Lock turns
/// every such button off and Unlock gives each back the state it had when locked.
/// </summary>
public class Lockable : MonoBehaviour
{
    static List<Lockable> _lockables = new List<Lockable>();
    static bool _locked;

    bool _wasInteractable;

    /// <summary>
    /// A button that wakes up during a lock starts locked too.
    /// </summary>
    void Awake()
    {
        _lockables.Add(this);
        if (_locked)
        {
            SetLocked(true);
        }
    }

    void OnDestroy()
    {
        _lockables.Remove(this);
    }

    void SetLocked(bool flag)
    {
        Button button = GetComponent<Button>();
        if (flag)
        {
            _wasInteractable = button.interactable;
            button.interactable = false;
        }
        else
        {
            button.interactable = _wasInteractable;
        }
    }

    /// <summary>
    /// A second Lock before Unlock changes nothing, so the saved states are not overwritten.
    /// </summary>
    public static void Lock()
    {
        if (_locked) return;
        _locked = true;
        foreach (Lockable lockable in _lockables)
        {
            lockable.SetLocked(true);
        }
    }

    public static void Unlock()
    {
        if (!_locked) return;
        _locked = false;
        foreach (Lockable lockable in _lockables)
        {
            lockable.SetLocked(false);
        }
    }
}
