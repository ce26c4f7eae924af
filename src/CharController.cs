using UnityEngine;

/// <summary>
/// The selected hero and its two skills, read from saved data.
/// </summary>
public static class CharController
{
	public const int maxCharLevel = 10;

	public static int heroId
	{
		get { return PlayerPrefs.GetInt(PrefsKeys.SelectedHero); }
	}

	/// <summary>
	/// Each hero owns two consecutive skill ids, as in the skills data: hero 1 has skills 1 and 2.
	/// </summary>
	public static int heroSkill1Id
	{
		get { return heroId * 2 - 1; }
	}

	public static int heroSkill2Id
	{
		get { return heroId * 2; }
	}

	/// <summary>
	/// skillNum 1 gives the first skill, any other the second.
	/// </summary>
	public static int SkillIdByNum(int skillNum)
	{
		return skillNum == 1 ? heroSkill1Id : heroSkill2Id;
	}
}
