/*
 * Collects a coin on player contact, playing its effects and destroying it 0.4 s later.
 */
using UnityEngine;

public class CoinCollect : MonoBehaviour {

	Animator anim;
	public AudioClip pickupS;
	bool canCount=true;

	// Use this for initialization
	void Start () {
	anim=GetComponent<Animator>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D (Collider2D other) {
	if (other.gameObject.tag=="Player") {

			if (GameMaster.isSoundOn==0) {
				AudioSource.PlayClipAtPoint(pickupS, transform.position);
			}
			anim.SetTrigger("Pickup");
			Destroy(gameObject,0.4f);
			// Repeat touches during those 0.4 s still play the effects, but only the first adds to
			// the count.
			if (canCount) {
			canCount=false;
			CoinCount.actualCoins+=1;
			}
		}
	}
}
