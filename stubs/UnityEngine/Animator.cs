// Stand-in for Unity's UnityEngine.Animator: plays no animation, keeps the parameters set on it.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Animator : Behaviour
    {
        private readonly Dictionary<string, float> floats = new Dictionary<string, float>();
        private readonly Dictionary<string, int> integers = new Dictionary<string, int>();
        // Bools and triggers; as in Unity, GetBool reads a trigger (true while set).
        private readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public float GetFloat(string name) => floats.TryGetValue(name, out float value) ? value : 0f;
        public void SetFloat(string name, float value) { floats[name] = value; }
        public void SetInteger(string name, int value) { integers[name] = value; }
        public bool GetBool(string name) => bools.TryGetValue(name, out bool value) && value;
        public void SetBool(string name, bool value) { bools[name] = value; }
        public void SetTrigger(string name) { bools[name] = true; }
    }
}
