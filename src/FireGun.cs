/*
 * Fires a fireball with a poof every delay seconds, starting after delay, but only while the
 * player stays in its trigger; with delay 2, it tries at 2, 4 and 6 s.
 */
using UnityEngine;

public class FireGun : MonoBehaviour {

	public Transform spawnPoint;
	public GameObject fireBall;
	public GameObject poof;

	public float delay;
	Animator anim;
	public bool isActive;

	// Use this for initialization
	void Start () {
		anim=GetComponent<Animator>();
		InvokeRepeating("Fire", delay, delay);
	}

	void OnTriggerStay2D (Collider2D other) {
		if (other.gameObject.tag=="Player") {
			isActive=true;
		}
	}

	void OnTriggerExit2D (Collider2D other) {
		if (other.gameObject.tag=="Player") {
			isActive=false;
		}
	}

	void Fire() {
		if (isActive) {
			anim.SetTrigger("Shoot");
			Instantiate(poof, spawnPoint.position, Quaternion.identity);
			Instantiate(fireBall, spawnPoint.position, Quaternion.identity);
		}
	}
}
