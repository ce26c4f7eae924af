using UnityEngine;

/// <summary>
/// Spawns firePrefab every delay seconds, whether or not the player is near.
/// </summary>
public class FireDispenser : MonoBehaviour {

	public Transform spawnPos;
	public GameObject firePrefab;
	public float delay;

	// Use this for initialization
	void Start () {
		// The first shot also waits delay seconds; a delay of 0 or less makes InvokeRepeating
		// throw.
		InvokeRepeating("Fire", delay, delay);
	}

	void Fire() {
		Instantiate(firePrefab, spawnPos.position, Quaternion.identity);
	}
	// Update is called once per frame
	void Update () {
	
	}
}
