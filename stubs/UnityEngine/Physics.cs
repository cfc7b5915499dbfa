// Stand-in for the engine's physics: colliders with plain box bounds, rigidbodies that keep what
// the code sets, raycasts against the boxes, layers. Nothing is simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger { get; set; }
        public PhysicMaterial material { get; set; } = new PhysicMaterial();

        // The world box the ray is tested against; none for a plain collider.
        internal virtual bool Bounds(out Vector3 min, out Vector3 max)
        {
            min = max = Vector3.zero;
            return false;
        }
    }

    // The box is center and size in local units, scaled by the object's scale, around its position.
    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; }
        public Vector3 size { get; set; } = Vector3.one;

        internal override bool Bounds(out Vector3 min, out Vector3 max)
        {
            Vector3 s = transform.lossyScale;
            Vector3 c = transform.TransformPoint(center);
            // The box stays axis-aligned: the object's rotation moves the center but does not turn
            // the box, unlike Unity, whose BoxCollider turns with its transform.
            Vector3 half = new Vector3(Math.Abs(size.x * s.x), Math.Abs(size.y * s.y), Math.Abs(size.z * s.z)) / 2;
            min = c - half;
            max = c + half;
            return true;
        }
    }

    public class PhysicMaterial : Object
    {
        public float dynamicFriction { get; set; } = 0.6f;
        public float staticFriction { get; set; } = 0.6f;
    }

    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float mass { get; set; } = 1;

        // Kept as velocity change, as an impulse over one fixed step.
        public void AddForce(Vector3 force)
        {
            // The velocity changes at once here, unlike Unity, where the default force mode takes
            // effect during the next physics step.
            velocity += force * (Time.fixedDeltaTime / mass);
        }
    }

    public class Collision
    {
        public Collision(Collider collider)
        {
            this.collider = collider;
        }

        public Collider collider { get; }
        public GameObject gameObject => collider.gameObject;
        public Transform transform => collider.transform;
    }

    public struct Ray
    {
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }

        public Vector3 origin { get; set; }
        public Vector3 direction { get; set; }

        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
        public Collider collider { get; internal set; }
        public Transform transform => collider?.transform;
    }

    public struct LayerMask
    {
        // The project's layer names: Unity's built-in ones, then the ones the game names.
        static readonly string[] Names =
        {
            "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
            "TouchLayer", "MouseTouchLayer", "LuckyDrawBar", "AvatarHead", "AvatarBody", "AvatarFoot", "Summon", "Balloon"
        };

        int _mask;

        public int value
        {
            get { return _mask; }
            set { _mask = value; }
        }

        public static int NameToLayer(string layerName) => Array.IndexOf(Names, layerName);

        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int mask) => new LayerMask { _mask = mask };
    }

    public static class Physics
    {
        // The nearest enabled box on the asked layers that the ray crosses within maxDistance.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = new RaycastHit();
            float best = maxDistance;
            foreach (GameObject go in EngineHost.Objects)
            {
                if (!go.activeInHierarchy || (layerMask & (1 << go.layer)) == 0)
                {
                    continue;
                }
                foreach (Collider c in go.GetComponents<Collider>())
                {
                    if (c.enabled && c.Bounds(out Vector3 min, out Vector3 max) && Hit(ray, min, max, out float d) && d <= best)
                    {
                        best = d;
                        hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                    }
                }
            }
            return hitInfo.collider != null;
        }

        // Slab test of a ray against an axis-aligned box.
        static bool Hit(Ray ray, Vector3 min, Vector3 max, out float distance)
        {
            float near = 0, far = float.PositiveInfinity;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z }, d = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] lo = { min.x, min.y, min.z }, hi = { max.x, max.y, max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-7f)
                {
                    if (o[i] < lo[i] || o[i] > hi[i])
                    {
                        distance = 0;
                        return false;
                    }
                    continue;
                }
                float t1 = (lo[i] - o[i]) / d[i], t2 = (hi[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            // A ray that starts inside a box keeps near at 0, so it hits at distance 0, unlike
            // Unity, whose raycasts do not report a collider the ray starts inside.
            distance = near;
            return near <= far;
        }
    }
}
