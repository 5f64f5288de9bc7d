/*
 * Pans the main camera by dragging, and starts a SmoothCamera zoom when enabled. A press records
 * the grabbed world point and stops the camera's running animations. Single-touch moves then shift
 * the camera so that point stays under the finger, within SmoothCamera's bounds.
 */
using UnityEngine;

public class MouseTransform : MonoBehaviour
{
    Vector3 Res;
    Vector3 Origin;
    Vector3 PointerOffset;
    bool Drag;
    Camera mainCam;
    Vector3 targetPos;
    SmoothCamera cam;
    private Vector2 startPos;
    void Start()
    {
        Res = Camera.main.transform.position;
        mainCam = Camera.main;
        cam = mainCam.GetComponent<SmoothCamera>();
    }
    private void OnEnable()
    {
        Camera.main.GetComponent<SmoothCamera>().StartCoroutine(Camera.main.GetComponent<SmoothCamera>().Animation(14));
    }
    void Update()
    {
        if (Input.GetMouseButton(0))
        {
            // Pointer position relative to the camera, recomputed every frame while the button is
            // held.
            PointerOffset = Camera.main.ScreenToWorldPoint(Input.mousePosition) - Camera.main.transform.position;
            if (!Drag)
            {
                startPos = mainCam.transform.position;
                SmoothCamera.search = true;
                CameraHandler.maxSize = 28f;
                Drag = true;
                Origin = mainCam.ScreenToWorldPoint(Input.mousePosition);
                // Stopping the camera coroutines keeps a running camera animation from moving the
                // camera during the drag.
                cam.StopAllCoroutines();
            }
        }
        else
        {
            Drag = false;
        }
        if (Drag && Input.touchCount == 1)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved && !Massive.isPause)
            {
                targetPos = Origin - PointerOffset;

                // Each axis is limited to the bounds shrunk by the orthographic size and then
                // shifted by 8.
                targetPos = new Vector3(Mathf.Clamp(targetPos.x, cam.clampPositionBottomLeft.x + mainCam.orthographicSize + 8, cam.clampPositionTopRight.x - mainCam.orthographicSize + 8),
                    Mathf.Clamp(targetPos.y, cam.clampPositionBottomLeft.y + mainCam.orthographicSize + 8, cam.clampPositionTopRight.y - mainCam.orthographicSize + 8),
                    targetPos.z
                    );
                mainCam.transform.position = targetPos;
            }
        }
    }
}
