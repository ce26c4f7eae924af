using UnityEngine;

public class DisplayStars : MonoBehaviour {

	GUIText guit;

	// Use this for initialization
	void Start () {
		guit=GetComponent<GUIText>();
	}
	
	// Update is called once per frame
	void Update () {
		// Rewritten every frame, so changes to the static total show up at once.
		guit.text=GameMaster.totalStars+"";
	}
}
