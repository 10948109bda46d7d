/*
 * Turns the hip about the vertical axis toward +z or -z, with torque proportional to the target's
 * sideways offset in hip space, so the turn eases as it lines up.
 */
using UnityEngine;

public class CharacterRotation : MonoBehaviour
{
	[SerializeField] Rigidbody hip = null;

	public bool lookingRight = false;
	Vector3 targetPosition = Vector3.zero;
	public float rotationForce = 0f;

	void Update()
	{
		if (lookingRight)
			targetPosition = hip.position + Vector3.forward * 10;
		else
			targetPosition = hip.position + Vector3.forward * -10;

		float angle = hip.transform.InverseTransformPoint(targetPosition).x;
		hip.AddTorque(Vector3.up * Time.deltaTime * rotationForce * -angle, ForceMode.Acceleration);
	}
}
