using UnityEngine;

/// <summary>
/// Mono单例：与 Singleton_Normal 相同，先找场景中的 T，没有就在名为 T 的新 GameObject 上创建，
/// 每个 T 只有一个实例。
/// </summary>
public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    public static T Instance
    {
        get
        {
            // Unity's == treats a destroyed object as null, so a destroyed instance is replaced.
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    _instance = new GameObject(typeof(T).Name).AddComponent<T>();
                }
            }
            return _instance;
        }
    }

    protected virtual void OnDestroy()
    {
        if (_instance == this) _instance = null;
    }
}
