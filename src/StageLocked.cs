/*
 * Sets its GUITexture to the locked or unlocked image, depending on the linked StButStars'
 * isLocked.
 */
using UnityEngine;
using System.Collections;

public class StageLocked : MonoBehaviour {
	public Texture2D texLocked;
	public Texture2D texUnlocked;
	public StButStars starbutts;
	private GUITexture texturi;
	
	void Awake () {
		texturi = GetComponent<GUITexture>();
	}

	void Start () {
		StartCoroutine(LockAndUnlock());
	}

	IEnumerator LockAndUnlock(){
		// The short wait lets StButStars.Start set isLocked first.
		yield return new WaitForSeconds(0.1f);
		if(starbutts.isLocked){
			texturi.texture = texLocked;
		}else{
			texturi.texture = texUnlocked;
		}
	}
}
