/*
 * Picks the GUIText font by screen width: at least 1600, exactly 1280, or at most 1024; any other
 * width keeps the current font.
 */
using UnityEngine;

public class FontScaling : MonoBehaviour {

	GUIText guit;
	public Font[] fonts;


	// Use this for initialization
	void Start () {
		guit=GetComponent<GUIText>();

		if (Screen.width >=1600) {
			guit.font=fonts[0];
		}
		if (Screen.width ==1280) {
			guit.font=fonts[1];
		}
		if (Screen.width <=1024) {
			guit.font=fonts[2];
		}
	}
}
