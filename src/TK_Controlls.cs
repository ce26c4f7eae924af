/*
 * Player controller that combines keyboard flags set in Update with the on-screen JoyStick pads
 * read in FixedUpdate. FixedUpdate samples the ground, moves the player horizontally through the
 * transform, and turns a fresh jump or stomp press into a one-shot request that the next Update
 * turns into a velocity change. Trigger contacts handle bounces, enemy deaths, respawning at the
 * last checkpoint, the stage exit and water. The static canGetHit, shared with HUDScript, gates
 * both input and damage. Deaths lower LifeCount.lifesLeft, the exit raises HUDScript.stageEnd, and
 * HUDScript's extra life arrives through giveExtraLife.
 */
using UnityEngine;
using System.Collections;

public class TK_Controlls : MonoBehaviour {
	
	
	public float maxSpeed = 10f;
	public bool facingRight = true;
	
	/// <summary>
	/// Starts at the player's placement in the scene and moves to each checkpoint touched; Respawn
	/// and ExtraSpawn return the player here.
	/// </summary>
	private Vector3 spawnPoint;
	
	//Die
	public static bool canGetHit = true;
	private Animator anim;

	public GameObject corpse;
	
	
	//Movement Controlls
	public JoyStick butLeft, butRight, butDown, butUp;
	
	
	//New Horizontal Movement
	public float speed = 20;
	
	//Jump
	public bool jumpisPressed, stompisPressed;
	public bool swimming;
	public GameObject poof;
	/// <summary>
	/// One-shot requests set in FixedUpdate and cleared at the end of the next Update.
	/// </summary>
	private bool doStump, doJump, enemyHit;
	private SpriteRenderer spriti;
	
	//Bool for Jump
	public bool grounded;
	public Transform groundCheck;
	private float groundRadius = 0.2f;
	public LayerMask whatIsGround;
	public float jumpForce = 700f;
	
	//Speed
	public float actualSpeed;
	

	//Double jump
	public bool doubleJump;
	
	//Animation
	private bool canStop;
	
	
	
	
	//Checkpoints
	
	public static bool giveExtraLife;
	
	public CheckpointS spawn1, spawn2, spawn3,spawn4,spawn5,spawn6;
	
	
	//Sound
	
	public AudioClip jumpS, dieS, waterS, exitS, enemyS;
	
	#region BUTTON SHIT
	/// <summary>
	/// Held state of the keyboard keys, tracked from key-down and key-up events so that FixedUpdate
	/// can read it.
	/// </summary>
	public bool leftDown, rightDown, jumpDown;
	#endregion
	
	private bool canExit = true;
	
	void Start () {
		
		#region BUTTON SHIT
		anim = GetComponent<Animator>();
		spriti = GetComponent<SpriteRenderer>();
		spawnPoint = transform.position;
		#endregion
		

		// canGetHit is static and outlives scene loads, and a death or stage end leaves it false,
		// so each stage load sets it true again.
		canGetHit = true;
	}
	
	void Update () {
		#region BUTTON SHIT
		
		if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow)) {
			
			leftDown = true;
		}
		
		if (Input.GetKeyUp(KeyCode.A) || Input.GetKeyUp(KeyCode.LeftArrow)) {
			
			leftDown = false;
			
		}
		
		if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow)) {
			
			rightDown = true;
		}
		
		if (Input.GetKeyUp(KeyCode.D) || Input.GetKeyUp(KeyCode.RightArrow)) {
			
			rightDown = false;
			
		}
		
		if (Input.GetKeyDown(KeyCode.W) || Input.GetKeyDown(KeyCode.UpArrow) || Input.GetKeyDown(KeyCode.Space)) {
			
			jumpDown = true;
		}
		
		if (Input.GetKeyUp(KeyCode.W) || Input.GetKeyUp(KeyCode.UpArrow) || Input.GetKeyUp(KeyCode.Space)) {
			
			jumpDown = false;
			
		}
		#endregion
		
		#region CHECKPOINT AND EXTRALIFE SHIT
		
		// Set by HUDScript when a life is restored, and used only once.
		if (giveExtraLife) {
			
			giveExtraLife = false;
			StartCoroutine(ExtraSpawn());
			
		}
		#endregion
		
		#region JUMP SHIT
		if (grounded) {
			
			anim.SetInteger("Flip", 0);
		}
			
		// Jumping is allowed on the ground or while the double jump is unspent. doJump lives from
		// the FixedUpdate that sets it to the next Update.
		if (grounded || !doubleJump) {
			

			if (doJump && !swimming) {

				anim.SetBool("Ground", false);
				// Horizontal velocity is zeroed because horizontal movement goes through the
				// transform, not the rigidbody.
				rigidbody2D.velocity = new Vector2 (0, jumpForce);
					
				if (GameMaster.isSoundOn == 0) {
					AudioSource.PlayClipAtPoint(jumpS, transform.position);	
				}
			}
			

		}
		
		// An airborne jump sets doubleJump to true, which blocks further jumps until FixedUpdate
		// detects ground. Trace: after a ground jump doubleJump stays false; an air jump turns it
		// true; a third press in the air does nothing.
		if (!doubleJump && !grounded && doJump) {
			
			doubleJump = true;
			
		}
		
		
		if (!doubleJump && !grounded && doStump) {
			
			
			// The stomp sends the player down at twice jumpForce. It works only while airborne
			// with the double jump unspent, and it does not spend the double jump.
			rigidbody2D.velocity = new Vector2 (0, jumpForce * 2 * -1);
			
		}

		// Jump and stomp requests are used once, by the first Update after the physics step that
		// made them.
		doJump=false;
		doStump = false;
		#endregion
	}

	
	
	void FixedUpdate () {

		//Jump Fissle
		
		grounded = Physics2D.OverlapCircle (groundCheck.position, groundRadius, whatIsGround);
		anim.SetBool("Ground", grounded);
		
		if (grounded) {
	
			doubleJump = false;
			
			
		}	else {

		}

		
		
		// Both directions may be held at once; the right check runs second, so its value wins.
		float moveX = 0f;
		
		
		//New Button Controlls Test
		
		#region ButtonShit
		
		if ((leftDown || butLeft.isPressed) && canGetHit) {
			
			moveX = speed * -1;
			canStop = true;
			// Nothing in this class lowers actualSpeed; it grows by 1 per physics step while a
			// direction is held.
			actualSpeed += 1;
		}
		
		if ((rightDown || butRight.isPressed) && canGetHit) {
			
			moveX = speed;
			canStop = true;
			actualSpeed += 1;
			
		}
		
	

		
		
		// jumpisPressed makes the jump edge-triggered: holding the button yields one request, and
		// a new one needs the button released first.
		if ((jumpDown || butUp.isPressed) && !jumpisPressed && canGetHit) {
			
			jumpisPressed = true;
			doJump = true;
		}
		
		if (!jumpDown && !butUp.isPressed) {
			
			jumpisPressed = false;
			
		}
		// The down pad stomps once per press, as the jump does.
		if (butDown.isPressed && !stompisPressed && canGetHit) {
			stompisPressed = true;
			doStump = true;
		}
		if (!butDown.isPressed) {
			stompisPressed = false;
		}
		#endregion
		
		
		
		//Swimming and Pressing Jump
		
		if (swimming && jumpisPressed) {
			
			// Holding jump while swimming sets an upward speed of 4 on every physics step.
			rigidbody2D.velocity = new Vector2 (0, 4);
			
		}
		
		
		#region ANIMATION SHIT
		anim.SetBool("Swimming", swimming);

		// moveX is applied to the transform just below, scaled by deltaTime, which in FixedUpdate
		// is the physics step. Speed 20 at a 0.02 s step moves 0.4 units.
		anim.SetFloat("Speed", Mathf.Abs (moveX));
		#endregion
		
		
		#region MOVEMENT SHIT
		//Horizontal Movement
		transform.position += new Vector3(moveX*Time.deltaTime, 0, 0);


		
		// Facing follows the last nonzero direction; zero input keeps the current facing.
		if (moveX>0 && !facingRight) {
			
			Flip ();
			
		}	else if (moveX<0 && facingRight) {
			
			Flip ();
		}
		#endregion
	}
	
	void Flip () {
		
		facingRight = !facingRight;
		Vector3 theScale = transform.localScale;
		theScale.x *= -1;
		transform.localScale = theScale;
		
	}
	
	
	#region SWIMMING SHIT
	
	/// <summary>
	/// Every physics step of water contact lowers gravity and mass; OnTriggerExit2D restores both
	/// to 1.
	/// </summary>
	void OnTriggerStay2D (Collider2D other) {
		
		if (other.gameObject.tag == "Water") {
			
			swimming = true;
			rigidbody2D.gravityScale = 0.2f;
			rigidbody2D.mass = 0.6f;
		}
		
		
	}
	
	
	void OnTriggerExit2D (Collider2D other) {
		
		if (other.gameObject.tag == "Water") {
			
			swimming = false;
			
			// Leaving water restores the normal draw order and launches the player upward at 15.
			this.spriti.sortingOrder = 0;
			rigidbody2D.gravityScale = 1;
			rigidbody2D.mass = 1f;
			rigidbody2D.velocity = new Vector2 (0, 15);
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(waterS, transform.position);
			}
		}
	}
	
	#endregion
	
	void OnCollisionEnter2D (Collision2D other) {
		
	}
	
	void OnTriggerEnter2D (Collider2D other) {
		
		// KillBox contact bounces the player: a small lift of 5 in water, otherwise a jumpForce
		// launch with the flip animation, which StopFlip resets after 0.2 s.
		if (other.gameObject.tag == "KillBox") {
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(enemyS, transform.position);
			}
			
			if (swimming) {
				
				rigidbody2D.velocity = new Vector2 ( 0, 5);
				StartCoroutine(StopFlip());
				
				
			} else {
				
				rigidbody2D.velocity = new Vector2 ( 0, jumpForce);
				anim.SetInteger("Flip", 1);
				StartCoroutine(StopFlip());
			}
			
		}
		
		//If timmy dies
		
		if (other.gameObject.tag == "Enemy" && canGetHit) {
			
			// canGetHit limits this to one hit per life and also blocks input until Respawn sets
			// it again. With 3 lives a hit leaves 2 and respawns. A hit that leaves 0 skips
			// Respawn, and HUDScript's Update sees lifesLeft at 0 and opens game over.
			spriti.enabled = false;
			
			Instantiate(corpse, transform.position, Quaternion.identity);
			
			LifeCount.lifesLeft --;
			
			canGetHit = false;
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(dieS, transform.position);
			}
			
			if (LifeCount.lifesLeft >= 1) {
				
			StartCoroutine(Respawn());
			}
			
		}
		
		if (other.gameObject.tag == "Exit" && canExit) {
			
			// canExit lets the exit fire once per stage load.
			canExit = false;
			
			HUDScript.stageEnd = true;
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(exitS, transform.position);
			}
			
		}
		
		
		
		if (other.gameObject.tag == "Spawn1") {
			
			// Each checkpoint tag moves spawnPoint to that trigger, activates its matching
			// CheckpointS and deactivates the other five.
			spawnPoint = other.transform.position;
			
			spawn1.SpawnActivate();
			spawn2.SpawnDeactivate();
			spawn3.SpawnDeactivate();
			spawn4.SpawnDeactivate();
			spawn5.SpawnDeactivate();
			spawn6.SpawnDeactivate();
		}
		
		if (other.gameObject.tag == "Spawn2") {
			
			spawnPoint = other.transform.position;
			
			spawn2.SpawnActivate();
			spawn1.SpawnDeactivate();
			spawn3.SpawnDeactivate();
			spawn4.SpawnDeactivate();
			spawn5.SpawnDeactivate();
			spawn6.SpawnDeactivate();	
		}
		
		if (other.gameObject.tag == "Spawn3") {
			
			spawnPoint = other.transform.position;
			
			spawn3.SpawnActivate();
			spawn2.SpawnDeactivate();
			spawn1.SpawnDeactivate();
			spawn4.SpawnDeactivate();
			spawn5.SpawnDeactivate();
			spawn6.SpawnDeactivate();
		}
		
		if (other.gameObject.tag == "Spawn4") {
			
			spawnPoint = other.transform.position;
			
			spawn4.SpawnActivate();
			spawn2.SpawnDeactivate();
			spawn3.SpawnDeactivate();
			spawn1.SpawnDeactivate();
			spawn5.SpawnDeactivate();
			spawn6.SpawnDeactivate();
		}
		
		
		
		if (other.gameObject.tag == "Spawn5") {
			
			spawnPoint = other.transform.position;
			
			spawn5.SpawnActivate();
			spawn2.SpawnDeactivate();
			spawn1.SpawnDeactivate();
			spawn4.SpawnDeactivate();
			spawn3.SpawnDeactivate();
			spawn6.SpawnDeactivate();
		}
		
		
		if (other.gameObject.tag == "Spawn6") {
			
			spawnPoint = other.transform.position;
			
			spawn6.SpawnActivate();
			spawn2.SpawnDeactivate();
			spawn1.SpawnDeactivate();
			spawn4.SpawnDeactivate();
			spawn3.SpawnDeactivate();
			spawn5.SpawnDeactivate();
		}
		
		
		if (other.gameObject.tag == "Water") {
			
			
			StartCoroutine(WaterSlow());
			// Drawn behind other sprites while in water, until OnTriggerExit2D sets the order back
			// to 0.
			spriti.sortingOrder = -7;
			
			
			if (GameMaster.isSoundOn == 0) {
				AudioSource.PlayClipAtPoint(waterS, transform.position);
			}
			
		}
	}
	
	#region AnimFlip
	
	
	
	IEnumerator StopFlip() {
		
		yield return new WaitForSeconds(0.2f);
		anim.SetInteger("Flip", 0);
		
	}
	
	#endregion
	
	/// <summary>
	/// 0.2 s after entering water, the player's motion is replaced by a slight upward drift of 0.1.
	/// </summary>
	IEnumerator WaterSlow() {
		
		yield return new WaitForSeconds(0.2f);
		
		rigidbody2D.velocity = new Vector2 (0f, 0.1f);
		
		
	}
	
	/// <summary>
	/// Keeps the player hidden for 1.4 s, then moves it to spawnPoint and shows it. canGetHit stays
	/// false one more second, so input and damage resume 2.4 s after the hit.
	/// </summary>
	IEnumerator Respawn() {
		
		yield return new WaitForSeconds(1.4f);
		
		transform.position = spawnPoint;
		spriti.enabled = true;
		
		yield return new WaitForSeconds(1f);
		
		canGetHit = true;
	}
	
	
	/// <summary>
	/// Same as Respawn but with a 1 s first wait, for a life restored by HUDScript.
	/// </summary>
	IEnumerator ExtraSpawn() {
		
		yield return new WaitForSeconds(1f);
		
		transform.position = spawnPoint;
		spriti.enabled = true;
		
		yield return new WaitForSeconds(1f);
		
		canGetHit = true;
	}
	
	
}
