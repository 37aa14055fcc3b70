using UnityEngine;
using Scripts.Data;

/// <summary>
/// The rocket launch: three stages burn one after another on taps until the rocket reaches the
/// top of the scenery (100 km) and the next planet opens, or falls back.
/// </summary>
public class RocketMiniGame
{
    private float _thrust;
    private float _stageFuelCapacity;
    private float _streamlining;
    private float _stageWeight;
    private float _gravity;

    private float[] _stagesFuel = new float[3];
    private int _currentActiveStageNumber = 1;
    private float _speed;
    private float _position;
    private bool _isActive;
    private bool _finished;

    public RocketMiniGame(Planet planet)
    {
        _thrust = planet.CalcRocketStat(ERocketComps.ENGINE);
        _stageFuelCapacity = planet.CalcRocketStat(ERocketComps.FUEL);
        _streamlining = planet.CalcRocketStat(ERocketComps.STREAMLINED);
        _stageWeight = planet.CalcRocketStat(ERocketComps.WEIGHT);
        _gravity = Balance.GetPlanetGravity(planet.ePlanet);

        for (int i = 0; i < _stagesFuel.Length; i++)
        {
            _stagesFuel[i] = _stageFuelCapacity;
        }
    }

    /// <summary>
    /// Lights stage 1; nothing moves before.
    /// </summary>
    public void Activate()
    {
        _isActive = true;
        GetStage(1).Activate();
    }

    public void Update()
    {
        if (!_isActive || _finished)
        {
            return;
        }

        float dt = Time.deltaTime;
        // Stages below the active one are already dropped.
        float mass = _stageWeight * (4 - _currentActiveStageNumber);
        float acceleration = -_gravity * 9.8f - _streamlining * 0.00005f * _speed * Mathf.Abs(_speed);

        int stage = _currentActiveStageNumber - 1;
        if (_stagesFuel[stage] > 0)
        {
            // One ton a second.
            _stagesFuel[stage] -= dt;
            if (_stagesFuel[stage] <= 0)
            {
                _stagesFuel[stage] = 0;
                GetStage(_currentActiveStageNumber).OnFuelEnded();
            }
            acceleration += _thrust * 1000 / mass;
        }

        _speed += acceleration * dt;
        _position += _speed * dt;

        if (_position <= 0)
        {
            _position = 0;
            _speed = 0;
        }

        // The top of RocketViewController's scenery.
        if (_position >= 100000)
        {
            _finished = true;
            Game.instance.addNewPlanet();
            UIRocketView.instance.OnPlanetReached(Game.instance.GetLastPlanet());
        }
    }

    /// <summary>
    /// Drops the active stage with whatever fuel it holds and lights the next; the last stage stays.
    /// </summary>
    public void DettachStage()
    {
        if (_currentActiveStageNumber < 3)
        {
            GetStage(_currentActiveStageNumber).Dettach();
            _currentActiveStageNumber++;
            GetStage(_currentActiveStageNumber).Activate();
        }
    }

    private RocketStageScript GetStage(int number)
    {
        switch (number)
        {
            case 1:
                return RocketScript.instance.stage1;
            case 2:
                return RocketScript.instance.stage2;
        }
        return RocketScript.instance.stage3;
    }

    public float speed { get { return _speed; } }
    public float position { get { return _position; } }
    public bool finished { get { return _finished; } }
    public int currentActiveStageNumber { get { return _currentActiveStageNumber; } }
    public float stageFuelCapacity { get { return _stageFuelCapacity; } }
    public float currentActiveStageFuel { get { return _stagesFuel[_currentActiveStageNumber - 1]; } }

    /// <summary>
    /// The fuel of the stages still attached.
    /// </summary>
    public float totalFuel
    {
        get
        {
            float fuel = 0;
            for (int i = _currentActiveStageNumber - 1; i < _stagesFuel.Length; i++)
            {
                fuel += _stagesFuel[i];
            }
            return fuel;
        }
    }
}
