/*
 * Trails the target at a side-dependent offset: Update picks the offset from the target's facing,
 * and LateUpdate steps the camera toward target plus offset after the frame's movement.
 */
using UnityEngine;

public class CameraFollow : MonoBehaviour {
public Transform fuckingtarget;
public Vector3 offsetright;
public Vector3 offsetleft;
Vector3 offset;
public float posDamping;
TK_Controlls controls;


	void Start () {
	controls=fuckingtarget.GetComponent<TK_Controlls>();
}

void Update () {
	if (controls.facingRight) {
		offset=offsetright;
	}
	else {
		offset=offsetleft;
	}
}

void LateUpdate () {
	if (!TK_Controlls.canGetHit) {
		Vector3 nextPos=(fuckingtarget.position+offset);
		// The step is 80 units per second while canGetHit is false, otherwise posDamping per
		// second (5 at 0.02 s per frame gives at most 0.1 units).
		transform.position=Vector3.MoveTowards(transform.position, nextPos, 80*Time.deltaTime);
	}
	else {
		Vector3 nextPos=(fuckingtarget.position+offset);
		transform.position=Vector3.MoveTowards(transform.position, nextPos, posDamping*Time.deltaTime);
}
}
}
