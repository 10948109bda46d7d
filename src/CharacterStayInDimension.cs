/*
 * Keeps the object on the x = 0 plane and/or faces it along the parent's forward direction
 * flattened onto that plane, after other updates each frame.
 */
using UnityEngine;

public class CharacterStayInDimension : MonoBehaviour
{
	public enum Type
	{
		position, rotation, positionAndRotation
	}

	public Type type;

	void LateUpdate()
	{
		if (type == Type.position || type == Type.positionAndRotation)
			transform.position = new Vector3(0, transform.position.y, transform.position.z);
		
		if (type == Type.rotation || type == Type.positionAndRotation)
			transform.rotation = Quaternion.LookRotation(new Vector3(0, transform.parent.forward.y, transform.parent.forward.z));
	}
}
