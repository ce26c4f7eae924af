using UnityEngine;

/// <summary>
/// Scatters its spark and fire bodies with random forces once, when spawned.
/// </summary>
public class FireExplosion : MonoBehaviour {

	public Rigidbody2D[] sparks;
	public Rigidbody2D[] fire;

	// Use this for initialization
	void Start () {
		foreach (Rigidbody2D spark in sparks) {
			// Integer Random.Range excludes the max, so x runs from -200 to 199.
			spark.AddForce(new Vector3(Random.Range(-200,200),Random.Range(100,400)));
		}

		foreach (Rigidbody2D fi in fire) {
			fi.AddForce(new Vector3(Random.Range(-300,300),Random.Range(100,350)));
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
