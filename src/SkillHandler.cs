using UnityEngine;

/// <summary>
/// Empty behaviour with no logic in either callback.
/// </summary>
public class SkillHandler : MonoBehaviour
{

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
