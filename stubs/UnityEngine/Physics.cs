// Stand-in for Unity's UnityEngine: physics types; no simulation (no integration, no gravity).
// AddForce/AddTorque change velocity/angularVelocity at once by the ForceMode, and add the vector
// given to Rigidbody.totalForce/totalTorque so a test can read what a body was given; a kinematic
// body ignores both and records nothing. Raycast and OverlapSphere see each enabled collider on an
// active object as a ball around its transform's position: SphereCollider radius, else half the
// largest BoxCollider size, else 0.5, times the transform's largest scale.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public enum ForceMode { Force = 0, Impulse = 1, VelocityChange = 2, Acceleration = 5 }

public class Rigidbody : Component
{
    public Vector3 velocity, angularVelocity, totalForce, totalTorque;
    public float mass = 1f, maxAngularVelocity = 7f;
    public bool isKinematic, useGravity = true;

    public Vector3 position { get => transform.position; set => transform.position = value; }

    public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force)
    {
        if (isKinematic) return;
        totalForce += force;
        velocity += Change(force, mode);
    }

    // As in Unity, the angular velocity is held to maxAngularVelocity.
    public void AddTorque(Vector3 torque, ForceMode mode = ForceMode.Force)
    {
        if (isKinematic) return;
        totalTorque += torque;
        angularVelocity += Change(torque, mode);
        if (angularVelocity.magnitude > maxAngularVelocity) angularVelocity = angularVelocity.normalized * maxAngularVelocity;
    }

    Vector3 Change(Vector3 f, ForceMode mode) => mode switch
    {
        ForceMode.Force => f * Time.fixedDeltaTime / mass,
        ForceMode.Acceleration => f * Time.fixedDeltaTime,
        ForceMode.Impulse => f / mass,
        _ => f
    };
}

public class Collider : Component
{
    public bool enabled = true;

    public Rigidbody attachedRigidbody => GetComponentInParent<Rigidbody>();
    internal virtual float Size => 0.5f;

    internal float Reach
    {
        get
        {
            Vector3 s = transform.lossyScale;
            return Size * Mathf.Max(Mathf.Abs(s.x), Mathf.Max(Mathf.Abs(s.y), Mathf.Abs(s.z)));
        }
    }
}

public class BoxCollider : Collider
{
    public Vector3 size = Vector3.one, center;

    internal override float Size => Mathf.Max(size.x, Mathf.Max(size.y, size.z)) / 2f;
}

public class SphereCollider : Collider
{
    public float radius = 0.5f;

    internal override float Size => radius;
}

// Built by a test and handed to OnCollisionEnter/Stay/Exit; nothing here makes one.
public class Collision
{
    public GameObject gameObject;
    public Rigidbody rigidbody;
    public Collider collider;
    public Vector3 relativeVelocity;
    public ContactPoint[] contacts = new ContactPoint[0];

    public Transform transform => gameObject != null ? gameObject.transform : null;
}

public struct ContactPoint
{
    public Vector3 point, normal;
}

public struct Ray
{
    public Vector3 origin, direction;

    public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
}

public struct RaycastHit
{
    public Vector3 point, normal;
    public float distance;
    public Collider collider;

    public Rigidbody rigidbody => collider != null ? collider.attachedRigidbody : null;
    public Transform transform => collider != null ? collider.transform : null;
}

public static class Physics
{
    // The nearest ball met in front of the origin within maxDistance; as in Unity, one holding the
    // origin is not hit. The point is the ray's nearest point to the ball's centre, and the normal
    // faces back along the ray.
    public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
    {
        hitInfo = default;
        bool found = false;
        foreach (var c in Colliders())
        {
            Vector3 p = c.transform.position;
            float along = Vector3.Dot(p - ray.origin, ray.direction), reach = c.Reach;
            Vector3 nearest = ray.origin + ray.direction * along;
            if (along < 0f || along > maxDistance || (p - ray.origin).magnitude <= reach || (p - nearest).magnitude > reach) continue;
            if (found && along >= hitInfo.distance) continue;
            hitInfo = new RaycastHit { point = nearest, normal = -ray.direction, distance = along, collider = c };
            found = true;
        }
        return found;
    }

    public static Collider[] OverlapSphere(Vector3 position, float radius) =>
        Colliders().Where(c => (c.transform.position - position).magnitude <= radius + c.Reach).ToArray();

    static IEnumerable<Collider> Colliders() => Object.FindObjectsOfType<Collider>().Where(c => c.enabled);
}

public struct SoftJointLimitSpring
{
    public float spring, damper;
}

public class CharacterJoint : Component
{
    public SoftJointLimitSpring twistLimitSpring;
}
