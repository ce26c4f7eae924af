using UnityEngine;

/// <summary>
/// Pauses the game by setting timeScale to 0 while this screen exists.
/// </summary>
public class InterStitial : MonoBehaviour {

	public GUITexture closeButton;

	// Use this for initialization
	void Start () {
		Time.timeScale=0;
	}
	
	// Update is called once per frame
	void Update () {
		// Input is polled in Update, which still runs while time is stopped.
		if (closeButton.HitTest(Input.mousePosition) && Input.GetButtonUp("Fire1")){
			// Restored before Destroy so play goes on once the screen is gone.
			Time.timeScale=1;
			Destroy(gameObject);
		}
	}
}
