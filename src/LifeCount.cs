/*
 * Resets the shared life count to 3 when the stage starts and shows it on its GUIText every frame,
 * for example as x2.
 */
using UnityEngine;

public class LifeCount : MonoBehaviour {
	
	public static int lifesLeft;
	
	private GUIText guit;
	
	void Start () {
		
		guit = GetComponent<GUIText>();
		
		lifesLeft = 3;
	}
	
	
	void Update () {
	
		guit.text = "x" + lifesLeft;
	}
}
