using UnityEngine;

/// <summary>
/// A text on the GUI camera over a world target; FloatingTextDriver floats it up with its tween.
/// </summary>
public class FloatingText : MonoBehaviour {

	public UILabel lbl_Text;
	public TweenPosition TweenPosition;

	private Transform target;
	private Camera worldCamera;
	private Camera guiCamera;

	private void Awake(){
		guiCamera = GameObject.FindGameObjectWithTag("GUICamera").GetComponent<Camera>();
		worldCamera = GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>();
	}

	public void SpawnAt(GameObject trg, Vector3 size, Transform parent){
		target = trg.transform;
		transform.parent = parent;
		transform.localScale = size;
		Following();
	}

	public void Init(string text, Color color, GameObject trg){
		target = trg.transform;
		lbl_Text.text = text;
		lbl_Text.color = color;
	}

	/// <summary>
	/// Places the text over the target, the same way FloatingBar follows its unit.
	/// </summary>
	public void Following(){
		Vector3 pos = guiCamera.ViewportToWorldPoint(worldCamera.WorldToViewportPoint(target.position));
		pos.z = 0;
		transform.position = pos;
	}

	public void DestroyMe(){
		Destroy(gameObject);
	}
}
