using UnityEngine;

/// <summary>
/// Has only two texture fields; its event methods are empty.
/// </summary>
public class ButtonChangeTexture : MonoBehaviour {

	public Texture2D stateOn;
	public Texture2D stateOff;
	

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
