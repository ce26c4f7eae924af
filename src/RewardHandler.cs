using UnityEngine;

/// <summary>
/// Inspector-set gem and XP reward amounts. Nothing in this class reads them.
/// </summary>
public class RewardHandler : MonoBehaviour
{
	public int gemsStar1;
	public int gemsStar2;
	public int gemsStar3;
	public int gemsPerCombo;
	public int gemsDeed1;
	public int gemsDeed2;
	public int gemsDeed3;
	public int gemsPerAchievement;
	public int xpPerStar;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
