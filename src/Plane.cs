/*
 * Steers a 2D rigidbody from the arrow keys each frame. Up pushes along its facing, Right and Left
 * apply opposite torques, and Left also pushes along its local up axis.
 */
using UnityEngine;

public class Plane : MonoBehaviour
{
    public float soprotivlenie;

    private void Update()
    {
        if (Input.GetKey(KeyCode.UpArrow))
        {
            GetComponent<Rigidbody2D>().AddForce(transform.right * 500 *Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.RightArrow))
        {
            GetComponent<Rigidbody2D>().AddTorque(-100 * Time.deltaTime);
        }

        if (Input.GetKey(KeyCode.LeftArrow))
        {
            GetComponent<Rigidbody2D>().AddTorque(100 * Time.deltaTime);
            GetComponent<Rigidbody2D>().AddForce(transform.up * 10000 * Time.deltaTime);

        }
    }
}
