using Scripts.Data;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "+value" label shown where a pairing bonus happened. It floats up; AutoremovableByTimer on
/// the same prefab removes it.
/// </summary>
public class ProfitVisualizerScript : MonoBehaviour
{
    public Text text;
    // Canvas units per second.
    public float speed = 100;

    public void Init(double value)
    {
        text.text = "+" + Data.GetValue(value);
    }

    void Update()
    {
        RectTransform rectTransform = GetComponent<RectTransform>();
        rectTransform.anchoredPosition = new Vector2(rectTransform.anchoredPosition.x, rectTransform.anchoredPosition.y + speed * Time.deltaTime);
    }
}
