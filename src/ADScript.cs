using UnityEngine;

/// <summary>
/// Opens a fixed page when the left button is released over this object's GUITexture.
/// </summary>
public class ADScript : MonoBehaviour {

	// Update is called once per frame
	void Update () {
		if (guiTexture.HitTest(Input.mousePosition) && Input.GetButtonUp("Fire1")) {
			string adurl="http://promo.example/more-games";
			Application.OpenURL(adurl);
		}
	}
}
