/*
 * Destroys its GameObject once interval seconds, 3 by default, have elapsed.
 */
using UnityEngine;

public class AutoremovableByTimer : MonoBehaviour {
	float _phase;

	public float interval = 3f;

	void Start () {
		
	}

	void Update () {
		_phase += Time.deltaTime;
		if (_phase >= interval) {
			Destroy(this.gameObject);
		}
	}
}
