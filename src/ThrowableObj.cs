using UnityEngine;

/// <summary>
/// Object that slides when pushed, then freezes again once it stops moving.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
public class ThrowableObj : MonoBehaviour
{
	public delegate void UnitThrowEventDelegate (int eventCode, Vector3 dir=new Vector3());
	protected UnitThrowEventDelegate onThrowEvent;

	private bool pushed;
	private bool pushStarted;
	private bool onAir;

	private Vector3 lastPosition;

	private Transform myTransform;
	private Rigidbody myRigidbody;

	private void Awake(){
		myTransform = transform;
		myRigidbody = rigidbody;
	}

	void Start () {
		lastPosition = myTransform.position;
	}

	public void Init(UnitThrowEventDelegate callback){
		onThrowEvent = callback;
		pushed = false;
		onAir = false;
	}

	void FixedUpdate(){
		if(pushed){
			Vector3 distance = myTransform.position - lastPosition;
			lastPosition = myTransform.position;

			// The first step after a push runs before the physics step applies its force, so it
			// only takes the start position. Only sideways movement counts, so a fall alone does
			// not end the push.
			if(pushStarted){
				pushStarted = false;
			}else if(distance.x == 0 && distance.z == 0){
				FinishPush();
			}
		}
	}

	public void PushObject(int force, Vector3 sourcePoint, bool absoluteDirection=false){
		// A push already in progress blocks new ones.
		if(pushed) return;

		if(myRigidbody.isKinematic){
			myRigidbody.isKinematic = false;
		}

		Vector3 vec;

		if(absoluteDirection){
			// In absolute mode the point is used as a direction, not a position.
			vec = sourcePoint*force;
		}else{
			Vector3 direction = myTransform.position - sourcePoint;
			float magnitude = direction.magnitude;
			// Divides by zero if the source point sits on the object.
			vec = direction / magnitude;
			vec *= force;
		}

		// Passes the unit direction, for example force 10 along x gives (1,0,0).
		onThrowEvent(1, vec/force);

		myRigidbody.AddForce(vec);

		pushed = true;
		pushStarted = true;
	}

	public void FinishPush(){
		pushed = false;

		if(myRigidbody.isKinematic == false){
			myRigidbody.isKinematic = true;
		}

		onThrowEvent(2);
	}
}
