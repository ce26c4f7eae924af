/*
 * Five public click handlers each print a fixed level tag to the console; Start and Update are
 * empty.
 */
using UnityEngine;

public class RadioController : MonoBehaviour
{
	void Start ()
    {
	
	}
	
	void Update ()
    {
	
	}

    public void OnClickUpgradeLevel1()
    {
        print("level1");
    }

    public void OnClickUpgradeLevel2()
    {
        print("level2");
    }

    public void OnClickUpgradeLevel3()
    {
        print("level3");
    }

    public void OnClickUpgradeLevel4()
    {
        print("level4");
    }

    public void OnClickUpgradeLevel5()
    {
        print("level5");
    }
}
