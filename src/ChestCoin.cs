/*
 * Launches a coin with a random sideways and upward push on start, keeping its box collider off
 * for 0.6 s so it cannot be picked up at once.
 */
using UnityEngine;
using System.Collections;

public class ChestCoin : MonoBehaviour {


	BoxCollider2D boxi;

	void Start () {
		boxi=GetComponent<BoxCollider2D>();
		boxi.enabled=false;
		rigidbody2D.AddForce(Vector2.right*Random.Range(-300f,300f));
		rigidbody2D.AddForce(Vector2.up*Random.Range(340f,500f));
		StartCoroutine(PickupGo());
	
	}

	IEnumerator PickupGo() {
		yield return new WaitForSeconds(0.6f);
		boxi.enabled=true;
	}

}
