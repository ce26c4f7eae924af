using UnityEngine;

public class FinalCoins : MonoBehaviour {

	GUIText guit;
	
	// Use this for initialization
	void Start () {
	guit=GetComponent<GUIText>();
	}
	
	// Update is called once per frame
	void Update () {
		// Collected over total, using the same counters as CoinCount.
		guit.text=CoinCount.actualCoins+" / "+CoinCount.totalCoins;
	}
	

}
