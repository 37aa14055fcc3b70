/*
 * Drives one rocket stage: its particles and looping jet sound run from Activate until fuel ends,
 * after which the stage detaches, hands newFixY to the rocket and spins while falling.
 */
using UnityEngine;

public class RocketStageScript : MonoBehaviour
{
    public ParticleSystem flame;
    public ParticleSystem smoke;

    public float newFixY;

    bool isDettached;

    float rotationDelta;

    float flameEmissionRate;
    float smokeEmissionRate;

    AudioSource source;

    void Awake()
    {
        // Spin speed between -10 and 10 degrees per second, fixed for this stage.
        rotationDelta = Random.Range(-1f, 1f) * 10;

        // Save the emission rates set on the particle systems, then silence them until Activate
        // restores them.
        flameEmissionRate = flame.emissionRate;
        smokeEmissionRate = smoke.emissionRate;

        flame.emissionRate = 0;
        smoke.emissionRate = 0;
    }

    void Start()
    {
        
    }

    void Update()
    {
        if (isDettached)
        {
            // Once detached the stage spins and drops 25 units per second.
            transform.Rotate(new Vector3(0, 0, rotationDelta * Time.deltaTime));
            transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - 25f * Time.deltaTime, transform.localPosition.z);
        }
    }

    public void Activate()
    {
        flame.emissionRate = flameEmissionRate;
        smoke.emissionRate = smokeEmissionRate;
        source = AudioController.PlaySound("jet", 1);
        // PlaySound may return null; then there is nothing to loop or later stop.
        if (source != null)
        {
            source.loop = true;
        }
    }

    public void Dettach()
    {
        if (!isDettached)
        {
            RocketScript.instance.fixTargetY = newFixY;
            // The flag is set before OnFuelEnded, so its call back into Dettach returns at once.
            isDettached = true;

            OnFuelEnded();
        }
    }

    public void OnFuelEnded()
    {
        if (source != null)
        {
            source.Stop();
        }
        flame.emissionRate = 0;
        smoke.emissionRate = 0;

        // Running out of fuel always detaches the stage as well.
        Dettach();
    }

    public void RemoveMe()
    {
        ShutUp();

        Destroy(gameObject);
    }

    public void ShutUp()
    {
        if (source != null)
        {
            source.Stop();
        }
    }
}
