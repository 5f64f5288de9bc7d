/*
 * Only holds maxSize, a static float shared by all scripts.
 */
using UnityEngine;

public class CameraHandler : MonoBehaviour
{
    public static float maxSize;
}
