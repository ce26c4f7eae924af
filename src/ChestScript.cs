/*
 * A chest that opens once when the player enters its trigger: the lid turns dynamic and is flung
 * with random force and spin, a poof shows, and the coins inside are activated.
 */
using UnityEngine;

public class ChestScript : MonoBehaviour {


	public GameObject chestTop;
	public GameObject poof;
	BoxCollider2D boxCol;
	public int nrOfCoinsInside;
	public GameObject[] coins;
	public AudioClip openS;


	void Awake () {

	}

	// Use this for initialization
	void Start () {
		boxCol=GetComponent<BoxCollider2D>();
		// CoinCount.Awake zeroes this total, and every Awake in the scene runs before any Start,
		// so this addition survives.
		CoinCount.totalCoins+=coins.Length;
	}

	void CountCoins () {




	}
	// Update is called once per frame
	void Update () {

	
	}

	void OnTriggerEnter2D (Collider2D other) {
		if (other.gameObject.tag == "Player") {
						if (GameMaster.isSoundOn==0) {
				AudioSource.PlayClipAtPoint(openS, transform.position);
			}
			boxCol.enabled=false;
			poof.SetActive(true);
			chestTop.rigidbody2D.isKinematic=false;
			chestTop.rigidbody2D.AddForce(Vector2.up*Random.Range(450,600));
			chestTop.rigidbody2D.AddForce(Vector2.right*Random.Range(-200,200));
			chestTop.rigidbody2D.AddTorque(Random.Range(120f,260f));
			foreach (GameObject coin in coins) {
				coin.SetActive(true);
			}
		}
	}
}
