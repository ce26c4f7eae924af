/*
 * Ties a door to the wave state. Each physics step it opens the door when a wave starts and closes
 * it when the wave ends, and canOpen makes each change run once per wave. Opening hides the field
 * object and shows it again 2.5 s later.
 */
using UnityEngine;

public class DoorControler : MonoBehaviour {

	public GameObject eField; // Esc Field
	public Renderer doorHolder;
    
    private WaveHandler wHandler;
    protected Animator anim;
	private bool canOpen = true;

	// Use this for initialization
	void Start () {
		wHandler = GameObject.FindGameObjectWithTag("WaveHandler").GetComponent<WaveHandler>();
		anim = gameObject.GetComponent<Animator>();
		Color c = doorHolder.material.GetColor("_TintColor");
		c.a = 1;
		doorHolder.material.SetColor("_TintColor",c);
	}
	
	void FixedUpdate () {

		if (wHandler != null){

			if(canOpen && wHandler.WaveStarted){
				OpenDoor();
			}else if(!canOpen && !wHandler.WaveStarted){
				CloseDoor();
			}
		}
	}

	public void OpenDoor(){
		canOpen = false;
		eField.SetActive(false);
		anim.SetBool("opening",true);
		Invoke ("ActivateField", 2.5f);
	}

	public void CloseDoor(){
		canOpen = true;
		eField.SetActive(false);
		anim.SetBool("opening",false);
		
	}

	void ActivateField(){
		eField.SetActive(true);
	}
}
