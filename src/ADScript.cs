using UnityEngine;

/// <summary>
/// Opens a fixed page when the left button is released over this object's GUITexture.
/// </summary>
public class ADScript : MonoBehaviour {

	public const string moreGamesUrl = "http://promo.example/more-games";

	// Update is called once per frame
	void Update () {
		if (guiTexture.HitTest(Input.mousePosition) && Input.GetButtonUp("Fire1")) {
			Application.OpenURL(moreGamesUrl);
		}
	}
}
