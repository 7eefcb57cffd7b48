/*
 * Moves its parent forward every frame and destroys the parent after TimeToDestroy seconds. Hits
 * on layers 9 or 29 bounce the parent's heading off the contact normal.
 */
using UnityEngine;

public class LaserSphere : MonoBehaviour
{
    public LayerMask layerMask;

    public float Speed = 0.06f;
    public int BouncesToDestroy = 5;
    public float TimeToDestroy = 5f;

    int bounceCount = 0;
    Transform parent;
    float curTime;

    void Awake()
    {
        // The component moves and destroys its parent, not itself, so it must sit under a parent
        // transform. The parent is cached before CheckInsideWall, which reads it.
        parent = this.transform.parent;
        curTime = TimeToDestroy;

        CheckInsideWall();
    }

    void CheckInsideWall()
    {
        RaycastHit hit;
        if(Physics.SphereCast(parent.transform.position, 0.5f, parent.transform.forward, out hit, layerMask))
        {

        }
    }

    void Update()
    {
        // The per-frame step scales with frame time, so the speed is Speed × 59 units per second;
        // with the default 0.06 that is 3.54.
        parent.position += parent.forward * Time.deltaTime * Speed * 59;

        if (curTime > 0)
            curTime -= Time.deltaTime;
        else
            Destroy(parent.gameObject);
    }

    void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.layer == 9 || other.gameObject.layer == 29)
        {
            parent.forward = Vector3.Normalize(Vector3.Reflect(parent.forward, other.contacts[0].normal));
            
            // Only yaw is kept, so a reflection off a sloped normal cannot tilt the sphere up or
            // down.
            parent.eulerAngles = new Vector3(0, parent.eulerAngles.y, 0);

            bounceCount += 1;
        }
    }
}
