using UnityEngine;

namespace VallaTra.Utils
{
    /// <summary>
    /// Gives a scene component one static access point. Instance finds the scene's T on first use,
    /// so it works before T's own Awake has run (SaveData.Awake reads GameData that early), and
    /// makes a new T on an object of its own when the scene has none.
    /// </summary>
    public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
    {
        private static T instance;

        public static T Instance
        {
            get
            {
                // Unity's == also matches a destroyed object, so after a scene reload the new
                // scene's T is looked up again.
                if (instance == null)
                {
                    instance = FindObjectOfType<T>();
                    if (instance == null)
                    {
                        instance = new GameObject(typeof(T).Name).AddComponent<T>();
                    }
                }
                return instance;
            }
        }
    }
}
