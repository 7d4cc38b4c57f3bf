/*
 * Base for one-per-type components. Instance lazily finds the object in the scene, Awake destroys
 * any later duplicate, and OnDestroy clears the slot. Subclasses put startup code in ForceInit and
 * Init instead of Awake.
 */
using UnityEngine;

public abstract class SingletonMonoBehaviour<T> : MonoBehaviour where T : MonoBehaviour
{
    /// <summary>
    /// Static per closed type, so each T keeps its own instance.
    /// </summary>
    private static T _instance = null;

    [SerializeField]
    private bool _DontDestroyOnLoad = false;

    /// <summary>
    /// 実態が必要ならシーン上に配置しておきましょうね！
    /// </summary>
    /// <value>The instance.</value>
    public static T Instance
    {
        get
        {
            if (_instance == null)
            {
                // Finds an active object of type T. If there is none, it logs an error and returns
                // null.
                _instance = GameObject.FindObjectOfType<T>();
                if (_instance == null)
                {
                    Debug.LogError(typeof(T) + " is nothing");
                }
            }

            return _instance;
        }
    }

    public static void DestroyInstance()
    {
        if (_instance != null)
        {
            // Destroys only the component, not its game object.
            Destroy(_instance);
            _instance = null;
        }
    }

    public static bool Existing()
    {
        return _instance != null;
    }

    void Awake()
    {
        // Calling Instance here may pick another object, which makes this one a duplicate. A
        // duplicate still runs ForceInit before its whole game object is destroyed, but never
        // Init.
        if (this != Instance)
        {
            ForceInit();
            Destroy(this.gameObject);
            return;
        }

        if (_DontDestroyOnLoad)
        {
            DontDestroyOnLoad(this.gameObject);
        }

        ForceInit();

        Init();
    }

    void OnDestroy()
    {
        Final();
        // Final also runs for duplicates; only the registered instance clears the slot.
        if (this == _instance) { _instance = null; }
    }

    /// <summary>
    /// Set before Awake()! Don't Write Awake() Method! When you want to do something, please edit ForceInit, etc... .
    /// 初期化！Awakeでは無い！普段のAwakeの代わりに色々したい時はこの辺とかInitとかどうぞ。
    /// </summary>
    protected virtual void ForceInit() { }

    protected virtual void Init() { }

    protected virtual void Final() { }
}
