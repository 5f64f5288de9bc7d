using UnityEngine;

/// <summary>
/// A spring part: it joins the car part just before it (connect) to the one just after it
/// (ropeShooter), itself standing in where there is none, and draws its LineRenderer between them.
/// </summary>
public class ItemDetectionSpring : MonoBehaviour
{
    public GameObject connect;
    public GameObject ropeShooter;

    void Start()
    {
        Massive.springCount++;
        Transform car = transform.parent;
        int index = transform.GetSiblingIndex();
        connect = index > 0 ? car.GetChild(index - 1).gameObject : gameObject;
        ropeShooter = index + 1 < car.childCount ? car.GetChild(index + 1).gameObject : gameObject;
    }

    void Update()
    {
        LineRenderer line = GetComponent<LineRenderer>();
        if (line == null || connect == null || ropeShooter == null) return;
        line.positionCount = 2;
        line.SetPosition(0, connect.transform.position);
        line.SetPosition(1, ropeShooter.transform.position);
    }
}
