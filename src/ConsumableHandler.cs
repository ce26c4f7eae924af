using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Potions and the resurrect item in a level: counts from saved data, cooldowns, and buying more
/// with gems through the HUD's popup when none are left.
/// </summary>
public class ConsumableHandler : MonoBehaviour
{
	/// <summary>
	/// Item ids as in the consumables data and the saved amounts.
	/// </summary>
	public const int HpPotionId = 1;
	public const int MpPotionId = 2;
	public const int RespawnItemId = 3;

	public TextAsset xmlConsumables;
	public float potionHpCooldown = 5f;
	public float potionMpCooldown = 5f;

	[HideInInspector]
	public float currentPotionHpCd;
	[HideInInspector]
	public float currentPotionMpCd;
	[HideInInspector]
	public int potionsHp;
	[HideInInspector]
	public int potionsMp;
	[HideInInspector]
	public int respawnItem;

	private GameController game;
	private List<List<List<string>>> items;

	public void Setup()
	{
		game = GetComponent<GameController>();
		items = new XMLHandler(xmlConsumables).GetAllTypeUpgradesFromXML("item");
		potionsHp = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(HpPotionId.ToString()));
		potionsMp = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(MpPotionId.ToString()));
		respawnItem = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(RespawnItemId.ToString()));
	}

	void Update()
	{
		currentPotionHpCd = Mathf.MoveTowards(currentPotionHpCd, 0, Time.deltaTime);
		currentPotionMpCd = Mathf.MoveTowards(currentPotionMpCd, 0, Time.deltaTime);
	}

	public void OnClickHpPotion()
	{
		if (CanUse(HpPotionId, potionsHp, currentPotionHpCd))
		{
			game.player.GetComponent<CharacterHealth>().HealthPoints += ItemValue(HpPotionId);
			potionsHp = Consume(HpPotionId, potionsHp);
			currentPotionHpCd = potionHpCooldown;
		}
	}

	public void OnClickMpPotion()
	{
		if (CanUse(MpPotionId, potionsMp, currentPotionMpCd))
		{
			game.player.GetComponent<CharacterHealth>().ManaPoints += ItemValue(MpPotionId);
			potionsMp = Consume(MpPotionId, potionsMp);
			currentPotionMpCd = potionMpCooldown;
		}
	}

	/// <summary>
	/// With none left the buy popup opens instead; a potion waits for its cooldown and a living hero.
	/// </summary>
	private bool CanUse(int itemId, int owned, float cooldown)
	{
		if (owned == 0)
		{
			ShowPopupToBuy(itemId);
			return false;
		}
		return cooldown <= 0 && !game.playerDead;
	}

	/// <summary>
	/// Ends the respawn wait at once; true only when an item was used.
	/// </summary>
	public bool OnClickRess()
	{
		if (respawnItem == 0)
		{
			ShowPopupToBuy(RespawnItemId);
			return false;
		}
		if (!game.playerDead)
			return false;

		respawnItem = Consume(RespawnItemId, respawnItem);
		game.respawnTime = 0;
		game.player.Respawn();
		return true;
	}

	/// <summary>
	/// Event code 1 buys the amount with saved gems; short of gems it is refused and the popup
	/// stays open.
	/// </summary>
	public bool OnPopupEvent(int itemId, int eventCode, int amount = 0)
	{
		if (eventCode != 1)
			return true;

		int localGems = PlayerPrefs.GetInt(PrefsKeys.GemPoints);
		int price = System.Convert.ToInt32(ItemInfo(itemId)[3]) * amount;
		if (localGems < price)
			return false;

		PlayerPrefs.SetInt(PrefsKeys.GemPoints, localGems - price);
		int owned = PlayerPrefs.GetInt(PrefsKeys.ItemAmount(itemId.ToString())) + amount;
		PlayerPrefs.SetInt(PrefsKeys.ItemAmount(itemId.ToString()), owned);
		switch (itemId)
		{
			case HpPotionId: potionsHp = owned; break;
			case MpPotionId: potionsMp = owned; break;
			case RespawnItemId: respawnItem = owned; break;
		}
		return true;
	}

	private void ShowPopupToBuy(int itemId)
	{
		game.guiController.ShowPopupToBuyItem(ItemInfo(itemId));
	}

	/// <summary>
	/// Item row: 0 id, 1 name, 2 description, 3 gem cost, 4 value (health or mana restored).
	/// </summary>
	private List<string> ItemInfo(int itemId)
	{
		foreach (List<List<string>> item in items)
		{
			if (item[0][0] == itemId.ToString())
				return item[0];
		}
		return null;
	}

	private int ItemValue(int itemId)
	{
		return System.Convert.ToInt32(ItemInfo(itemId)[4]);
	}

	private int Consume(int itemId, int owned)
	{
		owned--;
		PlayerPrefs.SetInt(PrefsKeys.ItemAmount(itemId.ToString()), owned);
		return owned;
	}
}
