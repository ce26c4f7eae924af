using UnityEngine;

/// <summary>
/// Receives the animation events of a unit's clips and reports their codes to the unit.
/// </summary>
public class AnimationTrigger : MonoBehaviour
{
	public delegate void TriggerEventDelegate(int eventCode);
	protected TriggerEventDelegate onTriggerEvent;

	public void Init(TriggerEventDelegate callback)
	{
		onTriggerEvent = callback;
	}

	/// <summary>
	/// Target of the clips' animation events; the event's int is the code.
	/// </summary>
	public void OnAnimationTrigger(int eventCode)
	{
		if (onTriggerEvent != null)
			onTriggerEvent(eventCode);
	}
}
