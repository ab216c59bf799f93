// Stand-in for the Unity engine (UnityEngine): 2D physics as the game's scripts use it (axis-aligned
// box colliders, triggers between overlapping ones, raycasts on a layer mask), the camera,
// the layers of the project's settings, text meshes and the animator.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Rigidbody2D : Component
    {
        public Vector2 position { get => transform.position; set => transform.position = value; }
    }

    public class Collider2D : Component
    {
        public bool isTrigger;
    }

    public class BoxCollider2D : Collider2D
    {
        public Vector2 size = new Vector2(1, 1);

        internal (Vector2 min, Vector2 max) Bounds
        {
            get
            {
                Vector2 c = transform.position, half = size * 0.5f;
                return (c - half, c + half);
            }
        }
    }

    internal static class ColliderExtensions
    {
        internal static bool Overlaps(this Collider2D a, Collider2D b)
        {
            var (p, q) = (((BoxCollider2D)a).Bounds, ((BoxCollider2D)b).Bounds);
            return p.min.x <= q.max.x && q.min.x <= p.max.x && p.min.y <= q.max.y && q.min.y <= p.max.y;
        }
    }

    public struct RaycastHit2D
    {
        public Vector2 point, normal;
        public Collider2D collider;
    }

    public static class Physics2D
    {
        public static Vector2 gravity = new Vector2(0, -9.81f);

        /// <summary>The nearest box on the mask's layers that the ray enters.</summary>
        public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance, int layerMask)
        {
            var best = new RaycastHit2D();
            float bestT = distance;
            foreach (var box in PlayerLoop.Active().OfType<BoxCollider2D>().Where(b => (layerMask & 1 << b.gameObject.layer) != 0))
            {
                var (min, max) = box.Bounds;
                float tIn = 0, tOut = distance;
                var normal = new Vector2();
                for (int axis = 0; axis < 2; axis++)
                {
                    float o = axis == 0 ? origin.x : origin.y, d = axis == 0 ? direction.x : direction.y;
                    float lo = axis == 0 ? min.x : min.y, hi = axis == 0 ? max.x : max.y;
                    if (d == 0) { if (o < lo || o > hi) tIn = float.MaxValue; continue; }
                    float t1 = (lo - o) / d, t2 = (hi - o) / d;
                    if (Math.Min(t1, t2) > tIn)
                    {
                        tIn = Math.Min(t1, t2);
                        normal = axis == 0 ? new Vector2(-Math.Sign(d), 0) : new Vector2(0, -Math.Sign(d));
                    }
                    tOut = Math.Min(tOut, Math.Max(t1, t2));
                }
                if (tIn <= tOut && tIn < bestT)
                {
                    bestT = tIn;
                    best = new RaycastHit2D { point = origin + direction * tIn, normal = normal, collider = box };
                }
            }
            return best;
        }
    }

    public static class LayerMask
    {
        static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "GROUND", "ITEMS" };
        public static int NameToLayer(string name) => Array.IndexOf(layers, name);
    }

    /// <summary>An orthographic camera centred on its transform.</summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float unitsPerPixel = orthographicSize * 2 / Screen.height;
            return transform.position + new Vector3((p.x - Screen.width / 2f) * unitsPerPixel, (p.y - Screen.height / 2f) * unitsPerPixel);
        }
    }

    public class TextMesh : Component
    {
        public string text;
    }

    public class Animator : Behaviour
    {
        public readonly HashSet<string> triggers = new HashSet<string>();
        public void SetTrigger(string name) => triggers.Add(name);
        public void ResetTrigger(string name) => triggers.Remove(name);
    }
}
