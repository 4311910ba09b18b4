/*
 * Provides three singleton bases: a plain class created lazily by Instance, and two MonoBehaviour
 * versions. The MonoBehaviour versions reuse a scene object of type T or create one on a new
 * GameObject named after the type, and the camera version parents that object under Camera.main.
 * Static fields belong to each closed generic type, so every T keeps its own instance.
 */
using UnityEngine;


public class Singleton<T> where T : class, new()
{

    protected static T _instance;
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = new T();
            }

            return _instance;
        }
    }

    /// <summary>
    /// 内部继承类如果构造函数有特别操作必须用油base（）调用
    /// </summary>
    protected Singleton()
    {
        // Instance assigns _instance only after new T() returns, so PreInit and then Init run for
        // the first instance, while a later direct construction skips them. Init() here resolves
        // to the parameterless overload.
        if (_instance == null)
        {
            PreInit();
            Init();
        }
    }
    protected bool isAutoDestory;
    protected void SetAutoDestory(bool value)
    {
        // Tracks the subscription so the wantsToQuit handler is added or removed at most once.
        if (isAutoDestory)
        {
            if (!value)
                Application.wantsToQuit -= _autoDestory;
        }
        else
        {
            if (value)
                Application.wantsToQuit += _autoDestory;
        }
        isAutoDestory = value;
    }
    protected bool _autoDestory()
    {
        // Clears the instance and returns true, so quitting is not blocked.
        Destory();
        return true;
    }
    //子类初始化时会执行此方法
    public virtual void Init()
    {
    }
    //实例创建之前激活
    protected virtual void PreInit()
    {
    }
    //手动内部调用创建
    public virtual void Init(bool AutoDestory = false)
    {
        SetAutoDestory(AutoDestory);
    }
    //手动加载销毁资源
    public virtual void Destory()
    {
        _instance = null;
    }
}



//Mono单例 类型A
//使用A.Instance等同A._instance
public abstract class Singleton_Normal<T> : MonoBehaviour where T : MonoBehaviour
{
    //继承语句方式 public class ABC : Singleton_Normal<ABC> {}
    private static T _instance;
    //注意这个 static bool 变量在切换场景后会被重置，所以请不要过多依赖它，只有在场景中不存在ManagerResource这个对象的时候才会生成
    private static bool applicationIsQuitting = false;
    public static T Instance
    {
        get
        {


            // Once OnApplicationQuit has run, this always returns null, so nothing is created
            // during shutdown.
            if (applicationIsQuitting)
            {
                return null;
            }

            // Unity's == treats a destroyed object as null, so a destroyed instance leads to a
            // fresh search or creation.
            if (_instance == null) //这个instance 的null判断会调用 singleton的unity写的函数 漏了什么东西也会为null
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<T>();
                    _instance.gameObject.name = _instance.GetType().Name;
                }
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            return !IsDestroyed;
        }
    }

    public static bool IsDestroyed
    {
        get
        {
            if (_instance == null)
            {
                return true;
            }
            return false;
        }
    }

    public void DestorySelf()
    {
        // Destroy takes effect at the end of the frame, while _instance is cleared at once.
        Destroy(_instance.gameObject);
        _instance = null;
    }

    protected virtual void OnDestroy()
    {
        // Any destruction, including a scene unload, clears the cached reference.
        _instance = null;
    }


    //注意切换场景后的application不会被重置所以你永远无法实例化
    protected virtual void OnApplicationQuit()
    {
        _instance = null;
        applicationIsQuitting = true;
    }
}




//Mono单例 类型A
//使用A.Instance等同A._instance
public abstract class Singleton_Camera<T> : MonoBehaviour where T : MonoBehaviour
{
    //继承语句方式 public class ABC : Singleton_Camera<ABC> {}
    private static T _instance;
    //注意这个 static bool 变量在切换场景后会被重置，所以请不要过多依赖它，只有在场景中不存在ManagerResource这个对象的时候才会生成
    private static bool applicationIsQuitting = false;
    public static T Instance
    {
        get
        {
            if (applicationIsQuitting)
            {
                return null;
            }

            if (_instance == null) //这个instance 的null判断会调用 singleton的unity写的函数 漏了什么东西也会为null
            {
                _instance = FindObjectOfType(typeof(T)) as T;
                if (_instance == null)
                {
                    _instance = new GameObject().AddComponent<T>();
                    _instance.gameObject.name = _instance.GetType().Name;
                    // Camera.main must exist at this point.
                    _instance.transform.SetParent(Camera.main.transform);
                }
            }
            return _instance;
        }
    }

    public static bool HasInstance
    {
        get
        {
            return !IsDestroyed;
        }
    }

    public static bool IsDestroyed
    {
        get
        {
            if (_instance == null)
            {
                return true;
            }
            return false;
        }
    }

    protected virtual void OnDestroy()
    {
        // Any destruction, including a scene unload, clears the cached reference, so Instance
        // makes or finds a new one.
        _instance = null;
    }


    //注意切换场景后的application不会被重置所以你永远无法实例化
    protected virtual void OnApplicationQuit()
    {
        _instance = null;
        applicationIsQuitting = true;
    }
}
