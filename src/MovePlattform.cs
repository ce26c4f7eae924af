/*
 * A platform that, once the player touches it, waits 0.8 s, moves at speed to the checkpoints
 * transform, waits 0.8 s again and moves back. Reaching origin clears the flags so that contact
 * can start it again.
 */
using UnityEngine;
using System.Collections;

public class MovePlattform : MonoBehaviour {

	Vector3 originPos;
	public Transform checkpoints;
	public float speed;
	public bool startMoving;
	public bool isMoving0;
	public bool isMoving1;



	// Use this for initialization
	void Start () {
		originPos=transform.position;
	
	}
	
	// Update is called once per frame
	void Update () {

		// Exact arrival works because MoveTowards lands on the target once it is within one step;
		// speed 3 at 0.02 s per frame steps 0.06 units.
		if (transform.position==checkpoints.position) {
			isMoving0=false;
			StartCoroutine(BackToOrigin());
		}

		if (transform.position==originPos) {
			isMoving1=false;
			startMoving=false;
		}

	



		if (isMoving0) {
			Vector3 nextPos=(checkpoints.position);
			transform.position=Vector3.MoveTowards(transform.position, nextPos, speed*Time.deltaTime);
		}
		if (isMoving1) {
			Vector3 nextPos=(originPos);
			transform.position=Vector3.MoveTowards(transform.position, nextPos, speed*Time.deltaTime);
		}






	}

	void LateUpdate() {
	}






	void OnCollisionEnter2D(Collision2D other) {
		if (other.gameObject.tag =="Player" && !startMoving && !isMoving0 && !isMoving1) {
		StartCoroutine(StartMoving());
			startMoving=true;
		}
	}

	IEnumerator StartMoving() {
		yield return new WaitForSeconds(0.8f);
		isMoving0=true;
	}

	IEnumerator BackToOrigin() {
		yield return new WaitForSeconds(0.8f);
		isMoving1=true;
	}
}
