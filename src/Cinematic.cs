/*
 * Slides two letterbox quads in by _offsetValue and back out. Awake records their start positions
 * and the inward targets: the upper quad moves down and the lower quad moves up. Update runs the
 * opening slide while _transitionStart is set, and runs the closing slide only after that flag is
 * cleared.
 */
using UnityEngine;

public class Cinematic : MonoBehaviour {
    [SerializeField] private Transform _upperQuad;
    [SerializeField] private Transform _lowerQuad;
    [SerializeField] private float _offsetValue = 0.2f;

    public bool _transitionStart = true;
    public bool _transitionEnd = false;

    private Vector3 _initialUpperPosition;
    private Vector3 _initialLowerPosition;

    private Vector3 _offset;

    private Vector3 _endUpperPosition;
    private Vector3 _endLowerPosition;

    void Awake() {
        _initialUpperPosition = _upperQuad.position;
        _initialLowerPosition = _lowerQuad.position;

        _offset = new Vector3(0, _offsetValue, 0);

        _endUpperPosition = _initialUpperPosition - _offset;
        _endLowerPosition = _initialLowerPosition + _offset;
    }

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
        if (_transitionStart) {
            // Lerping by Time.deltaTime closes about that fraction of the remaining gap each frame
            // (roughly 1/60 at 60 fps), so the motion slows as it nears the target and needs the
            // distance threshold to end.
            _upperQuad.position = Vector3.Lerp(_upperQuad.position, _endUpperPosition, Time.deltaTime);
            _lowerQuad.position = Vector3.Lerp(_lowerQuad.position, _endLowerPosition, Time.deltaTime);

            // Only the upper quad is measured. With the default 0.2 offset, the slide ends once it
            // is 90% of the way there.
            if (Vector3.Distance(_upperQuad.position, _endUpperPosition) <= 0.02f) {
                _transitionStart = false;
            }
        }
        else if (_transitionEnd) {
            _upperQuad.position = Vector3.Lerp(_upperQuad.position, _initialUpperPosition, Time.deltaTime);
            _lowerQuad.position = Vector3.Lerp(_lowerQuad.position, _initialLowerPosition, Time.deltaTime);

            if (Vector3.Distance(_upperQuad.position, _initialUpperPosition) <= 0.02f) {
               _transitionEnd = false;
            }
        }
	}
}
