using UnityEngine;

/// <summary>
/// Turns the camera rig a quarter turn at a time; reports 1 for a left turn and 2 for a right one.
/// </summary>
public class CameraDrag : MonoBehaviour
{
	public delegate void EventTriggerCallback(GameObject obj, int eventCode);
	public EventTriggerCallback onTriggerEvent;

	public float rotateStep = 90f;

	public void RotateCamLeft()
	{
		Rotate(-rotateStep, 1);
	}

	public void RotateCamRight()
	{
		Rotate(rotateStep, 2);
	}

	private void Rotate(float angle, int eventCode)
	{
		Vector3 euler = transform.eulerAngles;
		euler.y += angle;
		transform.rotation = Quaternion.Euler(euler);

		if (onTriggerEvent != null)
			onTriggerEvent(gameObject, eventCode);
	}
}
