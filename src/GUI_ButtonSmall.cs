/*
 * A clickable GUI button: each Update clears isPressed, then sets it when the mouse button is
 * released over it, so readers see it true for one frame. Sound and music buttons also mirror
 * GameMaster's flags into their texture and PlayerPrefs every frame.
 */
using UnityEngine;

public class GUI_ButtonSmall : MonoBehaviour {
	
	public bool isPressed;
	Animator anim;
	public bool smallButton;
	public bool bigButton;
	public bool verySmallButton;
	public bool veryBig;
	public AudioClip buttonS;

	public bool isSFX;
	public bool isMusic;
	public Texture2D isOn;
	public Texture2D isOff;
	GUITexture guiti;

	void Start () {
		anim=GetComponent<Animator>();
		if (isSFX || isMusic) {
			guiti=GetComponent<GUITexture>();
		}
	}
	
	void Update () {
		isPressed=false;
		int count = Input.touchCount;



		if (isSFX) {
			// 0 means on: the on texture shows and 0 is saved.
			if (GameMaster.isSoundOn==0){
				guiti.texture=isOn;
				PlayerPrefs.SetInt("SoundOn", 0);
			}
			else {
				guiti.texture=isOff;
				PlayerPrefs.SetInt("SoundOn", 1);
			}
		}

		if (isMusic) {
			if (GameMaster.isMusicOn==0){
				guiti.texture=isOn;
				PlayerPrefs.SetInt("MusicOn",0);
			}
			else {
				guiti.texture=isOff;
				PlayerPrefs.SetInt("MusicOn",1);
			}
		}





		for(int i=0; i < count; i++) 
		{
			Touch touch = Input.GetTouch(i);

		}
		if (guiTexture.HitTest(Input.mousePosition) && Input.GetButtonUp("Fire1"))
		{
			isPressed=true;

				if (GameMaster.isSoundOn==0) {
			audio.clip=buttonS;
			audio.Play();
			}
			// Only bigButton, smallButton and veryBig have animation triggers; if more than one is
			// set, each fires.
			if (bigButton) {
			anim.SetTrigger("Big");
					}
				if (smallButton) {
			anim.SetTrigger("Small");
					}
					if (veryBig) {
			anim.SetTrigger("VBig");
				}
			}
		}
	}
