/*
 * Holds an integer id that forRotationGrid reads on wake.
 */
using UnityEngine;

public class Id : MonoBehaviour
{
    public int id;
}
