/*
 * Boolean fields act as editor buttons: Update, which also runs in edit mode, checks each one
 * every frame, runs its action and resets it. The actions cache child GridNodes into a main or an
 * auxiliary array, set trap sizes and rotations on those nodes, and show or hide either set.
 * Showing turns on colliders and renderers but skips busy nodes and nodes outside the player's
 * vertical range. The arrays must be cached before setup or show/hide, because those loops iterate
 * them and a null array throws.
 */
using UnityEngine;

[ExecuteInEditMode]
public class GridWall : MonoBehaviour {
	public bool cacheMainGrid;
	public bool cacheAuxGrid;
	public GridNode[] cachedNodes;
	public GridNode[] auxNodes;
	public bool hideShowMain;
	public bool hideShowAux;
	public bool activedGridMain;
	public bool activedGridAux;
	public bool setupNodes;
	private Transform playerTransform;
	private float trapDeployRange = 1f;

	void Start(){

	}

	/// <summary>
	/// Each flag is cleared right after its action, so one tick runs that action once.
	/// </summary>
	void Update () {
		if(cacheMainGrid){
			cachedNodes = null;
			CacheMainGrid();
			cacheMainGrid = false;
			Debug.Log("Done");
		}
		if(cacheAuxGrid){
			auxNodes = null;
			CacheAuxGrid();
			cacheAuxGrid = false;
			Debug.Log("Done");
		}
		// Toggles on activedGridMain, which ShowAllMain and HideAllMain keep up to date.
		if(hideShowMain){
			if(activedGridMain)
				HideAllMain();
			else
				ShowAllMain(true);
			hideShowMain = false;
		}
		if(hideShowAux){
			if(activedGridAux)
				HideAllAux();
			else
				ShowAllAux(true);
			hideShowAux = false;
		}
		if(setupNodes){
			SetupSize();
			SetupRotation();
			setupNodes = false;
		}
	}

	/// <summary>
	/// Aux nodes get size 2 and main nodes size 1; a node in both arrays ends with 1, because the
	/// main loop runs last.
	/// </summary>
	public void SetupSize(){
		foreach (GridNode node in auxNodes) {
			if(node == null)
				continue;
			node.trapSize = 2;
		}
		foreach (GridNode node in cachedNodes) {
			if(node == null)
				continue;
			node.trapSize = 1;
		}
		Debug.Log("Done");
	}

	public void SetupRotation(){
		foreach (GridNode node in auxNodes) {
			if(node == null)
				continue;
			// The stored rotation is the world yaw minus 180; for example, a yaw of 90 gives -90.
			node.nodeRotation = node.transform.eulerAngles.y - 180f;
		}
		foreach (GridNode node in cachedNodes) {
			if(node == null)
				continue;
			node.nodeRotation = node.transform.eulerAngles.y - 180f;
		}
		Debug.Log("Done");
	}

	/// <summary>
	/// GetComponentsInChildren by default returns only active objects, including any GridNode on
	/// this wall itself.
	/// </summary>
	public void CacheMainGrid(){
		cachedNodes = GetComponentsInChildren<GridNode>();
	}

	public void CacheAuxGrid(){
		auxNodes = GetComponentsInChildren<GridNode>();
	}

	public void ShowAllMain(bool enableCol){
		foreach (GridNode node in cachedNodes) {
			if(node == null)
				continue;
			//skip nodes that are busy
			if(node.busyForTrap)
				continue;
			//skip nodes that are out of range of the player
			if(!IsNodeInRange(node.transform))
				continue;

			// The collider is enabled only when enableCol is true, while the renderer is enabled
			// whenever one exists.
			if(enableCol)
				node.collider.enabled = true;
			if(node.rend == null)
				continue;
			node.rend.enabled = true;
		}
		activedGridMain = true;
	}

	public void ShowAllAux(bool enableCol){
		foreach (GridNode node in auxNodes) {
			if(node == null)
				continue;
			//skip nodes that are busy
			if(node.busyForTrap)
				continue;
			//skip nodes that are out of range of the player
			if(!IsNodeInRange(node.transform))
				continue;

			if(enableCol)
				node.collider.enabled = true;
			if(node.rend == null)
				continue;
			node.rend.enabled = true;
		}
		activedGridAux = true;
	}

	/// <summary>
	/// Hiding affects every cached node, whatever its busy state or range.
	/// </summary>
	public void HideAllMain(){
		foreach (GridNode node in cachedNodes) {
			if(node == null)
				continue;
			node.collider.enabled = false;
			if(node.rend == null)
				continue;
			node.rend.enabled = false;
		}
		activedGridMain = false;
	}

	public void HideAllAux(){
		foreach (GridNode node in auxNodes) {
			if(node == null)
				continue;
			node.collider.enabled = false;
			if(node.rend == null)
				continue;
			node.rend.enabled = false;
		}
		activedGridAux = false;
	}

	/// <summary>
	/// The player's Transform is found once by tag and kept; with no tagged player, every node
	/// counts as in range.
	/// </summary>
	private bool IsNodeInRange(Transform nodeTrans){
		//gets the player instance
		if(playerTransform == null){
			GameObject p = GameObject.FindGameObjectWithTag("Player");
			if(p != null)
				playerTransform = p.GetComponent<Transform>();
			else
				return true;
		}

		//check if the node is within vertical range of the player feet
		float nodeDistance = Mathf.Abs((nodeTrans.position.y - 1) - playerTransform.position.y);
		// Example: a node at y 2.5 and a player at y 1.2 give |1.5 - 1.2| = 0.3, which is within
		// trapDeployRange of 1, so the node is in range.
		if(nodeDistance <= trapDeployRange)
			return true;
		return false;
	}
}
