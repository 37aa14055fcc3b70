/*
 * Each frame sizes the orthographic camera from the screen aspect and shifts it vertically by the
 * main camera's bottom edge in world space.
 */
using UnityEngine;

public class ViewCamera : MonoBehaviour
{
    void Start()
    {
        RefreshSize();
    }

    void Update()
    {
        RefreshSize();
    }

    void RefreshSize()
    {
        transform.localPosition = new Vector3(0, 0, transform.localPosition.z);

        var xAspect = 16f;
        var yAspect = 9f;

        float screenAspect = (float)Screen.height / Screen.width;

        // Size is 5.4 × height/width: 9.6 on a 1080×1920 portrait screen, about 3.04 on 1920×1080.
        float newSize = 9.6f / (xAspect / yAspect) * screenAspect;

        GetComponent<Camera>().orthographicSize = newSize;

        Vector3 worldEdgeBottom = Camera.main.ScreenToWorldPoint(new Vector3(0, 0));

        transform.localPosition = new Vector3(0, -Mathf.Abs(worldEdgeBottom.y) + 9.6f, transform.localPosition.z);
    }
}
