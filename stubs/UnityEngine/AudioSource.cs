// Stand-in for the Unity engine's AudioSource: plays a clip for its length in game time; no sound is made.
using System;

namespace UnityEngine
{
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public bool playOnAwake = true;
        public AudioRolloffMode rolloffMode = AudioRolloffMode.Logarithmic;
        public float minDistance = 1f;
        public float maxDistance = 500f;
        [NonSerialized] private bool _playing;
        [NonSerialized] private double _startedAt;

        public bool isPlaying
        {
            // Playing ends by game time alone, after the clip's length divided by pitch, and no
            // audio is output as it is in Unity.
            get { return _playing && (loop || Time._time < _startedAt + Length); }
        }

        private double Length { get { return clip == null || pitch == 0f ? 0 : clip.length / Math.Abs(pitch); } }

        public void Play()
        {
            _playing = clip != null;
            _startedAt = Time._time;
        }

        public void Stop()
        {
            _playing = false;
        }

        internal override void OnWake()
        {
            if (playOnAwake && enabled) Play();
        }
    }
}
