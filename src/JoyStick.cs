/*
 * Touch pad that sets isPressed in a frame when any active touch lies inside its GUITexture, and
 * clears it otherwise.
 */
using UnityEngine;

public class JoyStick : MonoBehaviour {
	
	public bool isPressed;
	
	// Update is called once per frame
	void Update () {

	isPressed = false;

	for (int i=0; i < Input.touchCount; i++)
	{
		Touch tc = Input.GetTouch(i);

		if (guiTexture.HitTest(tc.position))
		{
			
			isPressed = true;
			
		}   
		
		
	}

	}
}
