/*
 * Patrols an enemy by moving it walkSpeed units per second along x, the sign of walkSpeed giving
 * direction. Update moves it and flips the sprite to match the direction. It reverses on a side
 * hit or, for ground units, at a ledge, and dies when its kill box reports the player while
 * TK_Controlls.canGetHit is true. FixedUpdate supplies the grounded flag.
 */
using UnityEngine;
using System.Collections;

public class EnemyAI : MonoBehaviour {

	public SideCollider killBox;
	public GameObject killer;
	public Transform groundCheck;
	public bool grounded;
	public LayerMask whatIsGround;
	public SideCollider rCol;
	public GameObject poof;
	SpriteRenderer spriti;
	public float walkSpeed;
	public bool startLeft;
	Animator anim;
	BoxCollider2D boxCol;
	public bool isGroundUnit;

	float groundRadius = 0.2f;
	public bool facingRight=true;
	bool canFlip=true;

	// Use this for initialization
	void Start () {
		anim=GetComponent<Animator>();
		boxCol=GetComponent<BoxCollider2D>();
		spriti=GetComponent<SpriteRenderer>();

		if (startLeft) {
			// Negating the speed is enough: Update's first frame sees a negative move and flips
			// the sprite.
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

		if (killBox.hitPlayer && TK_Controlls.canGetHit) {
			killBox.hitPlayer=false;
			rigidbody2D.fixedAngle=false;
			killer.SetActive(false);
			poof.SetActive(true);
			spriti.enabled=false;
			Destroy(killBox);
			walkSpeed=0;
			StartCoroutine(Dead());		
		}

		else if (killBox.hitPlayer && !TK_Controlls.canGetHit) {
			killBox.hitPlayer=false;
		}

		// canFlip stops this from reversing every frame while off the ground; the reversal causes
		// a Flip on the next frame, and that Flip's FlipOn re-arms canFlip 0.2 s later.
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

	IEnumerator Dead() {
		yield return new WaitForSeconds(0.3f);
		boxCol.enabled=false;
		Destroy(gameObject,0.2f);
	}
	
	IEnumerator FlipOn() {
		yield return new WaitForSeconds(0.2f);
		canFlip=true;
	}
}
