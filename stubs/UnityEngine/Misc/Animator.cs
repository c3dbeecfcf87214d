// Part of the stand-in engine for running the game's scripts headless (not Unity).
using System;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    /// <summary>Plain animation state: no clips run. Remembers the state last played, triggers, parameters.</summary>
    public class Animator : Behaviour
    {
        public RuntimeAnimatorController runtimeAnimatorController;
        public float speed = 1f;
        public bool applyRootMotion;
        public Avatar avatar;

        [NonSerialized] private Dictionary<int, object> parameters;
        [NonSerialized] private HashSet<int> triggers;
        private string currentStateName = "";
        private int currentStateHash;

        private Dictionary<int, object> Parameters => parameters ?? (parameters = new Dictionary<int, object>());
        private HashSet<int> Triggers => triggers ?? (triggers = new HashSet<int>());

        /// <summary>Stand-in helper: name of the state last passed to Play/CrossFade ("" if none or set by hash).</summary>
        public string CurrentStateName => currentStateName;
        /// <summary>Stand-in helper: the triggers set and not reset since.</summary>
        public bool IsTriggerSet(string name) => Triggers.Contains(StringToHash(name));
        /// <summary>Stand-in helper: the name of the last trigger set ("" if none).</summary>
        public string LastTrigger { get; private set; } = "";

        public bool isInitialized => true;
        public bool hasBoundPlayables => runtimeAnimatorController != null;
        public int layerCount => 1;

        public void SetTrigger(string name) { LastTrigger = name ?? ""; Triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { LastTrigger = id.ToString(); Triggers.Add(id); }
        public void ResetTrigger(string name) { Triggers.Remove(StringToHash(name)); }
        public void ResetTrigger(int id) { Triggers.Remove(id); }

        public void SetBool(string name, bool value) { Parameters[StringToHash(name)] = value; }
        public void SetBool(int id, bool value) { Parameters[id] = value; }
        public bool GetBool(string name) => GetBool(StringToHash(name));
        public bool GetBool(int id) => Parameters.TryGetValue(id, out object v) && v is bool b && b;
        public void SetFloat(string name, float value) { Parameters[StringToHash(name)] = value; }
        public void SetFloat(int id, float value) { Parameters[id] = value; }
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { SetFloat(name, value); }
        public float GetFloat(string name) => GetFloat(StringToHash(name));
        public float GetFloat(int id) => Parameters.TryGetValue(id, out object v) && v is float f ? f : 0f;
        public void SetInteger(string name, int value) { Parameters[StringToHash(name)] = value; }
        public void SetInteger(int id, int value) { Parameters[id] = value; }
        public int GetInteger(string name) => GetInteger(StringToHash(name));
        public int GetInteger(int id) => Parameters.TryGetValue(id, out object v) && v is int i ? i : 0;

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer) { Play(stateName, layer, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { currentStateName = stateName ?? ""; currentStateHash = StringToHash(stateName); }
        public void Play(int stateNameHash) { Play(stateNameHash, -1, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer) { Play(stateNameHash, layer, float.NegativeInfinity); }
        public void Play(int stateNameHash, int layer, float normalizedTime) { if (stateNameHash != currentStateHash) currentStateName = ""; currentStateHash = stateNameHash; }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer) { Play(stateName, layer); }
        public void CrossFade(string stateName, float normalizedTransitionDuration, int layer, float normalizedTimeOffset) { Play(stateName, layer, normalizedTimeOffset); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration) { Play(stateHashName); }
        public void CrossFade(int stateHashName, float normalizedTransitionDuration, int layer) { Play(stateHashName, layer); }
        public void CrossFadeInFixedTime(string stateName, float fixedTransitionDuration) { Play(stateName); }
        public void CrossFadeInFixedTime(int stateHashName, float fixedTransitionDuration) { Play(stateHashName); }

        public void Rebind() { Parameters.Clear(); Triggers.Clear(); }

        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => new AnimatorStateInfo(currentStateHash);

        /// <summary>Deterministic name hash (CRC-32 of the UTF-8 bytes, as an int), the same for a name every run.</summary>
        public static int StringToHash(string name)
        {
            if (name == null) return 0;
            uint crc = 0xFFFFFFFFu;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                crc ^= b;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
            }
            return unchecked((int)~crc);
        }
    }

    public struct AnimatorStateInfo
    {
        private readonly int hash;

        public AnimatorStateInfo(int hash) { this.hash = hash; }

        public int shortNameHash => hash;
        public int fullPathHash => hash;
        public float normalizedTime => 0f;
        public float length => 0f;
        public bool loop => false;
        public bool IsName(string name) => Animator.StringToHash(name) == hash;
    }

    public class Avatar : Object
    {
    }
}
