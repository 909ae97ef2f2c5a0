using UnityEngine;

/// <summary>
/// Scene singleton: Instance is the live T in the scene. It is looked up once and cached; a cached
/// instance that has been destroyed (its scene was popped) is looked up again. When there is none, a
/// new GameObject named after T is made to carry one.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            // == null is also true for a destroyed object, so a popped scene's instance is dropped.
            if (_instance == null)
            {
                _instance = (T)Object.FindObjectOfType(typeof(T));

                if (_instance == null)
                {
                    GameObject holder = new GameObject(typeof(T).Name);
                    _instance = holder.AddComponent<T>();
                }
            }

            return _instance;
        }
    }
}
