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

        [NonSerialized] private HashSet<int> triggers;
        private string currentStateName = "";
        private int currentStateHash;

        private HashSet<int> Triggers => triggers ?? (triggers = new HashSet<int>());

        /// <summary>Stand-in helper: the name of the last trigger set ("" if none).</summary>
        public string LastTrigger { get; private set; } = "";

        public void SetTrigger(string name) { LastTrigger = name ?? ""; Triggers.Add(StringToHash(name)); }
        public void SetTrigger(int id) { LastTrigger = id.ToString(); Triggers.Add(id); }

        public void Play(string stateName) { Play(stateName, -1, float.NegativeInfinity); }
        public void Play(string stateName, int layer, float normalizedTime) { currentStateName = stateName ?? ""; currentStateHash = StringToHash(stateName); }

        public void CrossFade(string stateName, float normalizedTransitionDuration) { Play(stateName); }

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
}
