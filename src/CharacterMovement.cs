using UnityEngine;

/// <summary>
/// Runs the stickman along z and makes it jump; AIController and Controller decide when.
/// </summary>
public class CharacterMovement : MonoBehaviour
{
	public float moveForce = 60f;
	public float maxSpeed = 8f;
	public float jumpForce = 9f;

	private CharacterInformation info;
	private CharacterRotation rotation;
	private CharacterParticles particles;

	private void Awake()
	{
		info = GetComponent<CharacterInformation>();
		rotation = GetComponent<CharacterRotation>();
		particles = GetComponent<CharacterParticles>();
	}

	public void Move(float side)
	{
		if (side == 0)
			return;
		rotation.lookingRight = side > 0;
		// The hip is pushed only while slower than maxSpeed that way, so the run keeps a steady
		// speed.
		if (info.mainRig.velocity.z * side < maxSpeed)
			info.mainRig.AddForce(Vector3.forward * side * moveForce, ForceMode.Acceleration);
	}

	/// <summary>
	/// keepVelocity adds the jump to the current rise or fall instead of replacing it; quiet plays
	/// neither the jump sound nor its dust.
	/// </summary>
	public void Jump(bool keepVelocity, bool quiet)
	{
		if (!keepVelocity)
		{
			Vector3 velocity = info.mainRig.velocity;
			velocity.y = 0;
			info.mainRig.velocity = velocity;
		}
		info.mainRig.AddForce(Vector3.up * jumpForce, ForceMode.VelocityChange);

		if (!quiet)
		{
			info.PlayJump();
			particles.PlayJumpEffect(info.mainRig.position);
		}
	}
}
