/*
 * A click spawns a FloatingText over the target, waits one frame, and then sets the text's
 * TweenPosition to rise 100 units over three seconds and call DestroyMe on the text when the tween
 * finishes.
 */
using UnityEngine;
using System.Collections;

public class FloatingTextDriver : MonoBehaviour {

	public GameObject target;
	public Transform parent;
	
	public FloatingText prefab;
	
	public IEnumerator OnClick() {
        // Create the text
        FloatingText ft = Instantiate(prefab) as FloatingText;

		Vector3 size = ft.transform.localScale;
		ft.SpawnAt(target, size, parent);
		
		ft.Init("Evil II", Color.cyan, target);
		// Wait for 1 frame so that position work correctly
		yield return null;
		
		Debug.Log("Done");
		ft.Following();

		TweenPosition tp = ft.TweenPosition;
		tp.duration = 3.0f;

		// The start point is read after the one-frame wait and the Following call, so the rise
		// begins from the position the text was moved to.
		tp.from = ft.transform.localPosition;
		tp.to = tp.from + Vector3.up * 100;
		tp.callWhenFinished = "DestroyMe";
		tp.eventReceiver = ft.gameObject;
	}
}
