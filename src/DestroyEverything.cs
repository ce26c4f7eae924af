/*
 * Destroys any object that collides with this one, whatever its tag.
 */
using UnityEngine;

public class DestroyEverything : MonoBehaviour {

	void OnCollisionEnter2D (Collision2D other) {
		Destroy(other.gameObject);
	}
}
