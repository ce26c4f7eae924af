using UnityEngine;

public class DeathCount : MonoBehaviour {

	GUIText guit;
	/// <summary>
	/// Deaths shown are 3 minus LifeCount.lifesLeft.
	/// </summary>
	int lifes=3;

	// Use this for initialization
	void Start () {
		guit=GetComponent<GUIText>();
	}
	
	// Update is called once per frame
	void Update () {
	guit.text=(lifes-LifeCount.lifesLeft)+"";
	}
}
