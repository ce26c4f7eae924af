/*
 * Waits delay seconds after the scene starts, then has the GameMaster object switch to the main
 * menu.
 */
using UnityEngine;
using System.Collections;

public class Splashing : MonoBehaviour {
	private GameMaster gmObject;
	public float delay;

	void Awake(){
		gmObject = GameObject.Find("GameMaster").GetComponent<GameMaster>();
	}

	void Start () {
		StartCoroutine(GameStart());
	}

	IEnumerator GameStart(){
		yield return new WaitForSeconds(delay);
		gmObject.ToMainMenuNM();
	}
}
