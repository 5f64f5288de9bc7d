using UnityEngine;

public class SavingSandboxLevel : MonoBehaviour
{
    /// <summary>
    /// The level being edited; its .blocks and .miss files are named after it.
    /// </summary>
    public static string levelName;
}
