// Stand-in for the Unity engine (not Unity's code): Animator takes the parameters set on it and plays nothing.
using System.Text;

namespace UnityEngine
{
    public enum AnimatorUpdateMode
    {
        Normal = 0,
        AnimatePhysics = 1,
        UnscaledTime = 2
    }

    public class Animator : Behaviour
    {
        public AnimatorUpdateMode updateMode { get; set; }

        // Same name, same hash (32-bit FNV-1a of the UTF-8 bytes).
        public static int StringToHash(string name)
        {
            uint hash = 2166136261;
            foreach (byte b in Encoding.UTF8.GetBytes(name))
            {
                hash = (hash ^ b) * 16777619;
            }
            return (int)hash;
        }

        public void SetFloat(int id, float value) { }

        public void SetInteger(int id, int value) { }

        public void SetTrigger(int id) { }
    }
}
