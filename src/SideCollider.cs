/*
 * Trigger sensor whose role flags choose what it reports. Any Ground entry sets hitSomething, and
 * a Player entering a killbox or staying in a detector sets hitPlayer. A Ground exit from a
 * grounder sets notGrounded. The only reset in this class is a detector clearing hitPlayer when
 * the player leaves.
 */
using UnityEngine;

public class SideCollider : MonoBehaviour {
	
	public bool hitSomething, hitPlayer, notGrounded, isKillbox, isGrounder, isDetector;
	
	void Start () {
	
	}
	
	void Update () {
	
	}
	
	//Collision
	
	void OnTriggerEnter2D (Collider2D other) {
		
		if (other.gameObject.tag == "Ground") {
		
			hitSomething = true;
		}
		
		if (other.gameObject.tag == "Player" && isKillbox ) {
			
			hitPlayer = true;
		}
		
		
		
	}
	
	
	void OnTriggerExit2D (Collider2D other) {
		
		if (other.gameObject.tag == "Ground" && isGrounder) {
			
			notGrounded = true;
		}
		
		if (other.gameObject.tag == "Player" && isDetector) {
			
			hitPlayer = false;
		}
	}
	
	void OnTriggerStay2D (Collider2D other) {
		
		if (other.gameObject.tag == "Player" && isDetector) {
			
			hitPlayer = true;
		}
	}
	
}
