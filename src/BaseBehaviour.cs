/*
 * Lazily caches this component's Transform, GameObject and Rigidbody on first access, and can
 * drive the overridable Tick through InvokeRepeating at a fixed 0.02 second delay and period.
 */
using UnityEngine;

public class BaseBehaviour : MonoBehaviour
{
    Transform mt;
    GameObject mg;
    Rigidbody mrig;

    float fStartTime = 0.02f;
    float fDeltaTime = 0.02f;

    bool bInvokeTick = true;

    void Start()
    {
    }

    /// <summary>
    /// Passing true schedules Tick repeatedly; false, the default, cancels every pending Invoke on
    /// this component, not just Tick.
    /// </summary>
    public void SetInvoke(bool bInVoke=false)
    {
        bInvokeTick =bInVoke;

        if(bInvokeTick){
            InvokeRepeating("Tick",fStartTime,fDeltaTime);
        }else{
            CancelInvoke();
        }
    }

    public virtual void Tick(){
    
    }

    public Transform transformCached
    {
        get
        {
            if (mt == null)
            {
                mt = transform;
            }
            return mt;
        }
    }

    public GameObject gameObjectCached
    {
        get
        {
            if (mg == null)
            {
                mg = gameObject;
            }
            return mg;
        }
    }

    /// <summary>
    /// Stays null without a Rigidbody, so GetComponent then runs again on each access.
    /// </summary>
    public Rigidbody rigid
    {
        get
        {
            if (mrig == null)
            {
                mrig = GetComponent<Rigidbody>();
            }
            return mrig;
        }
    }
}
