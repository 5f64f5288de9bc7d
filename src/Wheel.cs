/*
 * Sets grounded on every 2D collision that starts or lasts and clears it on any that ends, even
 * while another contact goes on.
 */
using UnityEngine;

public class Wheel : MonoBehaviour
{
    public static bool rotate;
    public bool grounded;

    void OnCollisionEnter2D(Collision2D collision)
    {
        grounded = true;
    }

    void OnCollisionStay2D(Collision2D collision)
    {
        grounded = true;
    }

    void OnCollisionExit2D(Collision2D collision)
    {
        grounded = false;
    }
}
