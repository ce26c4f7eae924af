using UnityEngine;
using System.Collections;

/// <summary>
/// Removes its own object three seconds after start.
/// </summary>
public class LaterDestroy : MonoBehaviour {

	// Use this for initialization
	IEnumerator Start () {
		yield return new WaitForSeconds (3f);
		Destroy (this.gameObject);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
