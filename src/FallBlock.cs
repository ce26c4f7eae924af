/*
 * A block that rattles when the player lands on it, then falls, disappears and respawns in place:
 * Falling runs the whole cycle, and canTrigger blocks a new one until it ends.
 */
using UnityEngine;
using System.Collections;

public class FallBlock : MonoBehaviour {

	Vector3 originPos;
	Animator anim;
	public float waitBeforeFalling;
	public float dieTimer;
	bool canTrigger=true;
	public AudioClip rumbleS;

	// Use this for initialization
	void Start () {
		originPos=transform.position;
		anim=GetComponent<Animator>();
	}

	void OnCollisionEnter2D (Collision2D other)	{
		if (other.gameObject.tag == "Player" && canTrigger)
		{
		canTrigger=false;
		anim.SetBool("Rattle",true);
		StartCoroutine(Falling());
					if (GameMaster.isSoundOn==0) {
			AudioSource.PlayClipAtPoint(rumbleS, transform.position);
			}
		}
	
	}

	IEnumerator Falling() {
		yield return new WaitForSeconds(waitBeforeFalling);
		rigidbody2D.isKinematic=false;
		anim.SetBool("Rattle",false);
		yield return new WaitForSeconds(dieTimer);
		anim.SetTrigger("Die");
		yield return new WaitForSeconds(0.5f);
		// Made kinematic again before the move back so that physics holds it at originPos; with
		// waitBeforeFalling 1 and dieTimer 2, it re-arms 3.7 s after contact.
		rigidbody2D.isKinematic=true;
		transform.position=originPos;
		yield return new WaitForSeconds(0.2f);
		anim.SetTrigger("Spawn");
		canTrigger=true;

	}
}
