using System.Collections;
using UnityEngine;

/// <summary>
/// On the main camera: follows target + offset at speed sens, held inside the clamp rectangle,
/// unless search is set while the player looks around by hand.
/// </summary>
public class SmoothCamera : MonoBehaviour
{
    public Vector2 offset;
    public float sens = 5;
    public GameObject target;
    public Vector2 clampPositionBottomLeft;
    public Vector2 clampPositionTopRight;
    public static bool search;
    public float zoomSpeed = 20;

    void LateUpdate()
    {
        if (search || target == null) return;
        Vector3 next = Vector3.Lerp(transform.position, target.transform.position + (Vector3)offset, sens * Time.deltaTime);
        transform.position = new Vector3(Mathf.Clamp(next.x, clampPositionBottomLeft.x, clampPositionTopRight.x),
            Mathf.Clamp(next.y, clampPositionBottomLeft.y, clampPositionTopRight.y), transform.position.z);
    }

    /// <summary>
    /// Eases orthographicSize to size and lets the camera follow its target again.
    /// </summary>
    public IEnumerator Animation(float size)
    {
        search = false;
        Camera cam = GetComponent<Camera>();
        while (cam.orthographicSize != size)
        {
            cam.orthographicSize = Mathf.MoveTowards(cam.orthographicSize, size, zoomSpeed * Time.deltaTime);
            yield return null;
        }
    }
}
