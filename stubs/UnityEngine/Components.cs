// Stand-in for Unity's scene components (RectTransform, Sprite, SpriteRenderer, BoxCollider2D,
// ParticleSystem, AudioSource, AudioClip, Camera): plain holders; nothing is drawn, simulated or played.
using System.Linq;

namespace UnityEngine
{
    public class RectTransform : Transform
    {
        public enum Axis { Horizontal, Vertical }

        public Vector2 sizeDelta;

        // With the default anchors (centre) and pivot (centre), the anchored position is the local one.
        public Vector2 anchoredPosition
        {
            get { return localPosition; }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        // With anchors that coincide (the default), the size along an axis is the size delta.
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta.x = size; else sizeDelta.y = size;
        }
    }

    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public int samples { get; internal set; }
    }

    public class Renderer : Component
    {
        public int sortingOrder;
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
    }

    public class Collider2D : Behaviour { }

    // The box lies in the object's plane, centred at offset, scaled by the object's world scale.
    public class BoxCollider2D : Collider2D
    {
        public Vector2 offset;
        public Vector2 size = new Vector2(1, 1);

        public Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 c = transform.TransformPoint(offset);
                return new Bounds(c, new Vector3(Mathf.Abs(size.x * s.x), Mathf.Abs(size.y * s.y), 0));
            }
        }

        public bool OverlapPoint(Vector2 point)
        {
            Bounds b = bounds;
            return point.x >= b.min.x && point.x <= b.max.x && point.y >= b.min.y && point.y <= b.max.y;
        }
    }

    public class ParticleSystem : Component
    {
        public float emissionRate = 10f;
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool loop, mute;
        public int timeSamples;
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = clip != null; }
        public void Stop() { isPlaying = false; }
    }

    public class Camera : Behaviour
    {
        public bool orthographic;
        public float orthographicSize = 5f;
        public float fieldOfView = 60f;

        public static Camera main
        {
            get
            {
                return Player.objects.Where(go => go.activeInHierarchy && go.CompareTag("MainCamera"))
                    .Select(go => go.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);
            }
        }

        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float HalfHeight(float distance) { return orthographic ? orthographicSize : distance * Mathf.Tan(fieldOfView * Mathf.PI / 360f); }

        // Viewport (0..1 across the screen) of a world point, for a camera looking down +z with no rotation.
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            float half = HalfHeight(d.z);
            float aspect = (float)pixelWidth / pixelHeight;
            return new Vector3((d.x / (half * aspect) + 1f) / 2f, (d.y / half + 1f) / 2f, d.z);
        }

        // Screen to world for a camera looking down +z with no rotation; z is the distance from the camera.
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            float aspect = (float)Screen.width / Screen.height;
            float half = HalfHeight(position.z);
            float x = (position.x / Screen.width * 2f - 1f) * half * aspect;
            float y = (position.y / Screen.height * 2f - 1f) * half;
            return transform.position + new Vector3(x, y, position.z);
        }
    }
}
