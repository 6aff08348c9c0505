using UnityEngine;

public class TUSingleton<T> : BaseBehaviour where T : TUSingleton<T> 
{
    public static T singleton;

    // Awake is called when the script instance is being loaded.
    public virtual void Awake () 
    {
        // The first instance to wake wins. Later instances run but are never registered.
        if (TUSingleton<T>.singleton == null) {
            TUSingleton<T>.singleton = this as T;
        }
	}
	
	
}
