/*
 * Drives a stomping trap. When the player enters its trigger, it rumbles, waits delay seconds,
 * then makes its body non-kinematic so physics moves it. After 2.8 seconds it freezes again, and
 * Update moves it back to its start position at 4 units per second, re-arming once it arrives.
 * Touching Ground shows poof for half a second. Sounds play only when GameMaster.isSoundOn is 0.
 */
using UnityEngine;
using System.Collections;

public class StompyScript : MonoBehaviour {
	private Vector3 originPos;
	public AudioClip rumbleS;
	public AudioClip stompS;
	public GameObject poof;
	public bool triggered;
	public bool movingUp;
	public float delay;
	public bool canTrigger = true;
	
	void Start () {
		originPos = transform.position;
	}

	void OnTriggerEnter2D(Collider2D other){
		// canTrigger is cleared at once, so staying in the trigger or re-entering it cannot start
		// a second drop.
		if(other.gameObject.tag == "Player" && canTrigger && !movingUp){
			canTrigger = false;
			triggered = true;
			StartCoroutine(Triggered());
		}
	}

	void Update(){
		if(movingUp){
			transform.position = Vector3.MoveTowards(transform.position, originPos, 4.0f*Time.deltaTime);
		}

		// Exact float match works because MoveTowards lands on the target; only the way back up
		// re-arms the trap, so it stays spent while it waits and drops.
		if(movingUp && transform.position.y == originPos.y){
			movingUp = false;
			canTrigger = true;
		}
	}

	void OnCollisionEnter2D(Collision2D other){
		if(other.gameObject.tag == "Ground"){
			poof.SetActive(true);
			StartCoroutine(DisablePoof());
			if(GameMaster.isSoundOn == 0){
				AudioSource.PlayClipAtPoint(stompS, transform.position);
			}
		}
	}

	IEnumerator Triggered(){
		if(triggered){
			if(GameMaster.isSoundOn == 0){
				AudioSource.PlayClipAtPoint(rumbleS, transform.position);
			}
			yield return new WaitForSeconds(delay);
			rigidbody2D.isKinematic = false;
			yield return new WaitForSeconds(2.8f);
			// Making the body kinematic again stops physics from moving it, so MoveTowards alone
			// carries it back up.
			rigidbody2D.isKinematic = true;
			movingUp = true;	
			if(GameMaster.isSoundOn == 0){
				AudioSource.PlayClipAtPoint(rumbleS, transform.position);
			}
		}
	}

	IEnumerator DisablePoof(){
		yield return new WaitForSeconds(0.5f);
		poof.SetActive(false);
	}
}
