/*
 * One reel of the booster slot animation. Roll starts it spinning from the centre. Each time
 * progress passes 1, the reel jumps back to the top with a random animal sprite, until StopRolling
 * sets the finish flag. At the next wrap after that, the result sprite is loaded and the reel
 * eases to the centre. Progress maps to a height from 2 down to -2, and the sprite is squashed in
 * the first and last quarters.
 */
using UnityEngine;

public class BoosterCellController : MonoBehaviour {
    /// <summary>
    /// A value of 0.5 is the resting, centred position.
    /// </summary>
    private float _progress = 0.5f;
    private bool _isRolling;
    private bool _isRollingFinish;

    private int _resultId = 0;

    private float _rollSpeed = 6;
    private float _stopSmoothing = 10;

    void Start() {
        // Each reel runs up to 30% faster than the base speed, so the reels drift out of step.
        _rollSpeed *= Random.Range(1f, 1.3f);
    }

    // Update is called once per frame
    void Update() {

        float ratio = 1;
        if(_isRolling) {
            _progress += Time.deltaTime * _rollSpeed;
            if(_progress > 1) {
                if(_isRollingFinish){
                    LastRespawn();
                } else {
                    Respawn();
                }
            }

        }else if(_isRollingFinish){
            // Exponential ease: each frame covers 1/11 of the remaining distance to 0.5, so from 0
            // progress goes to about 0.045 and then about 0.087.
            _progress = (_progress * _stopSmoothing + 0.5f) / (_stopSmoothing + 1);
            // Snapping to the exact centre once within 0.001 ends the run and clears both flags.
            if(Mathf.Abs(_progress - 0.5f) < 0.001f) {
                _progress = 0.5f;
                _isRolling = false;
                _isRollingFinish = false;
            }
        }
        if(_isRolling || _isRollingFinish) {
            //Ползут из верхней точки
            transform.localPosition = new Vector3(transform.localPosition.x, 2f - 4f * _progress, transform.localPosition.z);

            // Height ratio: at progress 0.1 it is 0.4, at 0.9 it is 0.4, and in the middle half it
            // stays 1.
            if(_progress < 0.25f) {
                ratio = _progress / 0.25f;
            }
            if(_progress > 0.75f) {
                ratio = 1 - (_progress - 0.75f) / 0.25f;
            }
            transform.localScale = new Vector3(0.3f, 0.3f * ratio, 1);
        }
    }

    public void Respawn() {
        _progress = 0;
        // Random.Range with integer bounds excludes 15, so the ids run from 1 to 14.
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Animals Border/" + Random.Range(1, 15) + ".1");
    }

    public void LastRespawn() {
        _isRolling = false;
        _isRollingFinish = true;
        _progress = 0;
        GetComponent<SpriteRenderer>().sprite = Resources.Load<Sprite>("Sprites/Animals Border/" + _resultId + ".1");
    }
    public void Roll(int resultId){
        _resultId = resultId;
        _isRolling = true;
        _progress = 0.5f;
    }

    public void StopRolling() {
        if(!_isRollingFinish) {
            _isRollingFinish = true;
        }
    }
}
