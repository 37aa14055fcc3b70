/*
 * Drives the three-reel booster slot display. Roll plays the sound and builds sprite ids, with
 * sameCellsOnView copies of one id mixed with distinct other ids, then starts each cell. Update
 * stops the reels in turn at a half, three quarters and all of a seven-second run, then ends the
 * run and shows the result animation. A tap or a click can cut the run short, and the ray sprites
 * spin ten times faster while rolling.
 */
using System.Collections.Generic;
using UnityEngine;

public class BoosterViewController : MonoBehaviour {
    public static BoosterViewController instance;
    public GameObject rays1;
    public GameObject rays2;

    public List<BoosterCellController> cells;

    private float _phase;

    private bool _isRolling;

    private float _rollTime;
    private float _rollProgress;

    // 0 - Cannot skip
    // 1 - Can skip
    // 2 - Skip
    private int _skipState;

    private Booster _booster;

    private AudioSource _rollSound;

    void Start() {
        instance = this;
    }

    // Update is called once per frame
    void Update() {

        _phase += Time.deltaTime;

        // The rays turn at 3 degrees per second at rest and 30 while rolling.
        float rMulti = 3f * (_isRolling ? 10 : 1);
        rays1.transform.Rotate(new Vector3(0, 0, Time.deltaTime * rMulti));
        rays2.transform.Rotate(new Vector3(0, 0, -Time.deltaTime * rMulti));

        if(_isRolling){
            _rollTime += Time.deltaTime;
            // The run lasts 7 seconds: reel 0 stops after 3.5 s, reel 1 after 5.25 s, and the
            // whole run after 7 s.
            _rollProgress = _rollTime / 7f;

            if (_rollProgress > 0.5f) {
                cells[0].StopRolling();
            }
            if (_rollProgress > 0.75f) {
                cells[1].StopRolling();
            }

            if(_rollProgress > 1f) {
                cells[2].StopRolling();
                // StopRolling clears _isRolling, so the result is shown once per run.
                StopRolling();
            }

            // Skipping by touch needs a whole tap: Began arms state 1, and Ended sets state 2 and
            // pushes the time past the end, so every reel stops on the next frame.
            if(Input.touchCount > 0) {
                var touch = Input.GetTouch(0);
                switch(touch.phase) {
                    case TouchPhase.Began:
                        if(_skipState == 0) {
                            _skipState = 1;
                        }
                        break;
                    case TouchPhase.Ended:
                        if (_skipState == 1) {
                            _skipState = 2;
                            _rollTime = 9999;
                        }
                        break;
                }
            }
            else if (Input.GetMouseButtonDown(0)){
                _skipState = 2;
                _rollTime = 9999;
            }
        }

    }

    public void Roll(Booster booster) {
        _rollSound = AudioController.PlaySound("slot-machine", 0.35f);

        _booster = booster;
        _skipState = 0;
        _rollTime = 0;
        
        // For example, sameCellsOnView 2 gives [7, 7], and one other id is then inserted at a
        // random place, such as [7, 3, 7].
        float boosterItemsCount = _booster.sameCellsOnView;
        List<int> nums = new List<int>();
        int startId = Random.Range(1, 15);
        for(int i = 0; i < boosterItemsCount; i++) {
            nums.Add(startId);
        }
        while(nums.Count < 3) {
            int r = Random.Range(1, 15);
            // Only ids not yet present are added, so the filler ids differ from each other and
            // from the repeated id.
            if(!nums.Contains(r)) {
                int pos = Random.Range(0, nums.Count + 1);
                nums.Insert(pos, r);
            }
        }

        _isRolling = true;
        int cellNum = 0;
        // Each cell takes the id at its own index in nums.
        foreach(BoosterCellController cell in cells) {
            cell.Roll(nums[cellNum]);
            cellNum++;
        }
        _rollProgress = 0;
    }

    public void StopRolling(){
        if(_rollSound != null && _rollSound.isPlaying) {
            _rollSound.Stop();
        }
        UIBoosterResultAnimation.Show(Game.instance.booster.multiplier + Game.instance.upgrader.BoosterLevel);
        _isRolling = false;
    }

 
}
