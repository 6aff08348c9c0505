/*
 * When a ball first enters this trigger, this replaces the ball's velocity with a launch aimed at
 * target. The launch is pushed farther by the shot's power and sideways by the ball's heading. The
 * RollerballAttribute flag limits each ball to one redirect until CreateOneBall clears it.
 */
using UnityEngine;

/// <summary>
/// 滚球障碍
/// </summary>
public class RollerballObstacle : BaseBehaviour {
    private Rigidbody rb; // 球的刚体
    private float direction;
    private RollerballGameMain sbGameMain;
    public Transform target;

    void Start()
    {
        GameObject main = GameObject.Find("GameMain");
        sbGameMain = main.GetComponent<RollerballGameMain>();
    }

    public void OnTriggerEnter(Collider other)
    {
        RollerballAttribute sbAttribute = other.GetComponent<RollerballAttribute>();
        if (!sbAttribute.hasObstacled)
        {
            UnityTUSingleton<SoundController>.singleton.Play(SoundType.fx_RBall_scroll);
            rb = other.gameObject.GetComponent<Rigidbody>();
            Vector2 dir = Vector2.zero;
            // The horizontal heading is taken from the velocity's x and z, then normalized before
            // use.
            dir.x = rb.velocity.x;
            dir.y = rb.velocity.z; 
            Debug.Log("Power = " + sbGameMain.Power);
            
            rb.velocity = GetSpeed(other.gameObject, dir.normalized);
            sbAttribute.hasObstacled = true;
        }
    }

    //依据物理公式获得初速度
    private Vector3 GetSpeed(GameObject go, Vector2 dir)
    {
        Vector2 routline = Vector2.zero;
        Vector3 speed = Vector3.zero;
        float time = 1f;
        Vector3 sourcePos = go.transform.position;
        Vector3 targetPos = target.position;
        // The aim point moves by power × 6.8 along back-and-up: full power moves it 6.8 in -Z and
        // 6.8 in +Y. It is then shifted sideways by heading.x times the distance to the target.
        targetPos += sbGameMain.Power * 6.8f * (-Vector3.forward + Vector3.up);
        targetPos += dir.x * Vector3.Distance(sourcePos, targetPos) * Vector3.right;
        routline.x = targetPos.x - sourcePos.x;
        routline.y = targetPos.z - sourcePos.z;
        
        // With time fixed at 1, the horizontal speed equals the flat distance to the aim point,
        // split along the heading rather than along routline. The vertical speed is |Δy| + 5.
        float value = routline.magnitude / time;
        speed.x = value * dir.x;
        speed.z = value * dir.y;
        speed.y = (Mathf.Abs(targetPos.y - sourcePos.y) + 5 * Mathf.Pow(time, 2)) / time;
        Debug.Log("Speed = " + speed);
        return speed;
    }
}
