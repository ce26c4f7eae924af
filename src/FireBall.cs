/*
 * A projectile that moves speed units per second along x. On touching the player or ground, it
 * stops, hides, shows its fire effect and destroys itself 1.5 s later.
 */
using UnityEngine;
using System.Collections;

public class FireBall : MonoBehaviour {

	public GameObject fireFX;
	public GameObject startPoof;
	public float speed;
	public AudioClip spawnS;
	public AudioClip destroyS;
	SpriteRenderer spriti;
	BoxCollider2D boxCol;

	// Use this for initialization
	void Start () {
		spriti=GetComponent<SpriteRenderer>();
		boxCol=GetComponent<BoxCollider2D>();

		if (GameMaster.isSoundOn==0) {
			audio.clip=spawnS;
			audio.Play();
		}
	}
	
	// Update is called once per frame
	void Update () {
		float move = speed * Time.deltaTime;
		transform.position += new Vector3(move,0,0);
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag=="Player" || other.gameObject.tag=="Ground") {
			fireFX.SetActive(true);
				if (GameMaster.isSoundOn==0) {
			// Play restarts the single AudioSource with this clip, cutting off a spawn sound that
			// is still playing.
			audio.clip=destroyS;
			audio.Play();
				}
			StartCoroutine(BoxCol());
			spriti.enabled=false;
			Destroy(gameObject, 1.5f);
			speed=0;
		}
	}

	IEnumerator BoxCol() {
		yield return new WaitForSeconds(0.1f);
		boxCol.enabled=false;
	}
}
