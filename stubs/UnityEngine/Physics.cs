// Stand-in for the Unity engine's physics: raycasts against sphere colliders and rigidbodies that take
// forces and torques straight into their velocities. No simulation steps run.
using System.Linq;

namespace UnityEngine
{
    public enum ForceMode { Force, Impulse }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public Collider collider;
        public Rigidbody rigidbody => collider.GetComponentInParent<Rigidbody>();
    }

    public class Collider : Component { }

    public class SphereCollider : Collider
    {
        public Vector3 center;
        public float radius = 0.5f;
    }

    public struct LayerMask
    {
        static readonly string[] builtInLayers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };

        public static int GetMask(params string[] layerNames) =>
            layerNames.Aggregate(0, (mask, layer) => mask | 1 << System.Array.IndexOf(builtInLayers, layer));
    }

    public static class Physics
    {
        /// <summary>The nearest sphere collider the ray meets within maxDistance, on an active object whose
        /// layer is in the mask.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            foreach (var sphere in GameObject.scene.Where(g => g.activeInHierarchy && (layerMask & 1 << g.layer) != 0)
                         .SelectMany(g => g.components.OfType<SphereCollider>()))
            {
                var toCentre = sphere.transform.TransformPoint(sphere.center) - ray.origin;
                var along = Vector3.Dot(toCentre, ray.direction);
                var halfChord2 = sphere.radius * sphere.radius - (Vector3.Dot(toCentre, toCentre) - along * along);
                if (halfChord2 < 0) continue;
                var distance = along - System.MathF.Sqrt(halfChord2);
                // From inside a sphere the far side counts as a hit here, whereas Unity's raycasts
                // miss a collider they start inside.
                if (distance < 0) distance = along + System.MathF.Sqrt(halfChord2);
                if (distance < 0 || distance > maxDistance) continue;
                maxDistance = distance;
                hitInfo = new RaycastHit { point = ray.origin + ray.direction * distance, collider = sphere };
            }
            return hitInfo.collider;
        }
    }

    /// <summary>Unit mass and inertia: an impulse adds to the velocity directly, a force times fixedDeltaTime.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity, angularVelocity;
        public float maxAngularVelocity = 7, angularDrag = 0.05f;

        public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
        {
            angularVelocity += Step(torque, mode);
            if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
        }

        public void AddForceAtPosition(Vector3 force, Vector3 position, ForceMode mode = ForceMode.Force)
        {
            velocity += Step(force, mode);
            AddTorque(Vector3.Cross(position - transform.position, force), mode);
        }

        static Vector3 Step(Vector3 v, ForceMode mode) => mode == ForceMode.Impulse ? v : v * Time.fixedDeltaTime;
    }
}
