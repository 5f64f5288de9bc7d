/*
 * Pushes the attached body upward like a hover pad while something on layer lies within
 * thrusterDistance below it. The force scales with closeness, and a child particle effect is
 * adjusted to match. Hovering is switched on 0.2 seconds after Start, and only if a FixedJoint2D
 * is present by then.
 */
using UnityEngine;

public class Thruster2D : MonoBehaviour
{
    public float thrusterStrength; 
    public float thrusterDistance;
    private ParticleSystem particle;
    private float mass;
    public LayerMask layer;
    private bool hover;


    void Awake()
    {
        hover = false;
       mass = GetComponent<Rigidbody2D>().mass;
        // The particle system must be on the first child.
        particle = transform.GetChild(0).gameObject.GetComponent<ParticleSystem>();
    }
    void Start()
    {
        soundPlay.playHover = true;
        Invoke("Hovering",0.2f);
    }
    void Hovering(){
        if(GetComponent<FixedJoint2D>()!=null){
            hover = true;
        }
        else {
            particle.startSpeed = 0.5f;
        }
    }
    void OnDrawGizmos()
    {
        RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up *-1,thrusterDistance,layer);
        if (hit.collider != null)
        {
            Gizmos.color = Color.blue;
            Gizmos.DrawLine(transform.position, hit.point);
            Gizmos.DrawSphere(hit.point,0.5f);
        }
        else
        {
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, transform.position - Vector3.up * thrusterDistance);
        }
    }
    void FixedUpdate(){
        if(hover){
            RaycastHit2D hit = Physics2D.Raycast(transform.position, transform.up *-1,thrusterDistance,layer);
        if (hit.collider != null)
        {
            // Force falls off linearly with distance: strength 100, a hit 2 units away with a
            // range of 4, mass 1 and deltaTime 0.02 give 100 × 0.5 × 0.02 = 1.
            float distancePercent = 1 - hit.distance / thrusterDistance;
            Vector3 thrustVector = transform.up * thrusterStrength * distancePercent;
                thrustVector *= Time.deltaTime * mass;
                GetComponent<Rigidbody2D>().AddForceAtPosition(thrustVector, transform.position);
                //particle
                particle.startSpeed = transform.position.y - hit.point.y + 0.2f;
                particle.transform.eulerAngles = new Vector3(90,0,0);
        }
        else{
            particle.startSpeed = 1;
        }
        }
    }
}
