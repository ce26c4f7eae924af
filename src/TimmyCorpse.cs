/*
 * On spawn, the corpse is pushed up with force 500 and spun by torque -760.
 */
using UnityEngine;

public class TimmyCorpse : MonoBehaviour {
	
	void Start () {
	
		rigidbody2D.AddForce(Vector2.up * 500);
		rigidbody2D.AddTorque(-760);
	}
	
	
	void Update () {
		

	}
}
