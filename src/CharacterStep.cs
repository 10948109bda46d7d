/*
 * Drives a physics running gait for a ragdoll. While running and recently grounded, it torques the
 * legs in opposite directions about the hip's right axis and pushes the arm bodies forward; side
 * flips the leg torque once the legs have spread far enough. PlayRunAnimation and StopRunAnimation
 * switch the running flag and knee twist springs, stiff (spring 40, damper 5) while running and
 * loose (4, 0) when stopped.
 */
using UnityEngine;

public class CharacterStep : MonoBehaviour
{
	[SerializeField] Rigidbody leftLeg;
	[SerializeField] Rigidbody rightLeg;
	[SerializeField] Rigidbody leftElbow;
	[SerializeField] Rigidbody leftHand;
	[SerializeField] Rigidbody rightElbow;
	[SerializeField] Rigidbody rightHand;
	[SerializeField] CharacterJoint leftKnee;
	[SerializeField] CharacterJoint rightKnee;
	[SerializeField] float torque = 0;
	[SerializeField] float force = 0;
	[SerializeField] CharacterInformation info;
	[SerializeField] Transform hip;
	float counter = 0;
	bool running = false;
	public float legAngle = 70;
	public float switchTime = 0.3f;

	[SerializeField] float side = 1;

	void Update()
	{
		// Death clears running, so after respawn the gait stays off until PlayRunAnimation is
		// called again.
		if (!info.isAlive)
		{
			running = false;
			return;
		}

		counter += Time.deltaTime;

		if (running)
		{
			if (info.sinceGrounded < 0.1f)
			{
				leftLeg.AddTorque(hip.right * Time.deltaTime * side * torque, ForceMode.Acceleration);
				rightLeg.AddTorque(-hip.right * Time.deltaTime * side * torque, ForceMode.Acceleration);
				leftElbow.AddForce(hip.forward * Time.deltaTime * force, ForceMode.Acceleration);
				leftHand.AddForce(hip.forward * Time.deltaTime * force, ForceMode.Acceleration);
				rightElbow.AddForce(hip.forward * Time.deltaTime * force, ForceMode.Acceleration);
				rightHand.AddForce(hip.forward * Time.deltaTime * force, ForceMode.Acceleration);
			}
		}


		// Flips the stride when the legs' up directions differ by more than legAngle, more than
		// switchTime has passed since the last flip, and the body is grounded; with the defaults
		// that is over 70 degrees and 0.3 seconds.
		if (Vector3.Angle(rightLeg.transform.up, leftLeg.transform.up) > legAngle)
		{
			if (counter > switchTime)
			{
				if (info.sinceGrounded < 0.1f)
				{
					if (running)
					{
						side *= -1;
						counter = 0;
					}
				}
			}
		}
	}

	public void PlayRunAnimation()
	{
		running = true;
		leftKnee.twistLimitSpring = new SoftJointLimitSpring
        {
            spring = 40,
            damper = 5
        };
		rightKnee.twistLimitSpring = new SoftJointLimitSpring
        {
            spring = 40,
            damper = 5
        };
	}

	public void StopRunAnimation()
	{
		running = false;
		leftKnee.twistLimitSpring = new SoftJointLimitSpring
        {
            spring = 4,
            damper = 0
        };
		rightKnee.twistLimitSpring = new SoftJointLimitSpring
        {
            spring = 4,
            damper = 0
        };
	}
}
