/*
 * Polls for the Escape key each frame but takes no action on it.
 */
using UnityEngine;

public class CatchEscape : MonoBehaviour
{
    private void Start()
    {

    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {

        }
    }
}
