/*
 * Two-state button look: setState swaps the button image between the normal and highlight sprites,
 * and, when an icon is set, swaps the icon between its original sprite captured in Awake and
 * iconHLSprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIToggleButton : MonoBehaviour {
    public Sprite NormalSprite;
    public Sprite HLSprite;
    public Image icon;

    private bool _state = false;
    private Image image;
    private Sprite iconNormalSprite;
    public Sprite iconHLSprite;

    void Awake() {
        image = GetComponent<Image>();
        
        // The icon is optional, and its starting sprite serves as the normal icon.
        if(icon != null) {
            iconNormalSprite = icon.sprite;
        }
    }

    public void setState(bool s) {
        _state = s;
        image.sprite = _state ? HLSprite : NormalSprite;

        if(icon != null) {
            icon.sprite = _state ? iconHLSprite : iconNormalSprite;
        }
    }

    public bool State {
        get {
            return _state;
        }
    }
}
