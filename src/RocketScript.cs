/*
 * Animates the rocket during the rocket mini-game. Awake records the starting x scale and picks a
 * random animal sprite. Update, only while Game.instance.rocketMiniGame exists, shakes the animal
 * in proportion to speed, eases the rocket's height toward a target set by the active stage, and
 * moves the fix object toward fixTargetY, which detaching stages set. RemoveMe and ShutUp forward
 * to the three stages.
 */
using UnityEngine;

public class RocketScript : MonoBehaviour
{
    public static RocketScript instance;

    public GameObject animal;
    public GameObject fix;

    public GameObject cockpit;

    public RocketStageScript stage1;
    public RocketStageScript stage2;
    public RocketStageScript stage3;

    float targetScale;
    float targetY;
    public float fixTargetY;

    void Awake()
    {
        instance = this;

        // targetScale keeps the starting x scale; Update eases both x and y back toward it.
        targetScale = transform.localScale.x;
        // Random.Range with int bounds excludes the upper bound, so the file name runs from 10.1
        // to 15.1.
        animal.GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Animals Border/" + Random.Range(10, 16) + ".1");
    }

    private float _phase = 0;

    /// <summary>
    /// Each frame the rocket closes 1/201 of the gap to its scale and height targets.
    /// </summary>
    float cameraSmooth = 200f;

    void Update()
    {
        _phase += Time.deltaTime;

        if (Game.instance.rocketMiniGame != null)
        {
            // Shake strength grows with the square of speed up to 5000, then stays at 1; at speed
            // 0 the animal rests at its local origin.
            float t = Game.instance.rocketMiniGame.speed < 5000 ? Mathf.Pow(Game.instance.rocketMiniGame.speed / 5000, 2) : 1;

            animal.transform.localPosition = new Vector3(
                Mathf.PingPong(_phase * 3, 0.2f) * t,
                Mathf.PingPong(_phase * 5, 0.4f) * t,
                -0.1f
            );

            // The tilt adds a 0 to 15 degree PingPong and a slow sine of ±15, so it spans -15 to
            // 30 degrees.
            animal.transform.localEulerAngles = new Vector3(0, 0, Mathf.PingPong(_phase * 25, 15) + Mathf.Sin(_phase * 0.5f + 2) * 15);

            // Stages 1 to 3 lower the target height from 5 to 1 and a finished game sends it to
            // 30; any other stage number keeps the previous target, which starts at 0.
            if (!Game.instance.rocketMiniGame.finished)
            {
                if (Game.instance.rocketMiniGame.currentActiveStageNumber == 1)
                {
                    targetY = 5f;
                }
                else if (Game.instance.rocketMiniGame.currentActiveStageNumber == 2)
                {
                    targetY = 3f;
                }
                else if (Game.instance.rocketMiniGame.currentActiveStageNumber == 3)
                {
                    targetY = 1f;
                }
            }
            else
            {
                targetY = 30f;
            }

            Vector3 newScale = new Vector3()
            {
                x = (transform.localScale.x * cameraSmooth + targetScale) / (cameraSmooth + 1),
                y = (transform.localScale.y * cameraSmooth + targetScale) / (cameraSmooth + 1),
                z = 1,
            };

            transform.localScale = newScale;

            Vector3 newPosition = new Vector3()
            {
                x = transform.localPosition.x,
                y = (transform.localPosition.y * cameraSmooth + targetY) / (cameraSmooth + 1),
                z = transform.localPosition.z,
            };

            transform.localPosition = newPosition;

            Vector3 fixPosition = new Vector3()
            {
                x = fix.transform.localPosition.x,
                y = 0,
                z = fix.transform.localPosition.z,
            };

            // Below position 2000 the fix moves a sixth of the way to fixTargetY and the result is
            // scaled by 1 − position/2000, so it shrinks toward 0 as position nears 2000; from
            // 2000 on it sits at y 0.
            if (Game.instance.rocketMiniGame.position < 2000)
            {
                fixPosition.y = (fix.transform.localPosition.y * 5 + fixTargetY) / 6 * (1 - (Game.instance.rocketMiniGame.position / 2000));
            }

            fix.transform.localPosition = fixPosition;
        }
    }

    /// <summary>
    /// Each stage's sound is stopped before the objects are destroyed.
    /// </summary>
    public void RemoveMe()
    {
        stage1.RemoveMe();
        stage2.RemoveMe();
        stage3.RemoveMe();

        Destroy(gameObject);
    }

    public void ShutUp()
    {
        stage1.ShutUp();
        stage2.ShutUp();
        stage3.ShutUp();
    }
}
