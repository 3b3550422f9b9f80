// Stand-in for UnityEngine: animation - an Animator that keeps its parameters and current state; clips last their length (1 s by default).
using System.Collections.Generic;

namespace UnityEngine
{
    public class AnimationClip : Object
    {
        public float length = 1f;
    }

    public class RuntimeAnimatorController : Object
    {
        public AnimationClip[] animationClips = new AnimationClip[0];
    }

    public struct AnimatorStateInfo
    {
        internal string name;
        public float normalizedTime { get; internal set; }
        public float length { get; internal set; }

        public bool IsName(string name) { return this.name == name; }
    }

    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        internal string defaultState = "";
        string _state;
        float _speed = 1f, _time, _stamp = -1f;
        Dictionary<string, object> _params = new Dictionary<string, object>();
        int _paramsOwner;

        // A copy made by Instantiate gets its own parameter table.
        Dictionary<string, object> Params
        {
            get
            {
                if (_paramsOwner != GetInstanceID())
                {
                    _params = new Dictionary<string, object>(_params);
                    _paramsOwner = GetInstanceID();
                }
                return _params;
            }
        }

        public float speed
        {
            get { return _speed; }
            set { Advance(); _speed = value; }
        }

        internal string currentState { get { return _state ?? defaultState; } }

        public void SetInteger(string name, int value) { Params[name] = value; }
        public void SetFloat(string name, float value) { Params[name] = value; }
        public void SetBool(string name, bool value) { Params[name] = value; }
        /// <summary>
        /// Nothing consumes the trigger here, so it stays true until ResetTrigger or Rebind; in
        /// Unity the transition that fires on it resets it.
        /// </summary>
        public void SetTrigger(string name) { Params[name] = true; }
        public void ResetTrigger(string name) { Params[name] = false; }
        public int GetInteger(string name) { return Params.TryGetValue(name, out var v) ? (int)v : 0; }
        public float GetFloat(string name) { return Params.TryGetValue(name, out var v) ? (float)v : 0f; }
        public bool GetBool(string name) { return Params.TryGetValue(name, out var v) && (bool)v; }

        /// <summary>
        /// The state switches at once and layer is ignored, whereas Unity changes state only at the
        /// animator's next update.
        /// </summary>
        public void Play(string stateName, int layer = -1, float normalizedTime = 0f)
        {
            _state = stateName;
            _time = normalizedTime * ClipLength();
            _stamp = Time.time;
        }

        // Back to the default state with the parameters cleared.
        public void Rebind()
        {
            Params.Clear();
            Play(defaultState);
        }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
        {
            Advance();
            float length = ClipLength();
            return new AnimatorStateInfo { name = currentState, length = length, normalizedTime = _time / length };
        }

        float ClipLength()
        {
            if (runtimeAnimatorController != null)
                foreach (var clip in runtimeAnimatorController.animationClips)
                    if (clip != null && clip.name == currentState)
                        return clip.length;
            return 1f;
        }

        void Advance()
        {
            float now = Time.time;
            if (_stamp >= 0f && isActiveAndEnabled)
                _time += (now - _stamp) * _speed;
            _stamp = now;
        }
    }
}
