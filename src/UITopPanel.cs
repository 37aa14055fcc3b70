using UnityEngine;

public class UITopPanel : MonoBehaviour {
    public static UITopPanel instance;
    public GameObject modButton;

    // Use this for initialization
    void Awake() {
        // The instance is set in Awake so other objects can use it from their own Start.
        instance = this;
    }

    void Start() {
        instance = this;
    }

    // Update is called once per frame
    void Update() {
    }
}
