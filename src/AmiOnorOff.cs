using UnityEngine;

/// <summary>
/// Has no behaviour; both event methods are empty.
/// </summary>
public class AmiOnorOff : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
