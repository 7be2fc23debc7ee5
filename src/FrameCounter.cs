/*
 * Keeps the last 50 frame durations in a ring buffer and, each time the index wraps to 0, posts
 * the average frame rate.
 */
using UnityEngine;

public class FrameCounter : MonoBehaviour
{
    const int FRAME_CONSIDER_COUNT = 50;

    int _currentFrame;
    float[] _frameLengths = new float[FRAME_CONSIDER_COUNT];
    float _frameTotalLength;

	void Start () {
	
	}
	
	void Update ()
    {
        _currentFrame = (_currentFrame + 1) % FRAME_CONSIDER_COUNT;
        _frameLengths[_currentFrame] = Util.deltaTime;

        if(_currentFrame == 0)
        {
            Util.Debug.Persistent("Framerate", CalculateFrameRate());
        }
	}

    float CalculateFrameRate()
    {
        _frameTotalLength = 0.0f;
        for(int i = 0; i < FRAME_CONSIDER_COUNT; i++)
        {
            _frameTotalLength += _frameLengths[i];
        }

        // Example: fifty frames of 0.02 s sum to 1.0, giving 50 fps.
        return FRAME_CONSIDER_COUNT / _frameTotalLength;
    }
}
