/*
 * Enable snaps the scale to zero, then each Update moves it toward the scale recorded at Awake at
 * speed units a second, and growing stops once the scale matches exactly.
 */
using UnityEngine;

public class enablingSizeAnim : MonoBehaviour
{
    public float speed = 5;
    Vector3 size;
    bool growing;

    void Awake()
    {
        size = transform.localScale;
    }

    /// <summary>
    /// The panel grows from nothing to its size.
    /// </summary>
    public void Enable()
    {
        transform.localScale = Vector3.zero;
        growing = true;
    }

    void Update()
    {
        if (growing)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, size, speed * Time.deltaTime);
            growing = transform.localScale != size;
        }
    }
}
