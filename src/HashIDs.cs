/*
 * A component whose Awake is empty, so attaching it has no effect.
 */
using UnityEngine;

public class HashIDs : MonoBehaviour {

	void Awake () {
	}
}
