/*
 * Keeps a UI bar over a world object by mapping the object's position through the main camera's
 * viewport into the GUI camera's space on every LateUpdate. Follow starts tracking and a
 * countdown, and RefreshDuration restarts the countdown. When the countdown expires or the target
 * disappears, DestroyMe fades every child sprite out over half a second, and the fade callback
 * destroys the bar. Awake expects cameras tagged "GUICamera" and "MainCamera".
 */
using UnityEngine;

public class FloatingBar : MonoBehaviour {

	public UISprite fill_Bar;
	public float duration;

	public Vector3 offset;

	private float currentDuration;
	private Vector3 pos;
	private Transform target;
	private Camera worldCamera;
    private Camera guiCamera;
	private bool followTarget;

	private Transform myTransform;

	private void Awake(){
		myTransform = transform;
		guiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
		worldCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
	}

	void FixedUpdate(){
		currentDuration -= Time.fixedDeltaTime;
		if(currentDuration <= 0 && followTarget){
			currentDuration = 100f;
			DestroyMe();
		}
	}

	void LateUpdate () {
		if(followTarget){
			Following();
		}
	}

	private void Following(){
		if(target == null){
			DestroyMe();
			return;
		}

        pos = worldCamera.WorldToViewportPoint(target.position);
        pos = guiCamera.ViewportToWorldPoint(pos);
        // Setting z to zero flattens the point onto the GUI plane, so distance from the world
        // camera does not push the bar in depth.
        pos.z = 0;
        myTransform.position = pos + offset;
	}

	public void DestroyMe(){
		followTarget = false;
		UISprite[] bars = GetComponentsInChildren<UISprite>();
		foreach(UISprite bar in bars){
			TweenAlpha ta = bar.gameObject.AddComponent<TweenAlpha>();
			ta.from = 1;
			ta.to = 0;
			ta.duration = 0.5f;
			// Every child sprite's tween reports to this object, and the first one to finish
			// destroys the whole bar.
			ta.eventReceiver = gameObject;
			ta.callWhenFinished = "OnCompleteTween";
		}
	}

	public void OnCompleteTween(){
		Destroy(gameObject);
	}

	public void Follow(Transform trg){
		currentDuration = duration;
		target = trg;
		followTarget = true;
	}

	public void RefreshDuration(){
		currentDuration = duration;
	}

	public void ChangeAmount(float amount){
		fill_Bar.fillAmount = amount;
	}
}
