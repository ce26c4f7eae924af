/*
 * Reports colliders whose tag equals the one passed to Init through the stored callback: true when
 * they enter the trigger and false when they leave. Init must run before any collider can enter.
 */
using UnityEngine;

public class TriggerArea : MonoBehaviour
{
	public delegate void TriggerEventDelegate(Collider other, bool eventCode);
	protected TriggerEventDelegate onTriggerEvent;

	private string tagToCheck;

	public void Init(TriggerEventDelegate callback, string colliderTag){
		onTriggerEvent = callback;
		tagToCheck = colliderTag;
	}

	private void OnTriggerEnter(Collider other){
		if(other.gameObject.tag.Equals(tagToCheck)){
			onTriggerEvent(other, true);
		}
	}

	private void OnTriggerExit(Collider other){
		if(other.gameObject.tag.Equals(tagToCheck)){
			onTriggerEvent(other, false);
		}
	}

	public void ChangeRadius(float _radius){
		// The collider must be a SphereCollider, because the "as" cast gives null for any other
		// kind.
		SphereCollider col = collider as SphereCollider;
		col.radius = _radius;
	}
}
