using UnityEngine;

/// <summary>
/// Ground grid of placement spots, shown while a trap is being placed; it uses GridWall's main
/// grid.
/// </summary>
public class GridMap : GridWall {

	public bool activedGrid {
		get { return activedGridMain; }
	}

	void Awake(){
		// Nodes not cached in the editor are gathered from the children.
		if(cachedNodes == null || cachedNodes.Length == 0)
			CacheMainGrid();
		foreach (GridNode node in cachedNodes) {
			node.grid = this;
		}
	}

	/// <summary>
	/// The second flag is false at every call and changes nothing.
	/// </summary>
	public void ShowAll(bool enableCol, bool unused){
		ShowAllMain(enableCol);
	}

	public void HideAll(){
		HideAllMain();
	}
}
