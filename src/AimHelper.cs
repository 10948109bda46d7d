/*
 * Holds an aim target that either follows a world position or is placed from joystick input, and
 * exposes the unit direction from this object to it.
 */
using UnityEngine;

public class AimHelper : MonoBehaviour
{
    [SerializeField]
    public Transform aimTarget;
    [SerializeField]
    public Transform aimPosition;

    public Vector3 Value
    {
        get
        {
            return (aimTarget.position - transform.position).normalized;
        }
    }

    [SerializeField]
    public float aimAccuracy;

    public void JoystickAim(Vector2 value)
    {
        // Joystick x maps to negative local z; any nonzero input puts the target at distance
        // aimAccuracy, and zero input at the origin.
        aimTarget.localPosition = new Vector3(0, value.y, -value.x).normalized * aimAccuracy;
    }

    //Set aim target
    public void TargetAim(Vector3 targetPosition)
    {
        aimTarget.position = targetPosition;
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.white;
        Gizmos.DrawLine(transform.position, aimTarget.position);
    }

}
