/*
 * Plays a timed reset sequence over a sun-and-planet scene, then puts the scene back at rest.
 * PlayResetAnimation rewinds a shared phase clock and a set of once-only flags and clones the ray
 * particles. Update then advances the clock each frame, fires each sound cue once as its threshold
 * passes, and drives the sun and two explosion sprites through wobble, blast, fade and smoke
 * stages by easing their scales a fixed fraction per frame. Between 11 and 12 s it unlocks the
 * reset UI, calls OnShow to destroy the clones and re-lay the scene for the current planet, and
 * shows a dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class ResetViewController : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is still null for any script that reads it before this component's
    /// first frame.
    /// </summary>
    public static ResetViewController instance;

    public GameObject   sun;
    public SpriteRenderer sky;
    public SpriteRenderer exp1;
    public SpriteRenderer exp2;

    public ParticleSystem rays;

    public SpriteRenderer planetBody;
    public SpriteRenderer planetSurface;
    public SpriteRenderer planetCircle;
    public SpriteRenderer planetGlow;
    public SpriteRenderer planetShadow;

    /// <summary>
    /// Kept inactive by OnShow; only copies of it appear during a run.
    /// </summary>
    public GameObject       planetSmokePrefab;

    /// <summary>
    /// Set by PlayResetAnimation and not cleared here; after stage five has run, later frames only
    /// advance the clock, since no branch matches past 12 s and every sound has played.
    /// </summary>
    private bool _playResetAnimation = false;

    /// <summary>
    /// Once-only guards for stage set-up steps; PlayResetAnimation clears them so the sequence can
    /// replay.
    /// </summary>
    private bool _stage2inited = false;
    private bool _stage3inited = false;
    private bool _stage4inited = false;
    private bool _stage5inited = false;

    /// <summary>
    /// Seconds since PlayResetAnimation, built from Time.deltaTime; every stage boundary and sound
    /// threshold is compared against it.
    /// </summary>
    private float _animationPhase;
    private int _skipState = 0;

    /// <summary>
    /// One flag per sound cue, so each plays once per run on the first frame past its threshold.
    /// </summary>
    private bool _soundPlay1 = false;
    private bool _soundPlay2 = false;
    private bool _soundPlay3 = false;
    private bool _soundPlay4 = false;
    private bool _soundPlay5 = false;
    private bool _soundPlay6 = false;

    /// <summary>
    /// Per-run copies of the rays and the smoke template; OnShow destroys whichever exist.
    /// </summary>
    private GameObject _raysClone;
    private GameObject _smokeClone;

    void Start()
    {
        instance = this;
        OnShow();
    }

    /// <summary>
    /// Restores the resting scene: explosion sprites, rays and smoke hidden, their clones
    /// destroyed, colours reapplied, layout chosen for the current planet. It runs on Start,
    /// whenever the reset screen is selected, and again once the animation ends.
    /// </summary>
    public void OnShow()
    {
        // Hide the explosion sprites and the ray template; during a run only the explosions and a
        // ray copy are shown.
        exp1.gameObject.SetActive(false);
        exp2.gameObject.SetActive(false);
        rays.gameObject.SetActive(false);

        planetSmokePrefab.SetActive(false);

        // Remove the copies made by the last run; either may be absent if no run happened or the
        // smoke stage was not reached.
        if (_raysClone != null)
        {
            Destroy(_raysClone);
        }

        if (_smokeClone != null)
        {
            Destroy(_smokeClone);
        }

        ReinitColors();

        // With no planet body to show, the sun and its effects centre at x 0; otherwise the planet
        // body is shown and they move to x -3.5. Only x changes; y and z stay as placed.
        if (Game.instance.GetCurrentPlanet().ePlanet == Scripts.Data.EPlanet.SUN)
        {
            planetBody.gameObject.SetActive(false);

            sun.transform.localPosition = new Vector3(0, sun.transform.localPosition.y, sun.transform.localPosition.z);

            exp1.transform.localPosition = new Vector3(0, exp1.transform.localPosition.y, exp1.transform.localPosition.z);
            exp2.transform.localPosition = new Vector3(0, exp2.transform.localPosition.y, exp2.transform.localPosition.z);

            rays.transform.localPosition = new Vector3(0, rays.transform.localPosition.y, rays.transform.localPosition.z);
        }
        else
        {
            planetBody.gameObject.SetActive(true);

            sun.transform.localPosition = new Vector3(-3.5f, sun.transform.localPosition.y, sun.transform.localPosition.z);

            exp1.transform.localPosition = new Vector3(-3.5f, exp1.transform.localPosition.y, exp1.transform.localPosition.z);
            exp2.transform.localPosition = new Vector3(-3.5f, exp2.transform.localPosition.y, exp2.transform.localPosition.z);

            rays.transform.localPosition = new Vector3(-3.5f, rays.transform.localPosition.y, rays.transform.localPosition.z);
        }

        if(Game.instance.GetCurrentPlanet().hasCircles)
        {
            planetCircle.gameObject.SetActive(true);
        }
        else
        {
            planetCircle.gameObject.SetActive(false);
        }
    }

    void Update()
    {
        if(_playResetAnimation)
        {
            // Stage timing is in seconds whatever the frame rate, but the easing below moves a
            // fixed fraction per frame, so its speed follows the frame rate.
            _animationPhase += Time.deltaTime;

            // The checks are not in time order; each compares the clock with its own threshold, so
            // their order does not matter. A frame landing at 5.02 s plays bang-1, evaporation and
            // bubbles together if none has played yet.
            if(_animationPhase > 0 && !_soundPlay1)
            {
                AudioController.PlaySound("pulsar", 0.25f);
                _soundPlay1 = true;
                AudioController.MuffleMusic(0.1f, 5, 5);  
            }

            if (_animationPhase > 3 && !_soundPlay2)
            {
                AudioController.PlaySound("bang-2", 1f);
                _soundPlay2 = true;
            }

            if (_animationPhase > 5 && !_soundPlay3)
            {
                AudioController.PlaySound("bang-1", 1f);
                _soundPlay3 = true;
            }

            if (_animationPhase > 3.5f && !_soundPlay4)
            {
                AudioController.PlaySound("deep-bang", 1f);
                _soundPlay4 = true;
            }

            if (_animationPhase > 7 && !_soundPlay5)
            {
                AudioController.PlaySound("bubbles", 0.5f);
                _soundPlay5 = true;
            }

            // bubbles plays here at 5 s and again through the 7 s cue.
            if (_animationPhase > 5 && !_soundPlay6)
            {
                AudioController.PlaySound("evaporation", 35f);
                AudioController.PlaySound("bubbles", 0.5f);
                _soundPlay6 = true;
            }

            // Stage one, 0 to 3 s: t rises from 0 to 1, the angle grows as 20·phase²/3 and the
            // amplitude is 0.5·t, so the wobble speeds up and widens. At 1.5 s the angle is 15 rad
            // with amplitude 0.25. The y axis is offset by a quarter turn, so x and y swell out of
            // step.
            if (_animationPhase < 3)
            {
                float t = _animationPhase / 3;
                float phase = _animationPhase * t * 20;
                float amountt = 0.5f * t;

                sun.transform.localScale = new Vector3(1 + Mathf.Sin(phase) * amountt, 1 + Mathf.Sin(phase + Mathf.PI * 0.5f) * amountt, 1);
            }
            else if (_animationPhase < 5)
            {
                // Stage two set-up, once: both explosions appear at quarter scale before easing
                // outward.
                if(!_stage2inited)
                {
                    _stage2inited = true;

                    exp1.gameObject.SetActive(true);
                    exp2.gameObject.SetActive(true);

                    exp1.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                    exp2.transform.localScale = new Vector3(0.25f, 0.25f, 1f);
                }

                // Each axis moves 1/11 of the way to 1.5 per frame: from scale 1, one frame gives
                // (1·10 + 1.5)/11 ≈ 1.045. A larger magnitude eases more slowly.
                float lerpMagnitude1 = 10;

                Vector3 targetScale1 = new Vector3(1.5f, 1.5f, 1);

                targetScale1.x = (sun.transform.localScale.x * lerpMagnitude1 + targetScale1.x) / (lerpMagnitude1 + 1);
                targetScale1.y = (sun.transform.localScale.y * lerpMagnitude1 + targetScale1.y) / (lerpMagnitude1 + 1);
                targetScale1.z = (sun.transform.localScale.z * lerpMagnitude1 + targetScale1.z) / (lerpMagnitude1 + 1);

                sun.transform.localScale = targetScale1;

                // exp1 closes 1/101 of its gap per frame, first toward a flat (10, 0.5) streak,
                // then after 4 s toward (15, 15).
                float lerpMagnitude2 = 100;

                Vector3 targetScale2 = new Vector3(10, 0.5f, 1);

                if(_animationPhase > 4)
                {
                    targetScale2 = new Vector3(15, 15, 1);
                }

                targetScale2.x = (exp1.transform.localScale.x * lerpMagnitude2 + targetScale2.x) / (lerpMagnitude2 + 1);
                targetScale2.y = (exp1.transform.localScale.y * lerpMagnitude2 + targetScale2.y) / (lerpMagnitude2 + 1);
                targetScale2.z = (exp1.transform.localScale.z * lerpMagnitude2 + targetScale2.z) / (lerpMagnitude2 + 1);

                exp1.transform.localScale = targetScale2;

                // exp2 starts easing only after 3.5 s, at 1/201 of the gap per frame, so it lags
                // exp1; until then it stays at 0.25.
                if (_animationPhase > 3.5f)
                {
                    float lerpMagnitude3 = 200;

                    Vector3 targetScale3 = new Vector3(15, 15, 1);

                    targetScale3.x = (exp2.transform.localScale.x * lerpMagnitude3 + targetScale3.x) / (lerpMagnitude3 + 1);
                    targetScale3.y = (exp2.transform.localScale.y * lerpMagnitude3 + targetScale3.y) / (lerpMagnitude3 + 1);
                    targetScale3.z = (exp2.transform.localScale.z * lerpMagnitude3 + targetScale3.z) / (lerpMagnitude3 + 1);

                    exp2.transform.localScale = targetScale3;
                }
            }
            else if (_animationPhase < 8)
            {
                // Stage three, 5 to 8 s; the raised sorting orders put exp2 in front of exp1.
                if(_animationPhase > 5 && !_stage3inited)
                {
                    _stage3inited = true;

                    exp1.sortingOrder = 5;
                    exp2.sortingOrder = 6;
                }

                // t runs from 0 to 1 over these 3 s; green, blue and alpha fall together while red
                // stays 1, so the explosions tint red as they fade. At 6.5 s the colour is (1,
                // 0.5, 0.5, 0.5).
                float t = (_animationPhase - 5) / 3;

                exp1.color = exp2.color = new Color(1, 1 - t, 1 - t, 1 - t);

                // The sun eases back to unit scale at 1/11 of the gap per frame.
                float lerpMagnitude1 = 10;

                Vector3 targetScale1 = new Vector3(1, 1, 1);

                targetScale1.x = (sun.transform.localScale.x * lerpMagnitude1 + targetScale1.x) / (lerpMagnitude1 + 1);
                targetScale1.y = (sun.transform.localScale.y * lerpMagnitude1 + targetScale1.y) / (lerpMagnitude1 + 1);
                targetScale1.z = (sun.transform.localScale.z * lerpMagnitude1 + targetScale1.z) / (lerpMagnitude1 + 1);

                sun.transform.localScale = targetScale1;

                // The smoke is cloned from the hidden template once, after 6 s. OnShow destroys
                // the clone later.
                if (_animationPhase > 6 && !_stage4inited)
                {
                    _stage4inited = true;

                    _smokeClone = Instantiate(planetSmokePrefab);
                    _smokeClone.transform.SetParent(planetSmokePrefab.transform.parent, false);
                    _smokeClone.SetActive(true);
                }

                // The explosions keep growing toward (15, 15) with the same per-frame easing as in
                // stage two.
                float lerpMagnitude2 = 100;

                Vector3 targetScale2 = new Vector3(10, 0.5f, 1);

                if (_animationPhase > 4)
                {
                    targetScale2 = new Vector3(15, 15, 1);
                }

                targetScale2.x = (exp1.transform.localScale.x * lerpMagnitude2 + targetScale2.x) / (lerpMagnitude2 + 1);
                targetScale2.y = (exp1.transform.localScale.y * lerpMagnitude2 + targetScale2.y) / (lerpMagnitude2 + 1);
                targetScale2.z = (exp1.transform.localScale.z * lerpMagnitude2 + targetScale2.z) / (lerpMagnitude2 + 1);

                exp1.transform.localScale = targetScale2;

                if (_animationPhase > 3.5f)
                {
                    float lerpMagnitude3 = 200;

                    Vector3 targetScale3 = new Vector3(15, 15, 1);

                    targetScale3.x = (exp2.transform.localScale.x * lerpMagnitude3 + targetScale3.x) / (lerpMagnitude3 + 1);
                    targetScale3.y = (exp2.transform.localScale.y * lerpMagnitude3 + targetScale3.y) / (lerpMagnitude3 + 1);
                    targetScale3.z = (exp2.transform.localScale.z * lerpMagnitude3 + targetScale3.z) / (lerpMagnitude3 + 1);

                    exp2.transform.localScale = targetScale3;
                }
            }
            else if(_animationPhase < 12 && _animationPhase > 11 && !_stage5inited)
            {
                _stage5inited = true;

                UIResetView.instance.Unlock();

                OnShow();

                Game.instance.uiController.ShowDialog(Localization.instance.Get("worldSuccessfullyReset"));
            }
        }
    }

    /// <summary>
    /// Colours come from the per-planet table; the indexer throws KeyNotFoundException if a key is
    /// missing. Glow and rings share the sky colour.
    /// </summary>
    public void ReinitColors()
    {
        var planet = Game.instance.GetCurrentPlanet();
        Dictionary<string, Color> colors = Scripts.Data.Planet.GetColors(planet.ePlanet);

        planetBody.color = colors["water"];
        planetSurface.color = colors["grass"];
        planetGlow.color = colors["sky_color"];
        planetCircle.color = colors["sky_color"];
    }

    /// <summary>
    /// Rewinds the clock and every once-only flag so the whole sequence replays, and undoes stage
    /// three's sorting and red tint so the explosions reappear white at default order.
    /// </summary>
    public void PlayResetAnimation()
    {
        _playResetAnimation = true;
        _animationPhase = 0;

        _stage2inited = false;
        _stage3inited = false;
        _stage4inited = false;
        _stage5inited = false;

        _soundPlay1 = false;
        _soundPlay2 = false;
        _soundPlay3 = false;
        _soundPlay4 = false;
        _soundPlay5 = false;
        _soundPlay6 = false;

        exp1.gameObject.SetActive(false);
        exp2.gameObject.SetActive(false);

        exp1.sortingOrder = 0;
        exp2.sortingOrder = 0;

        exp1.color = exp2.color = new Color(1, 1, 1, 1);

        // The ray effect plays from a fresh active copy while the template stays hidden; OnShow
        // destroys the copy when the run ends.
        _raysClone = Instantiate(rays.gameObject);
        _raysClone.transform.SetParent(rays.transform.parent, false);
        _raysClone.SetActive(true);
    }
}
