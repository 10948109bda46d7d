using UnityEngine;

/// <summary>
/// Watches one foot's contacts: ground below it, or a wall beside it for a wall jump.
/// </summary>
public class PartCheckCollision : MonoBehaviour
{
	public bool isGrounded;
	public Vector3 collisionPosition;
	private CharacterInformation info;

	private void Awake()
	{
		info = GetComponentInParent<CharacterInformation>();
	}

	private void OnCollisionEnter(Collision collision)
	{
		OnCollisionStay(collision);
	}

	private void OnCollisionStay(Collision collision)
	{
		foreach (ContactPoint contact in collision.contacts)
		{
			// A contact facing up is ground; one facing sideways is a wall.
			if (contact.normal.y > 0.5f)
			{
				isGrounded = true;
				collisionPosition = contact.point;
			}
			else if (Mathf.Abs(contact.normal.y) < 0.5f)
			{
				info.wallNormal = contact.normal;
				info.sinceWall = 0;
			}
		}
	}

	private void OnCollisionExit(Collision collision)
	{
		isGrounded = false;
	}
}
