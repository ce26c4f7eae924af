/*
 * A yes/no window: Init shows it, and each button hides it and reports 1 for yes or 2 for no.
 */
using UnityEngine;

public class RepeatTutorial : MonoBehaviour {

	public delegate void OnWindowEvent(int eventCode);
	public OnWindowEvent onWindowEvent;

	public void Init(OnWindowEvent callback){
		gameObject.SetActive(true);
		
		// Only the first callback is kept, and later Init calls reuse it.
		if(onWindowEvent == null){
			onWindowEvent = callback;
		}
	}

	public void OnClickYes(){
		gameObject.SetActive(false);
		onWindowEvent(1);
	}

	public void OnClickNo(){
		gameObject.SetActive(false);
		onWindowEvent(2);
	}
}
