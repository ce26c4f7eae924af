using UnityEngine;
using System.Collections;

/// <summary>
/// Runs in the editor so ticking the box in the inspector triggers the removal.
/// </summary>
[ExecuteInEditMode]
public class MeshDeletetor : MonoBehaviour {

	public bool executeDeletation = false;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if(this.executeDeletation){
			Deletation();
			this.executeDeletation = false;
		}
	}
	
	private void Deletation(){
		// Gathers the matching children before destroying any of them, so the set being walked
		// never shifts mid-loop.
		Transform[] children = this.GetComponentsInChildren<Transform>();
		ArrayList listTransform = new ArrayList();
		foreach(Transform child in children){
			if(child.name.Contains("Quad")){
				listTransform.Add(child);
			}
		}
		
		// A match inside another match is already gone with its parent.
		foreach(Transform child in listTransform){
			if(child != null){
				DestroyImmediate(child.gameObject);
			}
		}
		
		Debug.Log("Done");
		
	}
}
