using UnityEngine;

/// <summary>
/// Camera rig that follows the hero while followTarget is on.
/// </summary>
public class CameraMove : MonoBehaviour
{
	public bool followTarget;
	public float followSpeed = 20f;

	private Transform target;

	void LateUpdate()
	{
		if (followTarget && target != null)
			transform.position = Vector3.MoveTowards(transform.position, target.position, followSpeed * Time.deltaTime);
	}

	public void Follow(Transform trg)
	{
		target = trg;
		followTarget = true;
	}

	public void Follow(bool follow)
	{
		followTarget = follow;
	}
}
