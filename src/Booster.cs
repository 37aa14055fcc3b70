/*
 * Tracks a timed score multiplier that must first be charged, by a ruby purchase or a rewarded ad,
 * before Boost can spend the charge. Boost rolls the multiplier at random and stores when it ends
 * relative to the game's global time. Every state change calls Update, which refreshes biomes and
 * notifies registered listeners.
 */
using UnityEngine;
using System;
using Scripts.Data;

public class Booster 
{
	private int _multiplier;
	private int _time;
	private bool _charge;

	public delegate void OnBoosterUpdateHandler ();
	private OnBoosterUpdateHandler _OnBoosterUpdateDel;

	private int minMult = 2;
	private int maxMult = 4;

	public Booster () { }
	
	//Start boosting ! 
	public void Boost () 
	{
		if (_charge) {
			// Draws a value in [0,1]: up to 0.1 gives 4, up to 0.4 gives 3, otherwise 2, so
			// roughly 10%, 30% and 60%.
			float prob = UnityEngine.Random.Range (0f, 1f);
			if (prob <= 0.1f) {
				_multiplier = 4;
			}
			else if (prob <= 0.4f) {
				_multiplier = 3;
			} 
			else {
				_multiplier = 2;
			}

			// While the multiplier tutorial step is relevant, the roll is overridden to 4 and that
			// step's progress is recorded.
			if (Tutorial.GetInstance().IsStepRelevant(Tutorial.Step.MULTIPLIER)) {
				_multiplier = 4;
				Tutorial.GetInstance().SetProgress(Tutorial.Step.MULTIPLIER);
			}

			// Stores an end point on the global clock, not a duration.
			_time = Data.BoosterTime + Game.instance.GlobalTime;
			
		}
		// The charge is cleared even when Boost runs uncharged, which then only refreshes
		// listeners.
		_charge = false;
		
		Update ();
	}

	public void Init (BoosterSave boosterSave) 
	{
		_multiplier = boosterSave.multiplier;
		_time = boosterSave.intTime;
		
		Update();
	}

	public void Init ()
	{
		_multiplier = 0;
		_time = 0;
		_charge = false;
		
		Update();
	}

	//Buy a booster with ruby
	public void RechargeRuby () 
	{
		if (Game.instance.WithdrawRuby(Data.RechargeBoosterCost)) {
			OnRecharge();
		}
	}
	
	//Buy a booster with ad
	public void RechargeAd () 
	{
		AdsController.instance.ShowRewardedAd (new AdsController.OnRewardHandler(OnRecharge));
	}
	
	//Permits to boost after watching an ad or buying with ruby
	public void OnRecharge () 
	{
		_charge  = true;
		
		Update ();
	}

	public void RegisterOnBoosterUpdate(OnBoosterUpdateHandler del) {
		_OnBoosterUpdateDel += del;
	}
	
	void Update () {
		Game.instance.UpdateBiomes();

		if(_OnBoosterUpdateDel != null)
			_OnBoosterUpdateDel();
	}

	public void WithdrawTime(int time) {
		_time -= time;
		if (_time < 0)
			_time = 0;
	}

	public int multiplier
	{
		get { return _multiplier; }
	}
	
	public int time
	{
		get { return _time; }
	}
	
	public bool charge
	{
		get { return _charge; }
	}

	public int sameCellsOnView
	{
		// For example, multiplier 3 gives 2, and an unboosted multiplier of 0 gives -1.
		get { return _multiplier - 1; }
	}
}
