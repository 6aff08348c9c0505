/*
 * Two lazily created singletons: reading singleton while it is null makes a new GameObject named
 * after T and adds a T component to it.
 */
using UnityEngine;

public class UnityTUSingleton<T> : BaseBehaviour where T : BaseBehaviour
{

    private static T _singleton;
    public static T singleton {
        get {
            // Unity's null check also treats a destroyed instance as null, so it is recreated on
            // the next read.
            if (_singleton == null) {
                GameObject o = new GameObject();
                o.name = typeof(T).ToString();
                _singleton = o.AddComponent<T>();
            }
            return _singleton;
        }
        set {
            _singleton = value;
        }
    }
}
/// <summary>
/// This variant survives scene loads via DontDestroyOnLoad and has no setter.
/// </summary>
public class UnityGlobalTUSingleton<T> : BaseBehaviour where T : BaseBehaviour
{

    private static T _singleton;
    public static T singleton {
        get {
            if (_singleton == null) {
                GameObject o = new GameObject();
                o.name = typeof(T).ToString();
                _singleton = o.AddComponent<T>();
                DontDestroyOnLoad(_singleton.gameObject);
            }
            return _singleton;
        }
    }
}
