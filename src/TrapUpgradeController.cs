/*
 * Sets a bar sprite's fill once in Awake, choosing a fixed fill for each inspector level from 1 to
 * 5, with level 5 giving a full bar.
 */
using UnityEngine;

public class TrapUpgradeController : MonoBehaviour
{
	public UISprite barContent;

	[Range(1,5)]
	public int trapLvl;
	

	void Awake()
	{
		SetBarContent();
	}

	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}

	void SetBarContent()
	{
		// Values outside 1 to 5 leave the fill unchanged.
		switch(trapLvl)
		{
			case 1: barContent.fillAmount = 0.07f;
				break;
			case 2: barContent.fillAmount = 0.30f;
				break;
			case 3: barContent.fillAmount = 0.53f;
				break;
			case 4: barContent.fillAmount = 0.765f;
				break;
			case 5: barContent.fillAmount = 1f;
				break;
		}
	}
}
