using UnityEngine;

/// <summary>
/// Plays the tutorial's camera ride one clip at a time; each clip's animation event reports its
/// stop code.
/// </summary>
[RequireComponent(typeof(Animation))]
public class CameraAnimTrigger : MonoBehaviour
{
	public delegate void AnimEventDelegate(int eventCode);

	public string[] rideClips;

	private AnimEventDelegate onAnimEvent;
	private int clipIndex;

	public void Init(AnimEventDelegate callback)
	{
		onAnimEvent = callback;
		clipIndex = 0;
		GetComponent<Animation>().Play(rideClips[clipIndex]);
	}

	public void PlayNextAnim()
	{
		if (clipIndex + 1 >= rideClips.Length)
			return;

		clipIndex++;
		GetComponent<Animation>().Play(rideClips[clipIndex]);
	}

	/// <summary>
	/// Animation event at the end of each ride clip.
	/// </summary>
	public void OnCameraStop(int eventCode)
	{
		if (onAnimEvent != null)
			onAnimEvent(eventCode);
	}
}
