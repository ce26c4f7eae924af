/*
 * Shows or hides a checkpoint flag; activation plays its sound once, only while
 * GameMaster.isSoundOn is 0, until SpawnDeactivate re-arms canSound.
 */
using UnityEngine;

public class CheckpointS : MonoBehaviour {
	public GameObject flag;
	bool canSound=true;
	bool sActive;
	bool sInactive;
	public AudioClip activateS;

	public void SpawnActivate() {

		flag.SetActive(true);


		if (GameMaster.isSoundOn == 0 && canSound) {
			canSound = false;
		AudioSource.PlayClipAtPoint(activateS, transform.position);
		}
	}

	public void SpawnDeactivate() {
		canSound = true;
		flag.SetActive(false);

	}
}
