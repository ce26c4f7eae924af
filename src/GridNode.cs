/*
 * Tracks whether a grid cell holds a trap and checks whether a given trap fits it by busy state,
 * type and size. Placing or removing a trap on a node passes the same change to its nodesRelated
 * entries and, when trapSize is 2, to its nodeLinks. The secondaryCall flag stops linked nodes
 * from passing the change on again, so links pointing back cannot recurse.
 */
using UnityEngine;
using System.Collections.Generic;

public class GridNode : MonoBehaviour {
    public GridMap grid;
	public int idx;

	public Renderer rend;
	
	public int trapSize;
	public enum NodeType { None = 0, Ground = 1, Wall = 2 }
	public NodeType nodeType;
    public float nodeRotation;

    public GridNode[] nodeLinks;
    public List<GridNode> nodesRelated;

	public bool busyForTrap;
	public bool busyForWard;

    private GameObject trapOnThisNode;
    private GameObject wardOnThisNode;

	public bool IsVisible{get;set;}

	void Start(){
		rend = GetComponentInChildren<Renderer>();
	}

	void Update(){
		
	}

    /// <summary>
    /// A trap fits only if this node is free and both the trap's type and Size match this node; for
    /// example, a size-2 trap on a node with trapSize 1 is refused.
    /// </summary>
    public bool CanPlaceTrap(TrapBehaviour trapToPlace){
    	if(busyForTrap)
    		return false;
    	if(trapToPlace.type != nodeType)
    		return false;
    	if(trapToPlace.Size != trapSize)
    		return false;

    	return true;
    }

    public void PlaceTrapOnNode(GameObject trap, bool secondaryCall = false){
    	this.trapOnThisNode = trap;
    	this.busyForTrap = true;

    	// Only the first call spreads the change, and linked nodes are called with secondaryCall
    	// true, so a link back to this node cannot loop.
    	if(!secondaryCall){
    		if(trapSize == 2){
		    	foreach(GridNode node in nodeLinks){
					if(node == null)
						continue;
					node.PlaceTrapOnNode(trap, true);
				}
    		}

    		foreach(GridNode node in nodesRelated){
    			if(node == null)
    				continue;
    			node.PlaceTrapOnNode(trap, true);
    		}
	    }
    }

    /// <summary>
    /// Mirrors PlaceTrapOnNode and clears the same set of nodes that it marked busy.
    /// </summary>
    public void RemoveTrapFromNode(bool secondaryCall = false){
    	trapOnThisNode = null;
    	busyForTrap = false;

    	if(!secondaryCall){
			if(trapSize == 2){
		    	foreach(GridNode node in nodeLinks){
					if(node == null)
						continue;
					node.RemoveTrapFromNode(true);
				}
			}

    		foreach(GridNode node in nodesRelated){
				if(node == null)
					continue;
				node.RemoveTrapFromNode(true);
			}
	    }
    }
}
