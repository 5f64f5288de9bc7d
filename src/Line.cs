/*
 * Copies the LineRenderer's current positions into the EdgeCollider2D as its points, dropping z,
 * so the collider follows the drawn line.
 */
using UnityEngine;

public class Line : MonoBehaviour
{
    public LineRenderer lineRenderer;
    public EdgeCollider2D edgeCol;
    public void SetPoint()
    {
        Vector2[] colliderPoints = new Vector2[lineRenderer.positionCount];
        for(int i = 0; i < lineRenderer.positionCount; i++)
        {
            colliderPoints[i] = lineRenderer.GetPosition(i);
        }
        edgeCol.points = colliderPoints;
    }
}
