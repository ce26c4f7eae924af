using UnityEngine;
using System.Collections;

public class TutSign : MonoBehaviour {
	public GameObject bubble;
	public GameObject contents;

	void Start () {
		
	}

	void OnTriggerEnter2D(Collider2D other){
		if(other.gameObject.tag == "Player"){
			// The bubble shows at once and its contents 0.3 seconds later.
			bubble.SetActive(true);
			StartCoroutine(ContentPop());
		}
	}

	/// <summary>
	/// Leaving hides both; a pending ContentPop then leaves the contents hidden with the bubble.
	/// </summary>
	void OnTriggerExit2D(Collider2D other){
		if(other.gameObject.tag == "Player"){
			contents.SetActive(false);
			bubble.SetActive(false);
		}
	}

	IEnumerator ContentPop(){
		yield return new WaitForSeconds(0.3f);
		if(bubble.activeSelf){
			contents.SetActive(true);
		}
	}

}
