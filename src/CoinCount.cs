using UnityEngine;

/// <summary>
/// Static collected/total counters shared by the coin scripts and the end screen.
/// </summary>
public class CoinCount : MonoBehaviour {

	public static int totalCoins;
	public static int actualCoins;
	GUIText texti;
	Object[] coins;

	/// <summary>
	/// Reset in Awake so chest Start calls that add to totalCoins come after the reset.
	/// </summary>
	void Awake () {
		totalCoins=0;
		actualCoins=0;
	}
	// Use this for initialization
	void Start () {
		texti=GetComponent<GUIText>();
		// Only active objects are found, so coins hidden inside chests are counted by ChestScript
		// instead.
		coins=GameObject.FindGameObjectsWithTag("Coin");

		foreach (Object coin in coins) {
			totalCoins+=1;
		}
	}
	
	// Update is called once per frame
	void Update () {
		texti.text=actualCoins+" / "+totalCoins;
	}
}
