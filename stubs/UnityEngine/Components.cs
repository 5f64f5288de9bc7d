// Stand-in for the Unity engine's built-in components, plain: Rigidbody2D integrates the forces it
// is given, Physics2D.Raycast hits EdgeCollider2D segments; the rest hold their values. No
// renderer, no collision detection: the host delivers triggers and collisions with SendMessage.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 velocity;
        public float angularVelocity, mass = 1, gravityScale = 1;
        Vector2 force;
        float torque;

        public void AddForce(Vector2 f) { force += f; }
        /// <summary>
        /// The position is ignored, so no torque comes of it; in Unity a force applied off the
        /// centre of mass also turns the body.
        /// </summary>
        public void AddForceAtPosition(Vector2 f, Vector2 position) { force += f; }
        public void AddTorque(float t) { torque += t; }

        internal void Integrate(float dt)
        {
            velocity += (force / mass + Physics2D.gravity * gravityScale) * dt;
            // Torque is divided by mass, where Unity divides it by the body's rotational inertia.
            angularVelocity += torque / mass * Mathf.Rad2Deg * dt;
            transform.position += (Vector3)(velocity * dt);
            transform.rotation = Quaternion.Euler(0, 0, angularVelocity * dt) * transform.rotation;
            force = Vector2.zero;
            torque = 0;
        }
    }

    public class Collider2D : Behaviour { }
    public class EdgeCollider2D : Collider2D { public Vector2[] points = new Vector2[0]; }
    public class Collision2D { }
    public class FixedJoint2D : Behaviour { }
    public class ConstantForce2D : Behaviour { }

    public struct LayerMask
    {
        public int value;
        public static implicit operator int(LayerMask mask) { return mask.value; }
        public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
    }

    public struct RaycastHit2D
    {
        public Collider2D collider;
        public Vector2 point;
        public float distance;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D { distance = float.MaxValue };
            Vector2 d = direction / direction.magnitude;
            foreach (var edge in Host.Live().Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0).SelectMany(g => g.components).OfType<EdgeCollider2D>())
            {
                if (!edge.enabled) continue;
                for (int i = 0; i + 1 < edge.points.Length; i++)
                {
                    Vector2 a = edge.transform.TransformPoint(edge.points[i]), e = (Vector2)edge.transform.TransformPoint(edge.points[i + 1]) - a;
                    float den = d.x * e.y - d.y * e.x;
                    if (den == 0) continue;
                    Vector2 ao = a - origin;
                    float t = (ao.x * e.y - ao.y * e.x) / den, u = (ao.x * d.y - ao.y * d.x) / den;
                    if (t >= 0 && t <= distance && u >= 0 && u <= 1 && t < best.distance)
                        best = new RaycastHit2D { collider = edge, point = origin + d * t, distance = t };
                }
            }
            return best.collider != null ? best : new RaycastHit2D();
        }
    }

    public class LineRenderer : Behaviour
    {
        public List<Vector3> positions = new List<Vector3>();
        public int positionCount
        {
            get { return positions.Count; }
            set { while (positions.Count < value) positions.Add(Vector3.zero); positions.RemoveRange(value, positions.Count - value); }
        }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
        public Vector3 GetPosition(int index) { return positions[index]; }
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1, pitch = 1;
        /// <summary>
        /// Stays true until Stop, since nothing plays out here; in Unity it turns false when a clip
        /// that does not loop ends.
        /// </summary>
        public bool isPlaying { get; private set; }
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public class ParticleSystem : Component { public float startSpeed = 5; }

    public class Animation : Behaviour
    {
        public List<string> played = new List<string>();
        public void Play(string clip) { played.Add(clip); }
    }

    public class Animator : Behaviour { }
    public class Sprite : Object { }
    public class Font : Object { }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            // Any active object tagged MainCamera counts here even if its Camera is disabled;
            // Unity's Camera.main takes only an enabled camera.
            get { return Host.Live().Where(g => g.tag == "MainCamera" && g.activeInHierarchy).Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null); }
        }

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unit = orthographicSize / (Screen.height / 2f);
            return transform.position + new Vector3((p.x - Screen.width / 2f) * unit, (p.y - Screen.height / 2f) * unit, p.z);
        }
    }

    public static class Gizmos
    {
        public static Color color;
        public static void DrawLine(Vector3 from, Vector3 to) { }
        public static void DrawSphere(Vector3 center, float radius) { }
    }
}
