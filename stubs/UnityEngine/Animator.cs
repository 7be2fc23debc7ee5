// Stand-in for the Unity engine's Animator: keeps its parameters and the state last played; it has no clips.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public struct AnimatorStateInfo
    {
        internal int _nameHash;

        public int nameHash { get { return _nameHash; } }
    }

    public class Animator : Behaviour
    {
        [NonSerialized] private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();
        [NonSerialized] private readonly Dictionary<string, float> _floats = new Dictionary<string, float>();
        private readonly List<float> _layerWeights = new List<float> { 1f };
        [NonSerialized] private int _state;

        public bool applyRootMotion;

        public int layerCount
        {
            get { return _layerWeights.Count; }
            set
            {
                while (_layerWeights.Count < value) _layerWeights.Add(0f);
            }
        }

        // Any fixed hash of the name (FNV-1a).
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (char c in name) hash = (hash ^ c) * 16777619;
            return (int)hash;
        }

        /// <summary>
        /// The trigger here stays set until SetBool clears it; in Unity a transition that uses a
        /// trigger resets it.
        /// </summary>
        public void SetTrigger(string name) { _bools[name] = true; }
        public void SetBool(string name, bool value) { _bools[name] = value; }
        public void SetFloat(string name, float value) { _floats[name] = value; }

        public bool GetBool(string name)
        {
            bool value;
            return _bools.TryGetValue(name, out value) && value;
        }

        public float GetFloat(string name)
        {
            float value;
            return _floats.TryGetValue(name, out value) ? value : 0f;
        }

        public void Play(string stateName) { _state = StringToHash(stateName); }
        public void Play(int stateNameHash) { _state = stateNameHash; }
        /// <summary>
        /// This stub ignores layer and normalizedTime; Unity plays the state on that layer from
        /// that time.
        /// </summary>
        public void Play(int stateNameHash, int layer, float normalizedTime) { _state = stateNameHash; }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            return new AnimatorStateInfo { _nameHash = _state };
        }

        public void SetLayerWeight(int layerIndex, float weight) { _layerWeights[layerIndex] = weight; }
    }
}
