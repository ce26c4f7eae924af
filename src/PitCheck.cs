using UnityEngine;

public class PitCheck : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	/// <summary>
	/// Any object tagged Enemy that falls in is killed at once.
	/// </summary>
	void OnTriggerEnter(Collider other) {
		if(other.gameObject.tag == "Enemy"){
			Enemy enemy = other.GetComponent<Enemy>();
			enemy.KillUnit();
		}
	}
}
