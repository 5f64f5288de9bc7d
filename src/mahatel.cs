/*
 * Drives one car part with a ConstantForce2D and an Animator that run only while its assigned
 * control button is held. Parts without a FixedJoint2D remove this component in Start.
 */
using UnityEngine;

public class mahatel : MonoBehaviour
{
    private ConstantForce2D force;
    public bool left;
    private Animator anim;
    public ClickScript[] ControlCar = new ClickScript[2];

    private void Start()
    {
        force = GetComponent<ConstantForce2D>();
        anim = GetComponent<Animator>();
        // Buttons are found by path under Canvas/PlayButtons, so Gas and Drag must exist there for
        // these lookups to succeed.
        ControlCar[0] = GameObject.Find("Canvas").transform.Find("PlayButtons").transform.Find("Gas").GetComponent<ClickScript>();
        ControlCar[1] = GameObject.Find("Canvas").transform.Find("PlayButtons").transform.Find("Drag").GetComponent<ClickScript>();
        if (GetComponent<FixedJoint2D>() == null) Destroy(this);
    }
    private void FixedUpdate()
    {
        // left selects the Gas button, otherwise the Drag button is used. The check runs on every
        // physics step.
        if (left)
        {
            if (ControlCar[0].clickedIs)
            {
                force.enabled = true;
                anim.enabled = true;
            }
            else
            {
                force.enabled = false;
                anim.enabled = false;
            }

        }
        else
        {
            if (ControlCar[1].clickedIs)
            {
                force.enabled = true;
                anim.enabled = true;
            }
            else
            {
                force.enabled = false;
                anim.enabled = false;
            }
        }
    }
}
