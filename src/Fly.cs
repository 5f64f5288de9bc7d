/*
 * Pushes a jointed body with a force each physics step, clamped between minForce and maxForce,
 * from its squared speed plus signed tilt. Half a second after Start, CheckForce splits these
 * limits across the Fly instances counted in Massive.flyCount. While the body falls faster than 10
 * units per second, DecForce tilts the force vector and lowers maxForce step by step. When
 * AllGrounded reports grounded, the vector and maxForce are restored.
 */
using System.Collections;
using UnityEngine;

public class Fly : MonoBehaviour
{
    public float force;
    public float defaultMaxForce;
    Rigidbody2D rg;
    Vector2 forceVector;
    bool decreasing;
    [Header("Параметры силы:")]
    public float minForce = 100;
    public float maxForce = 400;
    private void Start()
    {
        // Only bodies held by a FixedJoint2D keep this component and count toward flyCount.
        if ( GetComponent<FixedJoint2D>() == null)
        {
            Destroy(this);
        }
        else Massive.flyCount++;
        forceVector = Vector2.up;
        rg = GetComponent<Rigidbody2D>();
        Invoke("CheckForce", 0.5f);
    }
    void FixedUpdate()
    {
        float tilt = transform.localEulerAngles.z;
        
        // Maps the 0..360 angle to -180..180; for example, 350 becomes -10.
        if (tilt >= 180)
        {
            tilt -= 360;
            
        }
        if (force<0)
        {
            force = 0;
        }
        if (rg.velocity.y<-10)
        {
            StartCoroutine("DecForce");
        }
        if (AllGrounded.allGrounded)
        {
            StopCoroutine("DecForce");
            decreasing = false;
            forceVector = Vector2.up;
            maxForce = defaultMaxForce;
        }
        // Example: velocity (3,4) gives 25, and tilt -10 gives 15, which is clamped up to minForce
        // 100.
        force = Mathf.Clamp(rg.velocity.sqrMagnitude + tilt, minForce, maxForce);
        rg.AddForce(forceVector * force);
    }
    IEnumerator DecForce()
    {
        if (maxForce >defaultMaxForce/1.4f|| maxForce<=minForce)
        {
            forceVector = new Vector2(0.5f, 1);

        }
        else if(maxForce < defaultMaxForce / 1.4f)
        {
            // Example: maxForce 200 with default 400 (threshold about 285.7) gives the vector (1,
            // 1.5).
            forceVector = new Vector2(1 / (maxForce / 100) * 2, 1 / (maxForce / 100) * 3);
        }
        // Each fast-falling step picks the vector again, but only one run lowers maxForce.
        if (decreasing) yield break;
        decreasing = true;
        // Lowers maxForce by 2 every 0.4 s until it reaches minForce.
        while (maxForce> minForce)
        {
            maxForce -= 2;
            yield return new WaitForSeconds(0.4f);
        }
        decreasing = false;
    }
    void CheckForce()
    {
        // Example: minForce 100 with flyCount 2 becomes 50. Without Massive.tail the force stays
        // fixed at minForce.
        minForce = minForce / Massive.flyCount;
        // Example: spawnCount 4 and flyCount 2 give a maxForce of 130.
        maxForce = Massive.spawnCount*65 / Massive.flyCount;
        defaultMaxForce = maxForce;
        if (!Massive.tail)
        {
            defaultMaxForce = minForce;
            maxForce = minForce;
        }
    }
   }
