using UnityEngine;

/// <summary>
/// Scene singleton: the first use of Instance reuses a T already in the scene, or makes a new
/// GameObject named after T with the component added. The instance is kept until it is destroyed;
/// the next use after that makes a new one.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T m_Instance;

    public static T Instance
    {
        get
        {
            if (m_Instance == null)
            {
                // Only active objects are found, as in Unity, so a disabled copy is not reused.
                m_Instance = FindObjectOfType<T>();
                if (m_Instance == null)
                {
                    GameObject obj = new GameObject(typeof(T).Name);
                    // AddComponent runs Awake at once; an Awake that reads Instance finds this
                    // component through FindObjectOfType above.
                    m_Instance = obj.AddComponent<T>();
                }
                DontDestroyOnLoad(m_Instance.gameObject);
            }
            return m_Instance;
        }
    }

    /// <summary>
    /// Subclasses that override this must call base.OnDestroy, or Instance keeps returning the
    /// destroyed object until Unity's fake null makes it look empty.
    /// </summary>
    public virtual void OnDestroy()
    {
        if (ReferenceEquals(m_Instance, this))
        {
            m_Instance = null;
        }
    }
}
