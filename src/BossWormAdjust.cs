/*
 * Every 101 physics steps, rewrites this object's position through Z(0).
 */
using UnityEngine;

public class BossWormAdjust : MonoBehaviour {
	const int FRAMES_BEFORE_SETTING_POS = 100;
	int _count;

	void FixedUpdate() {
		_count++;
		if (_count > FRAMES_BEFORE_SETTING_POS) {
			transform.position = transform.position.Z(0);
			_count = 0;
        }
    }
}
