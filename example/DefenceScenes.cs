// The defence game's scenes as the editor would have saved them: the splash menu, the main menu
// with its map and shops, and one plain level layout that serves Level1 to Level10. Only what
// the scripts look up or are handed in the inspector; no art.
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Everything in the class is static and runs on the main thread; scenes are built only through the
/// builder that Install hands to the engine loop, since Build is private and referenced only there.
/// </summary>
public static class DefenceScenes
{
	/// <summary>
	/// Scene names in this array must match Build's dispatch: "MenuSplash", "MenuMain", or "Level"
	/// followed by a number. The array is readonly but its elements are not, and Install hands this
	/// same array to the engine loop.
	/// </summary>
	public static readonly string[] BuildOrder =
	{
		"MenuSplash", "MenuMain", "Level1", "Level2", "Level3", "Level4", "Level5",
		"Level6", "Level7", "Level8", "Level9", "Level10"
	};

	/// <summary>
	/// Call Install before any scene is built; it registers the scene order and Build as the scene
	/// builder.
	/// </summary>
	public static void Install()
	{
		EngineLoop.BuildOrder = BuildOrder;
		EngineLoop.SceneBuilder = Build;
	}

	/// <summary>
	/// Builds one scene by name. A name starting with "Level" has its number parsed from character
	/// 5 on, so "Level7" gives 7 and "Level10" gives 10. A suffix that is not a number makes
	/// int.Parse throw a FormatException. Any other name builds only the persistent object checked
	/// first.
	/// </summary>
	static void Build(string scene)
	{
		// Runs before every scene. The object is made only when no instance is present, and
		// DontDestroyOnLoad keeps it across scene loads.
		if (GoogleAnalytics.instance == null)
			Object.DontDestroyOnLoad(Make.Obj("GoogleAnalytics").AddComponent<GoogleAnalytics>());
		if (scene == "MenuSplash") Splash();
		else if (scene == "MenuMain") MainMenu();
		else if (scene.StartsWith("Level")) Level(int.Parse(scene.Substring(5)));
	}

	// ---- the splash menu ----

	static void Splash()
	{
		// The splash menu object, its button group and the credits window share one UI root, so
		// the credits can be shown while the group is hidden.
		Transform ui = Make.Obj("UI Root").transform;
		GameObject menu = Make.Obj("MenuSplash", ui);
		GameObject group = Make.Obj("Group_Menu", ui);
		// Make.Inactive returns the object it was given, so the credits window is created hidden
		// and is still available for children and for the reference set further down.
		GameObject credits = Make.Inactive(Make.Obj("Window_Credits", ui));
		Make.Label(credits.transform, "Lbl_Credits", "Made by the game's team");
		MenuSplash splash = menu.AddComponent<MenuSplash>();
		splash.audioSource = menu.AddComponent<AudioSource>();
		// Each toggle is created before its click binding, because the binding targets the
		// toggle's own game object.
		splash.toogle_Music = Make.Toggle(group.transform, "Btn_Music");
		splash.toogle_Audio = Make.Toggle(group.transform, "Btn_Sound");
		// Handlers are named by string, so the compiler does not check these names against the
		// methods on the menu object.
		Make.Bind(splash.toogle_Music.gameObject, menu, "OnClickMusic");
		Make.Bind(splash.toogle_Audio.gameObject, menu, "OnClickAudio");
		// The loading window starts hidden; only the splash component holds a reference to it.
		splash.loading = Make.Inactive(Make.Obj("Window_Loading", ui));
		splash.group_Menu = group;
		splash.group_Credits = credits;
		Make.Button(group.transform, "Btn_Play", menu, "OnClickPlay");
		Make.Button(group.transform, "Btn_Credits", menu, "OnClickCredits");
		Make.Button(group.transform, "Btn_Reset", menu, "OnClickResetData");
		Make.Button(group.transform, "Btn_Facebook", menu, "OnClickFacebook");
		Make.Button(credits.transform, "Btn_DoneCredits", menu, "OnClickDoneCredits");
	}

	// ---- the main menu ----

	static void MainMenu()
	{
		// Builds the main menu. MenuController and ProgressionController share one object, so
		// every button below that targets menuObj reaches both of them.
		Transform ui = Make.Obj("UI Root").transform;
		GameObject menuObj = Make.Obj("Menu", ui);
		MenuController menu = menuObj.AddComponent<MenuController>();
		ProgressionController progress = menuObj.AddComponent<ProgressionController>();

		// The menu audio lives on a root object of its own, outside the UI root.
		GameObject audio = Make.Obj("MenuAudio");
		menu.audioController = audio.AddComponent<AudioControllerMenu>();
		menu.audioController.musicSource = audio.AddComponent<AudioSource>();

		menu.lbl_Level = Make.Label(ui, "Lbl_Level");
		menu.lbl_Stars = Make.Label(ui, "Lbl_Stars");
		menu.lbl_Gems = Make.Label(ui, "Lbl_Gems");
		// The gem label is bound to "CheckGemsTooltip", so a click on the gem count reaches that
		// handler on the menu object.
		Make.Bind(menu.lbl_Gems.gameObject, menuObj, "CheckGemsTooltip");
		menu.fill_xpBar = Make.Sprite(ui, "Fill_XpBar", "Bar_Xp");
		menu.toggleMusic = Make.Toggle(ui, "Toggle_Music");
		menu.toggleAudio = Make.Toggle(ui, "Toggle_Audio");
		menu.fxGem = Make.Fx("FxGem", ui);
		menu.lowGemThreshold = 10;
		menu.loadingScreen = Make.Inactive(Make.Obj("Window_Loading", ui));

		// tips and tipTexts are parallel arrays: entry i of one pairs with entry i of the other.
		// The loop reads tipTexts by the index of tips, so tipTexts must be at least as long. The
		// order of tooltipsMain follows tips.
		string[] tips = { "Tooltip_TrapUnlocked", "Tooltip_SkillPoints", "Tooltip_OutOfPotions", "Tooltip_Journal", "Tooltip_LowGems" };
		string[] tipTexts = { "A new trap is waiting in the trap shop!", "You have skill points to spend!", "You are out of potions!", "Read the journal to learn about your foes.", "You are low on gems!" };
		menu.tooltipsMain = new GameObject[tips.Length];
		for (int i = 0; i < tips.Length; i++)
		{
			// Every tooltip starts hidden, with a background sprite and a label named after it,
			// for example "Tooltip_Journal_Bg" and "Tooltip_Journal_Text".
			GameObject tip = Make.Inactive(Make.Obj(tips[i], ui));
			Make.Sprite(tip.transform, tips[i] + "_Bg", "Tooltip_Bg");
			Make.Label(tip.transform, tips[i] + "_Text", tipTexts[i]);
			menu.tooltipsMain[i] = tip;
		}

		Make.Button(ui, "Btn_Consumables", menuObj, "OnClickConsumablesShop");
		Make.Button(ui, "Btn_Traps", menuObj, "OnClickTrapsShop");
		Make.Button(ui, "Btn_Skills", menuObj, "OnClickSkillsShop");
		Make.Button(ui, "Btn_Journal", menuObj, "OnClickJournal");
		Make.Button(ui, "Btn_Back", menuObj, "OnClickBack");

		// the map
		progress.xmlLevelsInfo = Make.Data("levels.xml");
		// Ten map areas and ten pins are built, one per level. Array index i stands for level i +
		// 1, which matches Level1 to Level10 in BuildOrder.
		Transform map = Make.Obj("Map", ui).transform;
		progress.sprs_coloredLevels = new UISprite[10];
		progress.pins_Levels = new LevelPinItem[10];
		for (int i = 0; i < 10; i++)
		{
			// Each area is drawn at 30% opacity.
			UISprite area = Make.Sprite(map, "MapArea" + (i + 1), "Map_Level" + (i + 1));
			area.color = new Color(1, 1, 1, 0.3f);
			progress.sprs_coloredLevels[i] = area;
			// Pins are spaced 40 units apart on x, so pin 1 is at 0 and pin 10 is at 360.
			GameObject pinObj = Make.Obj("Pin_Level" + (i + 1), map, new Vector3(i * 40, 0, 0));
			LevelPinItem pin = pinObj.AddComponent<LevelPinItem>();
			pin.myCollider = pinObj.AddComponent<BoxCollider>();
			// Pins start with their collider disabled. Describe reports a pin as shown only once
			// its collider has been enabled.
			pin.myCollider.enabled = false;
			// The banner sits 60 units above its pin, and the star sprite is parented to the
			// banner rather than to the pin.
			pin.banner = Make.Obj("Banner" + (i + 1), pinObj.transform, new Vector3(0, 60, 0)).transform;
			pin.spr_Stars = Make.Sprite(pin.banner, "PinStars" + (i + 1));
			progress.pins_Levels[i] = pin;
		}
		progress.pinMarker = Make.Obj("PinMarker", map).transform;
		GameObject levelInfo = Make.Obj("LevelInfo", ui);
		progress.lbl_LevelName = Make.Label(levelInfo.transform, "Lbl_LevelName");
		progress.lbl_LevelDescription = Make.Label(levelInfo.transform, "Lbl_LevelDescription");
		// The play button for the selected level targets the menu object.
		Make.Button(levelInfo.transform, "Btn_PlayLevel", menuObj, "OnClickPlayLevel");

		// Only the asset name is set on the loader; Describe later looks for "Backdrop(Clone)"
		// among the scene objects.
		Make.Obj("MenuBackdrop").AddComponent<LoadAssetBundle>().assetName = "MenuBackdrop";

		// the shops, closed
		menu.windowShopGem = GemShop(ui, menuObj);
		// Each shop builder returns its controller on a window that starts hidden, so the menu
		// opens with all shops closed.
		menu.windowShopConsumable = ConsumableShop(ui);
		menu.windowShopTrap = TrapShop(ui);
		menu.windowShopSkill = SkillShop(ui);
		menu.windowJournal = Journal(ui);
	}

	/// <summary>
	/// Shared setup for shops that close themselves: it sets the id, adds a gem label named after
	/// that id (shop 2 gets "Lbl_Gems2"), and adds a quit button that calls OnClickQuit on the
	/// shop's own object.
	/// </summary>
	static void ShopBase(ShopController shop, int shopId, string quitName)
	{
		shop.shopId = shopId;
		shop.lbl_gems = Make.Label(shop.transform, "Lbl_Gems" + shopId);
		Make.Button(shop.transform, quitName, shop.gameObject, "OnClickQuit");
	}

	/// <summary>
	/// Builds a step-by-step guide under the shop, with one hidden tooltip per text and a Next
	/// button on the guide object. With prefix "Trap" and four texts it makes TrapGuide, TrapTipBg
	/// and TrapTip1 to TrapTip4. An empty texts list gives an empty tooltips array.
	/// </summary>
	static ShopTutorialGuide Guide(Transform shop, string prefix, params string[] texts)
	{
		ShopTutorialGuide guide = Make.Obj(prefix + "Guide", shop).AddComponent<ShopTutorialGuide>();
		guide.bgAlpha = Make.Inactive(Make.Obj(prefix + "TipBg", guide.transform));
		guide.tooltips = new GameObject[texts.Length];
		for (int i = 0; i < texts.Length; i++)
		{
			GameObject tip = Make.Inactive(Make.Obj(prefix + "Tip" + (i + 1), guide.transform));
			Make.Sprite(tip.transform, prefix + "Tip" + (i + 1) + "_Bg", "Tooltip_Bg");
			Make.Label(tip.transform, prefix + "Tip" + (i + 1) + "_Text", texts[i]);
			guide.tooltips[i] = tip;
		}
		Make.Button(guide.transform, prefix + "TipNext", guide.gameObject, "OnClickNext");
		return guide;
	}

	/// <summary>
	/// The gem shop does not use ShopBase. It sets id 5 and the label "Lbl_Gems5" itself, and its
	/// quit button calls OnClickGemShopQuit on the menu object instead of a handler on the shop.
	/// </summary>
	static GemShopController GemShop(Transform ui, GameObject menu)
	{
		GameObject window = Make.Inactive(Make.Obj("Window_ShopGem", ui));
		GemShopController shop = window.AddComponent<GemShopController>();
		shop.shopId = 5;
		shop.lbl_gems = Make.Label(window.transform, "Lbl_Gems5");
		Make.Button(window.transform, "Btn_GemQuit", menu, "OnClickGemShopQuit");
		return shop;
	}

	/// <summary>
	/// The amount popup is shared by the consumable shop and the level GUI. Each caller gets its
	/// own copy under the parent it passes in, and every button targets the popup's own window
	/// object.
	/// </summary>
	static PopupAmount Popup(Transform parent)
	{
		GameObject window = Make.Inactive(Make.Obj("Window_PopupAmount", parent));
		PopupAmount popup = window.AddComponent<PopupAmount>();
		// The gem label is nested under a "PopupGems" object rather than placed directly on the
		// window.
		popup.lbl_gems = Make.Label(Make.Obj("PopupGems", window.transform).transform, "Lbl_PopupGems");
		popup.spr_ItemIcon = Make.Sprite(window.transform, "Spr_PopupItem");
		popup.lbl_ItemTitle = Make.Label(window.transform, "Lbl_PopupTitle");
		popup.lbl_Amount = Make.Label(window.transform, "Lbl_PopupAmount");
		popup.lbl_GemCost = Make.Label(window.transform, "Lbl_PopupCost");
		Make.Button(window.transform, "Btn_Plus", window, "OnClickPlus");
		Make.Button(window.transform, "Btn_Less", window, "OnClickLess");
		Make.Button(window.transform, "Btn_BuyAmount", window, "OnClickBuy");
		Make.Button(window.transform, "Btn_Cancel", window, "OnClickCancel");
		return popup;
	}

	/// <summary>
	/// Three store items get the suffix 1 to 3 on all their child names, and each item's buy button
	/// calls OnClickBuyItem on the item, not on the shop. The popup and the guide are built after
	/// the items.
	/// </summary>
	static ConsumableShopController ConsumableShop(Transform ui)
	{
		GameObject window = Make.Inactive(Make.Obj("Window_ShopConsumable", ui));
		ConsumableShopController shop = window.AddComponent<ConsumableShopController>();
		ShopBase(shop, 1, "Btn_ConsumableQuit");
		shop.xmlConsumables = Make.Data("consumables.xml");
		shop.storeItems = new StoreItem[3];
		for (int i = 0; i < 3; i++)
		{
			string n = (i + 1).ToString();
			StoreItem item = Make.Obj("StoreItem" + n, window.transform).AddComponent<StoreItem>();
			item.spr_ItemIcon = Make.Sprite(item.transform, "Spr_StoreItem" + n);
			item.lbl_ItemPrice = Make.Label(item.transform, "Lbl_ItemPrice" + n);
			item.lbl_ItemName = Make.Label(item.transform, "Lbl_ItemName" + n);
			item.lbl_ItemDescription = Make.Label(item.transform, "Lbl_ItemDescription" + n);
			item.lbl_OwnedAmount = Make.Label(item.transform, "Lbl_Owned" + n);
			Make.Button(item.transform, "Btn_Buy" + n, item.gameObject, "OnClickBuyItem");
			shop.storeItems[i] = item;
		}
		shop.popupAmount = Popup(window.transform);
		shop.tutorialGuide = Guide(window.transform, "Consumable", "Buy potions for your battles.");
		return shop;
	}

	/// <summary>
	/// The trap shop is id 2, with a four-step guide and help and gem-shop buttons that target the
	/// shop window.
	/// </summary>
	static TrapShopController TrapShop(Transform ui)
	{
		GameObject window = Make.Inactive(Make.Obj("Window_ShopTrap", ui));
		TrapShopController shop = window.AddComponent<TrapShopController>();
		ShopBase(shop, 2, "Btn_TrapQuit");
		Transform t = window.transform;
		shop.xml = Make.Data("trapshop.xml");
		shop.tutorialGuide = Guide(t, "Trap", "Pick a trap to read about it.", "Buy new traps with gems.", "Upgrade traps with stars.", "Drag owned traps into your loadout.");
		Make.Button(t, "Btn_TrapHelp", window, "OnClickHelp");
		Make.Button(t, "Btn_TrapGems", window, "OnClickGemShop");

		// The trap item template gets a sprite, drag-and-drop support, a collider and a TrapItem;
		// the shop keeps it as trapItemPrefab.
		GameObject item = Make.Prefab("TrapItem");
		item.AddComponent<UISprite>();
		item.AddComponent<UIDragDropItem>();
		item.AddComponent<BoxCollider>();
		item.AddComponent<TrapItem>();
		shop.trapItemPrefab = item;
		shop.trapGrid = Make.Child<UIGrid>(t, "TrapGrid");
		shop.markerSelectedTrap = Make.Obj("MarkerTrap", t).transform;
		shop.markerSelectedUpgrade = Make.Obj("MarkerUpgrade", t).transform;
		// Unlike most effects in this menu, these two are made without a parent.
		shop.fxBuyTrap = Make.Fx("FxBuyTrap");
		shop.fxCurrency = Make.Fx("FxCurrency");

		Transform loadout = Make.Obj("Loadout", t).transform;
		shop.dropContainers = new List<DropContainer>();
		// Four loadout slots, each with a collider and a sprite that starts on the empty-slot
		// image.
		for (int i = 0; i < 4; i++)
		{
			DropContainer slot = Make.Obj("Slot" + (i + 1), loadout).AddComponent<DropContainer>();
			slot.gameObject.AddComponent<BoxCollider>();
			slot.spr_TrapIcon = Make.Sprite(slot.transform, "Spr_Slot" + (i + 1), "TrapsSlots_Empty Slot");
			shop.dropContainers.Add(slot);
		}

		shop.spr_trapPreview = Make.Sprite(t, "Spr_TrapPreview");
		// The price label is a child of the buy button, so it moves and hides with that button.
		shop.lbl_priceTrap = Make.Label(Make.Button(t, "Btn_BuyTrap", window, "OnClickBuyTrap").transform, "Lbl_PriceTrap");
		shop.txt_stars = Make.Label(t, "Txt_Stars");
		shop.txt_trapName = Make.Label(t, "Txt_TrapName");
		shop.txt_trapDescription = Make.Label(t, "Txt_TrapDescription");
		shop.txt_damage = Make.Label(t, "Txt_Damage");
		shop.txt_cost = Make.Label(t, "Txt_Cost");
		shop.txt_cooldown = Make.Label(t, "Txt_Cooldown");
		shop.txt_duration = Make.Label(t, "Txt_Duration");
		shop.txt_upgradeName = Make.Label(t, "Txt_UpgradeName");
		shop.txt_upgradeDescription = Make.Label(t, "Txt_UpgradeDescription");
		shop.btn_Upgrade = Make.Button(t, "Btn_Upgrade", window, "OnClickBuyUpgrade");
		shop.btn_Reset = Make.Button(t, "Btn_TrapReset", window, "OnClickReset");
		shop.barContent = Make.Child<AnimatedFillAmount>(t, "UpgradeBar");
		// The animated bar's fill sprite is its child, and is handed back to the bar as its
		// barContent.
		shop.barContent.barContent = Make.Sprite(shop.barContent.transform, "Fill_UpgradeBar", "Bar_Upgrade");
		shop.upgradeNodes = new UpgradeNode[5];
		// Five upgrade nodes sit 30 units apart on x (0 to 120) at y = -100. Each has a collider
		// and an id from 1 to 5.
		for (int i = 0; i < 5; i++)
		{
			UpgradeNode node = Make.Obj("UpgradeNode" + (i + 1), t, new Vector3(i * 30, -100, 0)).AddComponent<UpgradeNode>();
			node.gameObject.AddComponent<BoxCollider>();
			node.id = i + 1;
			shop.upgradeNodes[i] = node;
		}
		// One price per upgrade node, five in all.
		shop.upgradePrices = new[] { 1, 2, 3, 4, 5 };
		return shop;
	}

	/// <summary>
	/// The skill shop is id 3. InfoNode starts visible and InfoSkill starts hidden. Each of the two
	/// skill buttons hands back its UISprite, which is stored as spr_Skill1 or spr_Skill2.
	/// </summary>
	static SkillShopController SkillShop(Transform ui)
	{
		GameObject window = Make.Inactive(Make.Obj("Window_ShopSkill", ui));
		SkillShopController shop = window.AddComponent<SkillShopController>();
		ShopBase(shop, 3, "Btn_SkillQuit");
		Transform t = window.transform;
		shop.xmlSkills = Make.Data("skills.xml");
		shop.tutorialGuide = Guide(t, "Skill", "Spend a skill point on a node.", "Three ranks in a node open the next one.");
		shop.lbl_spPoints = Make.Label(t, "Lbl_SpPoints");
		shop.infoNode = Make.Obj("InfoNode", t);
		shop.spr_NodeIcon = Make.Sprite(shop.infoNode.transform, "Spr_NodeIcon");
		shop.lbl_NodeTitle = Make.Label(shop.infoNode.transform, "Lbl_NodeTitle");
		shop.lbl_NodeCurLevel = Make.Label(shop.infoNode.transform, "Lbl_NodeCurLevel");
		shop.lbl_NodeCurDesc = Make.Label(shop.infoNode.transform, "Lbl_NodeCurDesc");
		shop.lbl_NodeNextLevel = Make.Label(shop.infoNode.transform, "Lbl_NodeNextLevel");
		shop.lbl_NodeNextDesc = Make.Label(shop.infoNode.transform, "Lbl_NodeNextDesc");
		shop.infoSkill = Make.Inactive(Make.Obj("InfoSkill", t));
		shop.spr_SkillIcon = Make.Sprite(shop.infoSkill.transform, "Spr_SkillIcon");
		shop.lbl_SkillTitle = Make.Label(shop.infoSkill.transform, "Lbl_SkillTitle");
		shop.lbl_SkillDesc = Make.Label(shop.infoSkill.transform, "Lbl_SkillDesc");
		shop.spr_Skill1 = Make.Button(t, "Btn_Skill1", window, "OnClickSkill1").GetComponent<UISprite>();
		shop.spr_Skill2 = Make.Button(t, "Btn_Skill2", window, "OnClickSkill2").GetComponent<UISprite>();
		shop.markerSelectedNode = Make.Obj("MarkerNode", t).transform;
		shop.fxCurrency = Make.Fx("FxSkillCurrency");
		shop.fxUpgrade = Make.Fx("FxSkillUpgrade");
		Make.Button(t, "Btn_SkillUpgrade", window, "OnClickUpgrade");
		Make.Button(t, "Btn_Reset1", window, "OnClickReset1");
		Make.Button(t, "Btn_Reset2", window, "OnClickReset2");
		// One chain of three nodes for each of the two skills, built after all the other shop
		// parts.
		shop.nodes1 = SkillNodes(t, 1);
		shop.nodes2 = SkillNodes(t, 2);
		return shop;
	}

	/// <summary>
	/// Builds a chain of three nodes for one skill. They are placed 50 units apart on x, and the
	/// row's height is skill * 50. Node names combine the skill and rank, for example "Node2_3".
	/// </summary>
	static SkillNode[] SkillNodes(Transform shop, int skill)
	{
		SkillNode[] nodes = new SkillNode[3];
		for (int i = 0; i < 3; i++)
		{
			string n = skill + "_" + (i + 1);
			SkillNode node = Make.Obj("Node" + n, shop, new Vector3(i * 50, skill * 50, 0)).AddComponent<SkillNode>();
			node.gameObject.AddComponent<BoxCollider>();
			node.upgradeId = i + 1;
			node.spr_nodeIcon = Make.Sprite(node.transform, "Spr_Node" + n);
			node.fill_LevelBar = Make.Sprite(node.transform, "Fill_Level" + n, "Bar_Level");
			node.fill_PathBar = Make.Sprite(node.transform, "Fill_Path" + n, "Bar_Path");
			// The path bar starts empty.
			node.fill_PathBar.fillAmount = 0;
			node.spr_Locked = Make.Sprite(node.transform, "Locked" + n, "Icon_Lock").gameObject;
			node.requiredNodes = new List<SkillNode>();
			// Every node after the first requires the node before it, so the first node of each
			// chain has no requirement. Node i - 1 is already stored in the array by the time node
			// i reads it.
			if (i > 0) node.requiredNodes.Add(nodes[i - 1]);
			nodes[i] = node;
		}
		return nodes;
	}

	/// <summary>
	/// The journal is id 4 and has two sections, Monsters and Traps, each with a toggle and a table
	/// of entries.
	/// </summary>
	static JournalShopController Journal(Transform ui)
	{
		GameObject window = Make.Inactive(Make.Obj("Window_Journal", ui));
		JournalShopController journal = window.AddComponent<JournalShopController>();
		ShopBase(journal, 4, "Btn_JournalQuit");
		// entries[s] holds the entry names for titles[s], so the two arrays must keep the same
		// order.
		string[][] entries = { new[] { "Goblin", "Giant", "Goblin Kamikaze" }, new[] { "Spiked Floor", "Spring", "Sticky Floor" } };
		string[] titles = { "Monsters", "Traps" };
		journal.sections = new SectionMajor[2];
		for (int s = 0; s < 2; s++)
		{
			SectionMajor section = Make.Obj("Section_" + titles[s], window.transform).AddComponent<SectionMajor>();
			Make.Label(section.transform, "Lbl_Section" + titles[s], titles[s]);
			section.toggleExpand = Make.Toggle(section.transform, "Toggle_" + titles[s]);
			section.tableSectionMinor = Make.Child<UITable>(section.transform, "Table_" + titles[s]);
			for (int e = 0; e < entries[s].Length; e++)
			{
				// Spaces are removed for the object name, so "Goblin Kamikaze" becomes
				// "Entry_GoblinKamikaze"; the label keeps the spaced text.
				string name = "Entry_" + entries[s][e].Replace(" ", "");
				GameObject entry = Make.Obj(name, section.tableSectionMinor.transform);
				entry.AddComponent<BoxCollider>();
				SectionMinor minor = entry.AddComponent<SectionMinor>();
				// Item ids restart at 1 in each section, so the first monster and the first trap
				// both get id 1.
				minor.itemsId.Add(e + 1);
				Make.Sprite(entry.transform, name + "_Bg", "Entry_Bg");
				Make.Label(entry.transform, name + "_Text", entries[s][e]);
			}
			journal.sections[s] = section;
		}
		return journal;
	}

	// ---- a level ----

	static void Level(int levelId)
	{
		// the camera rig, its camera and the GUI camera
		GameObject rig = Make.Obj("CameraRig");
		// Three camera rides. Each clip is 2 s long and fires OnCameraStop at its very end, with
		// the ride's number from 1 to 3 as the argument.
		rig.AddComponent<CameraMove>();
		rig.AddComponent<CameraDrag>();
		Animation ride = rig.AddComponent<Animation>();
		CameraAnimTrigger camAnim = rig.AddComponent<CameraAnimTrigger>();
		camAnim.rideClips = new[] { "Ride1", "Ride2", "Ride3" };
		for (int i = 0; i < 3; i++)
			ride.AddClip("Ride" + (i + 1), new AnimationClip(2f, new AnimationEvent(2f, "OnCameraStop", i + 1)));
		GameObject cam = Make.Obj("Main Camera", rig.transform, "MainCamera");
		// The main camera sits 20 units above the rig.
		cam.transform.localPosition = new Vector3(0, 20, 0);
		cam.AddComponent<Camera>();

		// The audio controller has three child sources for music, effects and the announcer.
		GameObject audioObj = Make.Obj("AudioController", null, "AudioController");
		AudioController audio = audioObj.AddComponent<AudioController>();
		audio.musicSource = Make.Child<AudioSource>(audioObj.transform, "Music");
		audio.sfxSource = Make.Child<AudioSource>(audioObj.transform, "Sfx");
		audio.announcerSource = Make.Child<AudioSource>(audioObj.transform, "Announcer");
		audio.sfxClips = Make.Clips("Reward", "EarnGold", "LoseShield");
		audio.announcerClips = Make.Clips("Killstreak", "Killstreak2", "Killstreak3", "PlayerDeath", "LoseGame", "NextWave");
		audio.tracks = Make.Clips("Battle", "Victory");
		// Music starts on the first track, which is "Battle" in the order given.
		audio.musicSource.clip = audio.tracks[0];

		// the ground, the spawn and goal points, a waypoint and the door
		GameObject ground = Make.Obj("Ground", null, "Ground", "Ground");
		// The ground is 0.2 thick and centred at y = -0.1, so its top surface lies at y = 0, where
		// the spawn points and nodes stand.
		ground.transform.position = new Vector3(0, -0.1f, 0);
		Make.Box(ground, new Vector3(80, 0.2f, 60));
		GameObject wall = Make.Obj("Wall", null, null, "Wall");
		// The north wall is 2 units tall and centred at y = 1, spanning y 0 to 2. It is centred at
		// z = 12 with a depth of 1, so its faces are at z = 11.5 and 12.5.
		wall.transform.position = new Vector3(0, 1, 12);
		Make.Box(wall, new Vector3(80, 2, 1));
		GameObject westWall = Make.Obj("WestWall", null, null, "Wall");
		// The west wall at x = -28 closes off the spawn side.
		westWall.transform.position = new Vector3(-28, 1, 0);
		Make.Box(westWall, new Vector3(1, 2, 60));

		Transform points = Make.Obj("SpawnPoints", null, "SpawnPoints").transform;
		Make.Obj("SpawnPointPlayer", points, new Vector3(0, 0, 0));
		// Both enemy spawn points are at x = -25, between the west wall (x = -28) and the door (x
		// = -22). They sit 4 units on either side of the centre line.
		Make.Obj("SpawnPoint1", points, new Vector3(-25, 0, 4));
		Make.Obj("SpawnPoint2", points, new Vector3(-25, 0, -4));
		GameObject goal = Make.Obj("GoalPoint1", points, new Vector3(25, 0, 0));
		// The goal trigger is 20 deep on z, which covers the path between the walls at its x = 25.
		Make.Box(goal, new Vector3(2, 4, 20), true);
		goal.AddComponent<TriggerArea>();

		GameObject waypoint = Make.Obj("Waypoint1", null);
		waypoint.transform.position = new Vector3(10, 0, 0);
		Make.Box(waypoint, new Vector3(2, 4, 20), true);
		// The waypoint at x = 10 lists the goal as its next point.
		waypoint.AddComponent<Waypoint>().nextPoint.Add(goal.transform);

		GameObject doorObj = Make.Obj("Door");
		doorObj.transform.position = new Vector3(-22, 0, 0);
		doorObj.AddComponent<Animator>();
		DoorControler door = doorObj.AddComponent<DoorControler>();
		door.eField = Make.Obj("EnergyField", doorObj.transform);
		door.doorHolder = Make.Child<Renderer>(doorObj.transform, "DoorHolder");

		// The grids are built after the walls, so the wall nodes line up with the wall set above.
		Grids();

		GameObject markGuide = Make.Obj("MarkGuide");
		// The mark guide starts far below the ground, at y = -999; GameController receives it as
		// markGuide.
		markGuide.transform.position = new Vector3(0, -999, 0);

		// the wave handler
		GameObject waveObj = Make.Obj("WaveHandler", null, "WaveHandler");
		WaveHandler wave = waveObj.AddComponent<WaveHandler>();
		Make.Child<CameraMinimap>(waveObj.transform, "MinimapCamera");
		wave.levelId = levelId;
		wave.startGold = 200;
		wave.totalDefensePoints = 10;
		// Each level has its own wave file, for example "waves7.xml" for Level7. The monster and
		// level files are shared by all levels.
		wave.xmlWaves = Make.Data("waves" + levelId + ".xml");
		wave.xmlMonsters = Make.Data("monsters.xml");
		wave.xmlLevelsInfo = Make.Data("levels.xml");
		wave.enemiesParent = Make.Obj("Enemies").transform;
		// Enemy types appear in the order Goblin, Giant and Kamikaze, and the wave handler is
		// given them as this array.
		wave.enemiesPrefabs = new[] { Enemy<EnemyStandard>("Goblin"), Enemy<EnemyGiant>("Giant"), Enemy<EnemyKamikaze>("GoblinKamikazeUnit") };

		// the game controller
		GameObject gameObj = Make.Obj("GameController", null, "GameController");
		// The controller, input, traps, consumables and rewards share one object tagged
		// GameController, which Describe looks up by that object's name.
		GameController game = gameObj.AddComponent<GameController>();
		// Input starts off; GameController turns it on unless a tutorial runs.
		gameObj.AddComponent<InputHandler>().allowInput = false;
		TrapHandler traps = gameObj.AddComponent<TrapHandler>();
		ConsumableHandler consumables = gameObj.AddComponent<ConsumableHandler>();
		RewardHandler reward = gameObj.AddComponent<RewardHandler>();
		Make.Obj("PlayerGuide", gameObj.transform);
		game.targetFramerate = 50;
		game.xmlSkills = Make.Data("skills.xml");
		game.xmlHeroes = Make.Data("heroes.xml");
		// The hero is built as a prefab and handed to the controller; it is not placed in the
		// scene here.
		game.playerFab = Hero();
		game.xpPerStar = 20;
		game.respawnTimeBase = 5;
		game.respawnTimePerDeath = 2;
		game.respawnTimePerWave = 1;
		game.lowLifeThreshold = 0.3f;
		game.lowManaThreshold = 0.3f;
		game.markGuide = markGuide.transform;
		game.audioController = audio;
		consumables.xmlConsumables = Make.Data("consumables.xml");
		// Gem rewards per star, per combo and per deed, plus XP per star, which is set to the same
		// 20 as game.xpPerStar.
		reward.gemsStar1 = 5;
		reward.gemsStar2 = 5;
		reward.gemsStar3 = 10;
		reward.gemsPerCombo = 1;
		reward.gemsDeed1 = 5;
		reward.gemsDeed2 = 5;
		reward.gemsDeed3 = 5;
		reward.xpPerStar = 20;
		// Traps are configured before the GUI is built.
		Traps(traps);

		Gui(levelId);

		// Only Level1 gets the tutorial object.
		if (levelId == 1)
		{
			TutorialLevel1 tutorial = Make.Obj("Tutorial").AddComponent<TutorialLevel1>();
			tutorial.attackTooltipDelayTime = 2;
			tutorial.delayTooltip = 4;
		}
	}

	static void Grids()
	{
		// Grid1 and Grid2 are ground grids and Grid3 holds wall nodes. Each grid is tagged with
		// its own name.
		GridMap grid1 = Make.Obj("Grid1", null, "Grid1").AddComponent<GridMap>();
		GridMap grid2 = Make.Obj("Grid2", null, "Grid2").AddComponent<GridMap>();
		GridWall grid3 = Make.Obj("Grid3", null, "Grid3").AddComponent<GridWall>();
		// Six size-1 ground nodes, 5 units apart from x = -10 to 15, at z = 2.
		for (int i = 0; i < 6; i++)
			Node(grid1.transform, "Node" + (i + 1), new Vector3(-10 + i * 5, 0, 2), GridNode.NodeType.Ground, 1, 0);
		// Three size-2 nodes, 10 units apart at x = -5, 5 and 15, at z = -2.5.
		for (int i = 0; i < 3; i++)
			Node(grid2.transform, "BigNode" + (i + 1), new Vector3(-5 + i * 10, 0, -2.5f), GridNode.NodeType.Ground, 2, 0);
		// The wall grid starts with no cached nodes; its two nodes go only into auxNodes.
		grid3.cachedNodes = new GridNode[0];
		grid3.auxNodes = new GridNode[2];
		for (int i = 0; i < 2; i++)
			grid3.auxNodes[i] = Node(grid3.transform, "WallNode" + (i + 1), new Vector3(-5 + i * 10, 1, 11), GridNode.NodeType.Wall, 2, 180);
	}

	/// <summary>
	/// Makes one placement node under the given grid, on the "Nodes" layer. Its collider and
	/// renderer both start disabled, and it has no links or related nodes.
	/// </summary>
	static GridNode Node(Transform grid, string name, Vector3 pos, GridNode.NodeType type, int size, float rotation)
	{
		GameObject go = Make.Obj(name, grid, null, "Nodes");
		go.transform.position = pos;
		// The 2 x 2 collider matches the footprint of a trap's base box.
		Make.Box(go, new Vector3(2, 0.2f, 2)).enabled = false;
		go.AddComponent<Renderer>().enabled = false;
		GridNode node = go.AddComponent<GridNode>();
		node.nodeType = type;
		node.trapSize = size;
		node.nodeRotation = rotation;
		node.nodeLinks = new GridNode[0];
		node.nodesRelated = new List<GridNode>();
		return node;
	}

	/// <summary>
	/// The hero prefab is tagged "Player". Its collider is centred 0.5 up so the sphere rests on
	/// the ground.
	/// </summary>
	static GameObject Hero()
	{
		GameObject hero = Make.Prefab("Hero");
		hero.tag = "Player";
		// Make.Sphere hands back the collider, which lets its centre be set on the same line.
		Make.Sphere(hero, 0.5f).center = new Vector3(0, 0.5f, 0);
		hero.AddComponent<NavMeshAgent>();
		hero.AddComponent<MovAgent>();
		Animator anim = hero.AddComponent<Animator>();
		// The swing hits at 0.3 s and ends at 0.5 s; the charge starts and ends by its events and,
		// once entered, plays to its end though its start event clears IsCharge.
		anim.AddClip("Attack", new AnimationClip(0.6f, new AnimationEvent(0.3f, "OnAnimationTrigger", 1), new AnimationEvent(0.5f, "OnAnimationTrigger", 2)));
		anim.AddClip("IsCharge", new AnimationClip(1f, new AnimationEvent(0.1f, "OnAnimationTrigger", 3), new AnimationEvent(0.8f, "OnAnimationTrigger", 4)) { hasExitTime = true });
		// Frenzy fires two events at the same 0.1 s mark: the trigger with argument 5, then
		// OnFrenzyStart.
		anim.AddClip("IsFrenzy", new AnimationClip(1f, new AnimationEvent(0.1f, "OnAnimationTrigger", 5), new AnimationEvent(0.1f, "OnFrenzyStart")));
		anim.AddClip("Knocked", new AnimationClip(1f, new AnimationEvent(0.1f, "OnKnockedEnter")));
		hero.AddComponent<AnimationTrigger>();
		FxTrigger fx = hero.AddComponent<FxTrigger>();
		fx.frenzyFx = Make.Fx("FxFrenzy", hero.transform);
		fx.knockedFx = Make.Fx("FxKnocked", hero.transform);
		hero.AddComponent<CharacterHealth>();
		// The blink effect works on a separate "HeroBody" child that carries the renderer.
		BlinkFx blink = hero.AddComponent<BlinkFx>();
		blink.objToBlink = Make.Obj("HeroBody", hero.transform);
		blink.objToBlink.AddComponent<Renderer>();
		PlayerWarrior warrior = hero.AddComponent<PlayerWarrior>();
		warrior.chargeStartRange = 10;
		warrior.fxSkill1Arrow = Make.Prefab("FxChargeArrow");
		// The hero has two audio players, one for effects and one for voice, each on its own child
		// object.
		warrior.audioPlayerFx = Make.Player(Make.Obj("HeroFx", hero.transform), 2);
		warrior.audioPlayerVoice = Make.Player(Make.Obj("HeroVoice", hero.transform), 6);
		GameObject detector = Make.Obj("Detector", hero.transform);
		// A trigger sphere of radius 3 around the hero is the detector.
		Make.Sphere(detector, 3, true);
		detector.AddComponent<TriggerArea>();
		return hero;
	}

	/// <summary>
	/// Builds one enemy prefab for type T. Every enemy kind shares the tag, layer, collider,
	/// kinematic body, navigation, animation clips and blood effects; later checks on the added
	/// component add the parts specific to a kind.
	/// </summary>
	static GameObject Enemy<T>(string name) where T : Enemy
	{
		GameObject enemy = Make.Prefab(name);
		enemy.tag = "Enemy";
		enemy.layer = LayerMask.NameToLayer("Units");
		Make.Sphere(enemy, 0.5f).center = new Vector3(0, 0.5f, 0);
		// The body is kinematic, so physics forces do not move the enemy.
		enemy.AddComponent<Rigidbody>().isKinematic = true;
		enemy.AddComponent<NavMeshAgent>();
		enemy.AddComponent<MovAgent>();
		enemy.AddComponent<ThrowableObj>();
		Animator anim = enemy.AddComponent<Animator>();
		// The attack lands at 0.5 s of each swing; the hurt pose ends by its event.
		anim.AddClip("Attack", new AnimationClip(1f, new AnimationEvent(0.5f, "OnAnimationTrigger", 1)));
		anim.AddClip("Hurt", new AnimationClip(0.3f, new AnimationEvent(0.3f, "OnAnimationTrigger", 6)));
		enemy.AddComponent<AnimationTrigger>();
		T unit = enemy.AddComponent<T>();
		unit.audioPlayer = Make.Player(enemy, 6);
		unit.fxBlood_Light = Make.Fx("FxBloodLight");
		unit.fxBlood_Medium = Make.Fx("FxBloodMedium");
		unit.fxBlood_Death = Make.Fx("FxBloodDeath");
		// All three blood effects get LaterDestroy.
		foreach (GameObject fx in new[] { unit.fxBlood_Light, unit.fxBlood_Medium, unit.fxBlood_Death })
			fx.AddComponent<LaterDestroy>();
		GameObject area = Make.Obj("TriggerArea", enemy.transform);
		Make.Sphere(area, 1, true);
		area.AddComponent<TriggerArea>();
		Make.Obj("MiniMap_Circle", enemy.transform);
		// The type checks use "as" on the added component, so a subclass of EnemyKamikaze or
		// EnemyGiant would also get these parts.
		EnemyKamikaze kamikaze = unit as EnemyKamikaze;
		if (kamikaze != null)
		{
			Make.Obj("GoblinKamikaze", enemy.transform);
			kamikaze.explosionPrefab = Make.Fx("FxExplosion");
			// The explosion effect gets a DelayKill with a delay of 2.
			kamikaze.explosionPrefab.AddComponent<DelayKill>().delay = 2;
		}
		EnemyGiant giant = unit as EnemyGiant;
		if (giant != null)
			giant.fxAttack = Make.Fx("FxGiantAttack");
		return enemy;
	}

	// ---- traps ----

	static void Traps(TrapHandler handler)
	{
		// Configures the trap handler, including the preview colours for ground, wall and blocked
		// spots.
		handler.xmlTraps = Make.Data("traps.xml");
		handler.trapDeployRange = 2;
		handler.colorPreviewGround = Color.blue;
		handler.colorPreviewWall = Color.cyan;
		handler.colorPreviewUnable = Color.red;
		handler.trapsMat = new[] { new Material { name = "TrapSell" } };
		// The directional arrows start hidden, on the "DirectionalArrows" layer.
		GameObject arrows = Make.Inactive(Make.Obj("DirectionalArrows", null, null, "DirectionalArrows"));
		Make.Box(arrows, new Vector3(6, 0.5f, 6));
		handler.directionalArrows = arrows;

		// The index in trapfabs is the trap id minus 1 (index 0 holds id 1), and trapfabsPreview
		// uses the same index. Inserting a trap means shifting both the ids and the array size of
		// 12.
		handler.trapfabs = new GameObject[12];
		handler.trapfabsPreview = new GameObject[12];
		handler.trapfabs[0] = Trap<SpikedTrapBehaviour>(1, "Spiked", false);
		handler.trapfabs[1] = Trap<BearTrapBehaviour>(2, "Bear", false);
		handler.trapfabs[2] = Trap<DartsTrapBehaviour>(3, "Darts", false);
		handler.trapfabs[3] = Trap<BuzzsawTrapBehaviour>(4, "Buzzsaw", true);
		handler.trapfabs[4] = Trap<CannonTrapBehaviour>(5, "Cannon", true);
		handler.trapfabs[5] = Trap<DummyTrapBehaviour>(6, "Dummy", false);
		handler.trapfabs[6] = Trap<ExhaustTrapBehaviour>(7, "Exhaust", true);
		handler.trapfabs[7] = Trap<SpringTrapBehaviour>(8, "Spring", true);
		handler.trapfabs[8] = Trap<LightPortalTrapBehaviour>(9, "LightPortal", false);
		handler.trapfabs[9] = Trap<StickyTrapBehaviour>(10, "Sticky", false);
		handler.trapfabs[10] = Trap<ReturnTrapBehaviour>(11, "Return", false);
		handler.trapfabs[11] = Trap<TurbineTrapBehaviour>(12, "Turbine", true);
		// The previews are built after all twelve traps because each preview takes its name from
		// the trap prefab at the same index.
		for (int i = 0; i < 12; i++)
		{
			GameObject preview = Make.Prefab("Preview_" + handler.trapfabs[i].name);
			Make.Obj("PreviewBody", preview.transform).AddComponent<Renderer>();
			handler.trapfabsPreview[i] = preview;
		}
	}

	/// <summary>
	/// Builds a trap prefab for type T. Every trap has a base collider, Trigger and Idle clips, a
	/// trigger area and an audio player; the checks on typeof(T) then add parts for single kinds.
	/// These are exact type matches, so a subclass of a listed kind gets none of them.
	/// </summary>
	static GameObject Trap<T>(int id, string name, bool rotates) where T : TrapBehaviour
	{
		GameObject trap = Make.Prefab("Trap_" + name);
		trap.layer = LayerMask.NameToLayer("Traps");
		Make.Box(trap, new Vector3(2, 0.5f, 2));
		Animation anim = trap.AddComponent<Animation>();
		// The generic Trigger clip has no events. Buzzsaw and Cannon add another clip named
		// "Trigger" that carries their events.
		anim.AddClip("Trigger", new AnimationClip(1f));
		anim.AddClip("Idle", new AnimationClip(1f));
		GameObject area = Make.Obj("TriggerArea", trap.transform);
		Make.Box(area, new Vector3(2, 2, 2), true);
		area.AddComponent<TriggerArea>();
		// TrapBehaviour stretches the area along its x axis: a trap that turns has it face forward.
		if (rotates) area.transform.localRotation = Quaternion.Euler(new Vector3(0, -90, 0));
		// The audio player is made for every trap, but it is only handed over if T declares an
		// audioPlayer field.
		AudioPlayer audio = Make.Player(Make.Obj("TrapAudio", trap.transform), 2);

		if (typeof(T) == typeof(BuzzsawTrapBehaviour))
		{
			GameObject saw = Make.Obj("Saw", trap.transform);
			Make.Sphere(saw, 0.5f, true);
			saw.AddComponent<Buzzsaw>().audioPlayer = Make.Player(saw, 1);
			BuzzsawFxTrigger fx = trap.AddComponent<BuzzsawFxTrigger>();
			fx.buzzsaw = saw;
			fx.smokeFx = Make.Fx("SawSmoke", trap.transform);
			fx.sparksFx = Make.Fx("SawSparks", trap.transform);
			anim.AddClip("Trigger", new AnimationClip(1f, new AnimationEvent(0.2f, "startSmoke"), new AnimationEvent(0.4f, "startSparks")));
		}
		if (typeof(T) == typeof(CannonTrapBehaviour))
		{
			GameObject ball = Make.Obj("Ball", trap.transform);
			Make.Sphere(ball, 0.5f, true);
			ball.AddComponent<CannonBall>();
			CannonBallFxTrigger fx = trap.AddComponent<CannonBallFxTrigger>();
			fx.cannonBall = ball;
			fx.smokeFx = Make.Fx("CannonSmoke", trap.transform);
			anim.AddClip("Trigger", new AnimationClip(1f, new AnimationEvent(0.3f, "ShootBall")));
		}
		if (typeof(T) == typeof(DartsTrapBehaviour))
		{
			// From the wall the darts reach over the path.
			Make.Fx("Darts", trap.transform);
			// Only the darts trap's area is widened, to 18 along z.
			area.GetComponent<BoxCollider>().size = new Vector3(2, 2, 18);
		}
		if (typeof(T) == typeof(DummyTrapBehaviour))
			trap.AddComponent<CharacterHealth>();
		if (typeof(T) == typeof(ExhaustTrapBehaviour))
		{
			trap.AddComponent<ExhaustFxTrigger>().airFx = Make.Fx("ExhaustAir", trap.transform);
			GameObject area2 = Make.Obj("TriggerArea2", trap.transform);
			// The exhaust trap has a second, smaller trigger area.
			Make.Box(area2, new Vector3(1, 2, 1), true);
			area2.AddComponent<TriggerArea>();
		}
		if (typeof(T) == typeof(TurbineTrapBehaviour))
			trap.AddComponent<TurbineFxTrigger>().windFx = Make.Fx("TurbineWind", trap.transform);

		// The behaviour is added after the kind-specific parts, so fields the code below fills
		// refer to objects that already exist.
		T behaviour = trap.AddComponent<T>();
		behaviour.trapId = id.ToString();
		behaviour.allowRotation = rotates;
		// Each kind keeps its own audio player and effect fields.
		System.Type type = typeof(T);
		// GetField finds public fields declared on T or inherited from its base classes. When no
		// field with that name exists, the ?. skips the assignment.
		type.GetField("audioPlayer")?.SetValue(behaviour, audio);
		if (type.GetField("trapFx") != null)
			type.GetField("trapFx").SetValue(behaviour, Make.Fx("Fx_" + name, typeof(T) == typeof(StickyTrapBehaviour) || typeof(T) == typeof(LightPortalTrapBehaviour) || typeof(T) == typeof(ReturnTrapBehaviour) ? trap.transform : null));
		SpringTrapBehaviour spring = behaviour as SpringTrapBehaviour;
		if (spring != null) spring.springForce = 300;
		TurbineTrapBehaviour turbine = behaviour as TurbineTrapBehaviour;
		if (turbine != null) turbine.turbineForce = 200;
		ExhaustTrapBehaviour exhaust = behaviour as ExhaustTrapBehaviour;
		if (exhaust != null)
		{
			// The exhaust's light blood effect is stored as its ParticleSystem component, while
			// the death effect is kept as the object itself.
			exhaust.fxBlood = Make.Fx("ExhaustBlood", trap.transform).GetComponent<ParticleSystem>();
			exhaust.fxBloodDeath = Make.Fx("ExhaustBloodDeath");
		}
		return trap;
	}

	// ---- the level's GUI ----

	static void Gui(int levelId)
	{
		// The GUI root is tagged GuiController and carries both GUIController and GUITutorial, so
		// buttons that target guiObj reach both.
		GameObject guiObj = Make.Obj("GUI", null, "GuiController");
		Transform ui = guiObj.transform;
		Make.Obj("GUICamera", ui, "GUICamera").AddComponent<Camera>().orthographic = true;
		GUIController gui = guiObj.AddComponent<GUIController>();
		GUITutorial tutorial = guiObj.AddComponent<GUITutorial>();

		GameObject hud = Make.Obj("Panel_Hud", ui);
		Transform h = hud.transform;
		gui.panel_Hud = hud;
		gui.cameraMinimap = Make.Obj("HudMinimap", h);
		gui.spr_BlackFade = Make.Sprite(ui, "BlackFade", "Black").gameObject;
		gui.loadingBg = Make.Inactive(Make.Obj("Window_LoadingBg", ui));
		GameObject loading = Make.Obj("Window_Loading", ui);
		// The loader has two bundle names with one version each; the two arrays go by the same
		// index.
		LoadAssets loader = loading.AddComponent<LoadAssets>();
		loader.lbl_Count = Make.Label(loading.transform, "Lbl_LoadCount");
		loader.fill_Progress = Make.Child<UITexture>(loading.transform, "Fill_LoadProgress");
		loader.bundleNames = new[] { "LevelProps", "LevelScenery" };
		loader.bundleVersions = new[] { 1, 1 };
		gui.panel_Floating = Make.Obj("Panel_Floating", ui).transform;
		gui.prefabFloatingBar = FloatingBarPrefab();

		GameObject card = Make.Obj("PlayerCard", h);
		gui.fill_HpBar = Make.Sprite(card.transform, "Fill_HpBar", "Bar_Hp");
		gui.fill_MpBar = Make.Sprite(card.transform, "Fill_MpBar", "Bar_Mp");
		gui.lbl_LevelChar = Make.Label(card.transform, "Lbl_LevelChar");
		gui.lbl_GoldPoints = Make.Label(h, "Lbl_Gold");
		gui.lbl_WaveCon = Make.Label(h, "Lbl_WaveCon", "Ready");
		gui.lbl_DefensePoints = Make.Label(h, "Lbl_DefensePoints");
		gui.lbl_NextWave = Make.Label(h, "Lbl_NextWave", "Next wave!");
		// The next-wave label starts fully transparent.
		gui.lbl_NextWave.alpha = 0;
		gui.releaseBtn = Make.Button(h, "Btn_ReleaseWave", guiObj, "OnClickReleaseWave");
		Make.Button(h, "Btn_Option", guiObj, "OnClickOption");
		Make.Button(h, "Btn_Action", guiObj, "OnPressAction");
		GameObject camControls = Make.Obj("CamControls", h);
		Make.Button(camControls.transform, "Btn_TurnLeft", guiObj, "OnClickTurnLeft");
		Make.Button(camControls.transform, "Btn_TurnRight", guiObj, "OnClickTurnRight");
		gui.killStreak = Make.Inactive(Make.Obj("KillStreak", h));
		gui.lbl_killStreak = Make.Label(gui.killStreak.transform, "Lbl_KillStreak");
		// The floating-text driver is aimed at the player card and creates its text under the
		// floating panel from the prefab built below.
		FloatingTextDriver floatingText = Make.Child<FloatingTextDriver>(h, "Btn_FloatingText");
		floatingText.gameObject.AddComponent<BoxCollider>();
		floatingText.target = card;
		floatingText.parent = gui.panel_Floating;
		floatingText.prefab = FloatingTextPrefab();

		GameObject potions = Make.Obj("Potions", h);
		GameObject hp = Make.Button(potions.transform, "Btn_HpPotion", guiObj, "OnClickHpPotion");
		gui.lbl_HpPotion = Make.Label(hp.transform, "Lbl_HpPotion");
		gui.fill_HpPotioncd = Make.Sprite(hp.transform, "Fill_HpPotionCd", "Cooldown");
		GameObject mp = Make.Button(potions.transform, "Btn_MpPotion", guiObj, "OnClickMpPotion");
		gui.lbl_MpPotion = Make.Label(mp.transform, "Lbl_MpPotion");
		gui.fill_MpPotioncd = Make.Sprite(mp.transform, "Fill_MpPotionCd", "Cooldown");

		GameObject skill1 = Make.Button(h, "Btn_UseSkill1", guiObj, "OnClickSkill1");
		gui.fill_CdSkill1 = Make.Sprite(skill1.transform, "Fill_CdSkill1", "Cooldown");
		GameObject skill2 = Make.Button(h, "Btn_UseSkill2", guiObj, "OnClickSkill2");
		gui.fill_CdSkill2 = Make.Sprite(skill2.transform, "Fill_CdSkill2", "Cooldown");

		GameObject dock = Make.Obj("TrapDock", h);
		// Each trap button hands back its UISprite. The cost labels are children of those sprites
		// and start as "-".
		gui.spr_Trap1 = Make.Button(dock.transform, "Btn_Trap1", guiObj, "OnClickTrap1").GetComponent<UISprite>();
		gui.spr_Trap2 = Make.Button(dock.transform, "Btn_Trap2", guiObj, "OnClickTrap2").GetComponent<UISprite>();
		gui.spr_Trap3 = Make.Button(dock.transform, "Btn_Trap3", guiObj, "OnClickTrap3").GetComponent<UISprite>();
		gui.spr_Trap4 = Make.Button(dock.transform, "Btn_Trap4", guiObj, "OnClickTrap4").GetComponent<UISprite>();
		gui.lbl_Trap1Cost = Make.Label(gui.spr_Trap1.transform, "Lbl_Trap1Cost", "-");
		gui.lbl_Trap2Cost = Make.Label(gui.spr_Trap2.transform, "Lbl_Trap2Cost", "-");
		gui.lbl_Trap3Cost = Make.Label(gui.spr_Trap3.transform, "Lbl_Trap3Cost", "-");
		gui.lbl_Trap4Cost = Make.Label(gui.spr_Trap4.transform, "Lbl_Trap4Cost", "-");
		gui.spr_SellTrap = Make.Button(dock.transform, "Btn_SellTrap", guiObj, "OnClickRemoveTrap").GetComponent<UISprite>();

		GameObject bag = Make.Obj("Bag", h);
		gui.toggleBag = Make.Toggle(bag.transform, "Toggle_Bag");
		gui.bagItems = Make.Obj("BagItems", bag.transform).transform;
		// The status sprites start as an empty array.
		gui.sprs_Status = new UISprite[0];

		// The pause window starts hidden and has its own music and audio toggles.
		gui.panel_Pause = Make.Inactive(Make.Obj("Window_Pause", ui));
		Transform p = gui.panel_Pause.transform;
		gui.toggleMusic = Make.Toggle(p, "Toggle_Music");
		gui.toggleAudio = Make.Toggle(p, "Toggle_Audio");
		Make.Button(p, "Btn_Resume", guiObj, "OnClickResume");
		Make.Button(p, "Btn_Restart", guiObj, "OnClickRestart");
		Make.Button(p, "Btn_QuitLevel", guiObj, "OnClickQuit");

		gui.respawnWindow = Make.Inactive(Make.Obj("Window_Respawn", ui));
		gui.lbl_respawnTime = Make.Label(gui.respawnWindow.transform, "Lbl_RespawnTime");
		gui.lbl_respawnItemAmt = Make.Label(gui.respawnWindow.transform, "Lbl_RespawnItems");
		Make.Button(gui.respawnWindow.transform, "Btn_RespawnItem", guiObj, "OnClickRespawnItem");

		// The level gets its own copy of the amount popup, parented to the GUI root.
		gui.popupAmount = Popup(ui);
		gui.rewardVictory = Victory(ui);
		gui.rewardDefeat = Defeat(ui);
		GameObject repeat = Make.Inactive(Make.Obj("Window_RepeatTutorial", ui));
		gui.repeatTutorial = repeat.AddComponent<RepeatTutorial>();
		Make.Label(repeat.transform, "Lbl_Repeat", "Play the tutorial again?");
		Make.Button(repeat.transform, "Btn_Yes", repeat, "OnClickYes");
		Make.Button(repeat.transform, "Btn_No", repeat, "OnClickNo");

		// the tutorial's parts of the HUD and its tooltips
		tutorial.hudActionBtn = Find(h, "Btn_Action");
		tutorial.hudBag = bag;
		tutorial.hudMinimap = gui.cameraMinimap;
		tutorial.hudCamMinimap = camControls;
		tutorial.hudPlayerCard = card;
		tutorial.hudPotions = potions;
		tutorial.hudTrapDock = dock;
		tutorial.hudReleaseWave = gui.releaseBtn;
		tutorial.hudSkill1 = skill1;
		tutorial.hudSkill2 = skill2;
		// Index 0 is null and the loop starts at 1, so tooltipL1[0] stays null and step n is
		// stored at index n.
		string[] steps =
		{
			null, "Welcome, defender! Goblins come through the door.", "They run to this gate; each one that passes costs defense points.",
			"This is your hero: health, mana and level.", "Get ready before the goblins come: traps stop them on their way.",
			"Pick a trap from the dock and place it on a free spot.", "Traps cost gold; killing enemies earns more.",
			"Tap the ground to walk there, and release the wave when you are ready.", "Tap the action button to attack!"
		};
		tutorial.tooltipL1 = new GameObject[steps.Length];
		for (int i = 1; i < steps.Length; i++)
			tutorial.tooltipL1[i] = Tooltip(ui, "Window_Tip" + i, steps[i], guiObj);
		string[] events = { "Turn the camera with the arrows.", "Your charge is ready: aim and release!", "Drag to turn the trap before placing it.", "Low health! Drink a health potion.", "Low mana! Drink a mana potion." };
		tutorial.tooltipsEvent = new GameObject[events.Length];
		for (int i = 0; i < events.Length; i++)
			tutorial.tooltipsEvent[i] = Tooltip(ui, "Window_Event" + (GUITutorial.EventTriggerType)i, events[i], null);
	}

	/// <summary>
	/// Searches every descendant of root, including the root itself and inactive objects. First
	/// throws InvalidOperationException when nothing has the name.
	/// </summary>
	static GameObject Find(Transform root, string name)
	{
		return root.GetComponentsInChildren<Transform>(true).First(t => t.name == name).gameObject;
	}

	/// <summary>
	/// Creates a hidden tooltip. Substring(7) removes the "Window_" prefix that every caller uses,
	/// so "Window_Tip3" names its children Tip3_Bg, Tip3_Text and Btn_CloseTip3. A name shorter
	/// than 7 characters would throw.
	/// </summary>
	static GameObject Tooltip(Transform ui, string name, string text, GameObject closeTarget)
	{
		GameObject tip = Make.Inactive(Make.Obj(name, ui));
		string shortName = name.Substring(7);
		Make.Sprite(tip.transform, shortName + "_Bg", "Tooltip_Bg");
		Make.Label(tip.transform, shortName + "_Text", text);
		if (closeTarget != null)
			Make.Button(tip.transform, "Btn_Close" + shortName, closeTarget, "OnClickCloseTooltip");
		return tip;
	}

	static GameObject FloatingBarPrefab()
	{
		GameObject bar = Make.Prefab("FloatingBar");
		FloatingBar floating = bar.AddComponent<FloatingBar>();
		// The bar lasts 3 and floats 2 units above its target.
		floating.duration = 3;
		floating.offset = new Vector3(0, 2, 0);
		Make.Sprite(bar.transform, "HpBar_Bg", "Bar_Bg");
		floating.fill_Bar = Make.Sprite(bar.transform, "HpBar_Fill", "Bar_Hp");
		return bar;
	}

	static FloatingText FloatingTextPrefab()
	{
		GameObject go = Make.Prefab("FloatingText");
		FloatingText text = go.AddComponent<FloatingText>();
		text.lbl_Text = Make.Label(go.transform, "Lbl_FloatingText");
		// The floating text's tween is on the same object as the text component.
		text.TweenPosition = go.AddComponent<TweenPosition>();
		return text;
	}

	static GUIReward Victory(Transform ui)
	{
		GameObject window = Make.Inactive(Make.Obj("Window_Victory", ui));
		Transform t = window.transform;
		GUIReward reward = window.AddComponent<GUIReward>();
		// The victory window reads unlockables.xml and starts hidden.
		reward.xmlUnlockables = Make.Data("unlockables.xml");
		reward.lbl_LevelName = Make.Label(t, "Lbl_RewardLevel");
		reward.lbl_Gems = Make.Label(t, "Lbl_RewardGems");
		reward.lbl_HighestCombo = Make.Label(t, "Lbl_RewardCombo");
		reward.lbl_RecordCombo = Make.Label(t, "Lbl_RewardRecord");
		// Each deed label sits inside its own hidden Deed object.
		reward.lbl_deeds1 = Make.Label(Make.Inactive(Make.Obj("Deed1", t)).transform, "Lbl_Deed1");
		reward.lbl_deeds2 = Make.Label(Make.Inactive(Make.Obj("Deed2", t)).transform, "Lbl_Deed2");
		reward.lbl_deeds3 = Make.Label(Make.Inactive(Make.Obj("Deed3", t)).transform, "Lbl_Deed3");
		reward.fill_XpBar = Make.Sprite(t, "Fill_RewardXp", "Bar_Xp");
		reward.spr_Star1 = Make.Sprite(t, "Star1", "Star");
		reward.spr_Star2 = Make.Sprite(t, "Star2", "Star");
		reward.spr_Star3 = Make.Sprite(t, "Star3", "Star");
		reward.levelUp = Make.Inactive(Make.Obj("LevelUp", t));
		reward.lbl_LevelsReceived = Make.Label(reward.levelUp.transform, "Lbl_LevelsReceived");

		// The banners open when the window shows: their clip's events start the sequence.
		GameObject banners = Make.Obj("Banners", t);
		RewardAnimControl control = banners.AddComponent<RewardAnimControl>();
		Animation show = banners.AddComponent<Animation>();
		// The Show clip lasts 0.5 s and fires OnAnimationEvent at 0.1 s and AnimateBanners at 0.2
		// s on the banners object.
		show.AddClip("Show", new AnimationClip(0.5f, new AnimationEvent(0.1f, "OnAnimationEvent"), new AnimationEvent(0.2f, "AnimateBanners")));
		show.defaultClip = "Show";
		show.playAutomatically = true;
		control.lBanners = Make.Child<Animation>(banners.transform, "LeftBanner");
		control.rBanners = Make.Child<Animation>(banners.transform, "RightBanner");
		// Both banners play OpenFlag by default.
		control.lBanners.defaultClip = control.rBanners.defaultClip = "OpenFlag";
		control.lBanners.AddClip("OpenFlag", new AnimationClip(1f));
		control.rBanners.AddClip("OpenFlag", new AnimationClip(1f));
		// The reward info and options start hidden; their buttons target the victory window.
		control.info = Make.Inactive(Make.Obj("RewardInfo", banners.transform));
		control.options = Make.Inactive(Make.Obj("RewardOptions", banners.transform));
		Make.Button(control.options.transform, "Btn_Replay", window, "OnClickReplay");
		Make.Button(control.options.transform, "Btn_Menu", window, "OnClickMenu");
		return reward;
	}

	static GUIDefeat Defeat(Transform ui)
	{
		// The defeat window starts hidden, and its three buttons target the window itself.
		GameObject window = Make.Inactive(Make.Obj("Window_Defeat", ui));
		Transform t = window.transform;
		GUIDefeat defeat = window.AddComponent<GUIDefeat>();
		defeat.lbl_WaveCon = Make.Label(t, "Lbl_DefeatWaves");
		defeat.lbl_Gems = Make.Label(t, "Lbl_DefeatGems");
		defeat.lbl_HighestCombo = Make.Label(t, "Lbl_DefeatCombo");
		defeat.lbl_RecordCombo = Make.Label(t, "Lbl_DefeatRecord");
		defeat.spr_Item = Make.Sprite(t, "Spr_DefeatItem", "StoreItem_3");
		defeat.fill_XpBar = Make.Sprite(t, "Fill_DefeatXp", "Bar_Xp");
		defeat.levelUp = Make.Inactive(Make.Obj("DefeatLevelUp", t));
		Make.Button(t, "Btn_DefeatReplay", window, "OnClickReplay");
		Make.Button(t, "Btn_DefeatMenu", window, "OnClickMenu");
		Make.Button(t, "Btn_PowerUp", window, "OnClickPowerUp");
		return defeat;
	}

	/// <summary>The world as the player sees it: the hero and the enemies in play.</summary>
	public static string Describe()
	{
		// Content packages and map pins are reported in any scene. The hero, enemy and trap lines
		// only appear when a GameController object exists.
		StringBuilder sb = new StringBuilder();
		foreach (string content in new[] { "Backdrop(Clone)", "Scenery(Clone)" })
			if (GameObject.Find(content) != null) sb.AppendLine("content package shown: " + content);
		// A pin counts as shown only while its collider is enabled.
		foreach (LevelPinItem pin in Host.All<LevelPinItem>())
			if (pin.myCollider.enabled) sb.AppendLine("pin shown: " + pin.name);
		GameObject gameObj = GameObject.Find("GameController");
		// Menus have no GameController, so there the method returns only the content and pin
		// lines.
		if (gameObj == null) return sb.ToString();
		GameController game = gameObj.GetComponent<GameController>();
		if (game.player != null)
		{
			CharacterHealth health = game.player.GetComponent<CharacterHealth>();
			// Mana is floored (12.9 shows as 12), and " (dead)" is added while playerDead is true.
			sb.AppendLine("hero at " + game.player.transform.position + " hp " + health.HealthPoints + "/" + health.TotalHealthPoints + " mp " + Mathf.FloorToInt(health.ManaPoints) + (game.playerDead ? " (dead)" : ""));
		}
		foreach (Enemy enemy in Host.All<Enemy>())
			sb.AppendLine("enemy " + enemy.name + " at " + enemy.transform.position + " hp " + Mathf.RoundToInt(enemy.HealthPercent * 100) + "%" + (enemy.dead ? " (dead)" : ""));
		// Every trap found in the world is listed by name and position.
		foreach (TrapBehaviour trap in Host.All<TrapBehaviour>())
			sb.AppendLine("trap " + trap.name + " at " + trap.transform.position);
		return sb.ToString();
	}
}
