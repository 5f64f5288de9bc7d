/*
 * Once Disable is called, each Update moves the object's scale toward zero at speed units a
 * second; each time the object is enabled, shrinking stops and the scale goes back to what it was
 * at Awake.
 */
using UnityEngine;

public class enableAnim : MonoBehaviour
{
    public float speed = 5;
    Vector3 size;
    bool shrinking;

    void Awake()
    {
        size = transform.localScale;
    }

    void OnEnable()
    {
        shrinking = false;
        transform.localScale = size;
    }

    /// <summary>
    /// The button shrinks away.
    /// </summary>
    public void Disable()
    {
        shrinking = true;
    }

    void Update()
    {
        if (shrinking)
        {
            transform.localScale = Vector3.MoveTowards(transform.localScale, Vector3.zero, speed * Time.deltaTime);
        }
    }
}
