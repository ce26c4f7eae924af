/*
 * A two-state toggle shown by which of two sprites is active, with sprite1 meaning checked.
 * ToggleTo changes only the visuals and sends no event. A click reports the current state without
 * changing it, so the callback decides whether to flip it.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UISpriteToggle : MonoBehaviour
{
	public delegate void ToggleEvent(UISpriteToggle toggle, bool isChecked);
	protected ToggleEvent onToggleEvent;

	public UISprite sprite1;
	public UISprite sprite2;

	public void Init(ToggleEvent callback, bool initialState=true){
		onToggleEvent = callback;
		ToggleTo(initialState);
	}

	public void ToggleTo(bool isChecked){
		if(isChecked){
			sprite1.gameObject.SetActive(true);
			sprite2.gameObject.SetActive(false);
		}else{
			sprite1.gameObject.SetActive(false);
			sprite2.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Numeric form of ToggleTo: 1 shows sprite1 and 2 shows sprite2, and any other value changes
	/// nothing.
	/// </summary>
	public void ToggleTo(int spriteNum){
		switch(spriteNum){
		case 1:
			sprite1.gameObject.SetActive(true);
			sprite2.gameObject.SetActive(false);
			break;

		case 2 :
			sprite1.gameObject.SetActive(false);
			sprite2.gameObject.SetActive(true);
			break;
		}
	}

	public void OnClick(){
		if(onToggleEvent != null){
			// This reports the state from before the click, so a callback that calls ToggleTo with
			// the opposite value flips the toggle.
			onToggleEvent(this, sprite1.gameObject.active);
		}
	}
}
