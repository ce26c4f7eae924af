using UnityEngine;

public class DelayKill : MonoBehaviour {

	public float delay;

	// Use this for initialization
	void Start () {
		// Destroys the object delay seconds after it starts.
		Destroy(gameObject,delay);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
