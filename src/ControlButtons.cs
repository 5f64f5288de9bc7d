/*
 * Only holds i, a static int shared by all scripts.
 */
using UnityEngine;

public class ControlButtons : MonoBehaviour
{
    public static int i;
}
