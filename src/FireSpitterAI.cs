/*
 * Walks like a patrolling enemy and also spits fireballs. Update moves it walkSpeed units per
 * second along x, flips the sprite to the sign of the move, and reverses on a side hit or, for
 * ground units, at a ledge. It starts a shot when playerDetector reports the player. ContinueWalk
 * runs each shot, and canShoot paces them.
 */
using UnityEngine;
using System.Collections;

public class FireSpitterAI : MonoBehaviour {

	public SideCollider killBox;
	public GameObject killer;
	public Transform groundCheck;
	public bool grounded;
	public LayerMask whatIsGround;
	public SideCollider rCol;
	public GameObject poof;
	public SideCollider playerDetector;
	SpriteRenderer spriti;
	public float walkSpeed;
	public bool startLeft;
	Animator anim;
	BoxCollider2D boxCol;
	public bool isGroundUnit;
	public GameObject fireBallR;
	public GameObject fireBallL;
	public Transform spawnPos;

	float groundRadius = 0.2f;
	public bool facingRight=true;
	bool canShoot=true;
	bool canFlip=true;

	// Use this for initialization
	void Start () {
	anim=GetComponent<Animator>();
		boxCol=GetComponent<BoxCollider2D>();
		spriti=GetComponent<SpriteRenderer>();
	
	if (startLeft) {
			walkSpeed=walkSpeed*-1;
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	float move = walkSpeed * Time.deltaTime;
		transform.position += new Vector3(move,0,0);

		if (move >=0 && !facingRight) {
			Flip ();
		}
		
		
		else if (move<0 && facingRight) {
			Flip();
		}
		
		if (rCol.hitSomething && facingRight) {
			walkSpeed=walkSpeed*-1;
			rCol.hitSomething=false;
		}
		
		else if (rCol.hitSomething && !facingRight) {
			walkSpeed=walkSpeed*-1;
			rCol.hitSomething=false;
		}

		// No branch clears hitPlayer while canGetHit is false, so a pending hit takes effect once
		// canGetHit turns true.
		if (killBox.hitPlayer && TK_Controlls.canGetHit) {
			killBox.hitPlayer=false;
			anim.SetTrigger("Dead");
			rigidbody2D.fixedAngle=false;
			killer.SetActive(false);
			poof.SetActive(true);
			spriti.enabled=false;
			walkSpeed=0;
			// A dead spitter shoots no more.
			canShoot=false;
			
			StartCoroutine(Dead());		
		}

		// playerDetector.hitPlayer is not cleared here, so canShoot alone spaces repeated shots.
		if (playerDetector.hitPlayer && canShoot) {
			canShoot=false;
			Shoot();
		}

		// This follows the same ledge rule: canFlip is re-armed by FlipOn 0.2 s after the Flip
		// that this reversal causes.
		if (!grounded && canFlip && isGroundUnit) {
			walkSpeed=walkSpeed*-1;
			canFlip=false;
		}
		
		}

	void FixedUpdate() {
		grounded=Physics2D.OverlapCircle(groundCheck.position,groundRadius,whatIsGround);
	}

	void Flip () {
		facingRight=!facingRight;
		Vector3 theScale=transform.localScale;
		theScale.x*=-1;
		transform.localScale=theScale;
		StartCoroutine(FlipOn());
	}

	void Shoot() {
				StartCoroutine(ContinueWalk());
				}



		IEnumerator Dead() {
		yield return new WaitForSeconds(0.3f);
		Destroy(gameObject,0.2f);
	}

	IEnumerator ContinueWalk() {
		anim.SetBool("Shoot",true);
		yield return new WaitForSeconds(0.2f);
		// Spawns the right- or left-facing prefab by current facing; the whole cycle lasts 0.2 +
		// 0.5 + 2 = 2.7 s before canShoot is true again.
		if (facingRight) {
		Instantiate(fireBallR, spawnPos.position, Quaternion.identity);
		} else {
		Instantiate(fireBallL, spawnPos.position, Quaternion.identity);
		}
		yield return new WaitForSeconds(0.5f);
		anim.SetBool("Shoot",false);
		yield return new WaitForSeconds(2f);
		canShoot=true;
	}



	

	
	IEnumerator FlipOn() {
		yield return new WaitForSeconds(0.2f);
		canFlip=true;
	}
}
