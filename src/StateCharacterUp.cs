/*
 * Drives the character upgrade screen: it finds its widgets by name, shows one role at a time as
 * an animated model with weapons, and fills the stat, price and costume panels from the user's
 * saved data and the game config. Start and FinishGuide run Init, which wires the buttons and
 * calls InitCharacterModel; that method then calls SetRoleInfo to refresh every panel for the
 * current selectRole. Upgrade, max-level and buy actions spend gold or diamonds through
 * UserInfoUtil, change the RoleInfo, refresh the panels through SetRoleInfo and then save.
 * Switching roles slides the old model out and rebuilds the new one through ChangeRole. OnDisable
 * stores the last chosen costume when the screen closes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Sirius.Protocol;
public class StateCharacterUp : SceneState
{

	GameObject guide1;
	GameObject guide2;
	GameObject locked;

	/// <summary>
	/// Scales every child whose name contains AnchorScale before Init builds the screen.
	/// </summary>
	void Start ()
	{
		guide1 = GenericHelper.FindChildByName (gameObject, "Guide1", true);
		guide2 = GenericHelper.FindChildByName (gameObject, "Guide2", true);
		
		GameObject[] list = GenericHelper.FindChildrenByPartName (gameObject, "AnchorScale", true);
		foreach (GameObject go in list) {
			GenericHelper.IpadScale(go);
		}		
		Init();
	}

	/// <summary>
	/// Hides both guide overlays and runs the whole Init setup again.
	/// </summary>
	void FinishGuide()
	{
		if (guide1) guide1.SetActive (false);
		if (guide2) guide2.SetActive (false);
		Init();
	}

	/// <summary>
	/// Looks up all widgets by name and wires the button handlers. It picks the role to show,
	/// builds its model and stat panels, and registers the upgrade button as the target of the
	/// first-upgrade guide step.
	/// </summary>
	void Init ()
	{
		UIStateManager.share.ShowCommon(true);
		SetBackGround();

		UIStateManager.share.SetMusicAndVoice();
		
		GameObject Main = GenericHelper.FindChildByName(transform.root.gameObject, "Main", true);
		if (Main != null) {
			Main.SetActive (true);
		}
		
		// The mission flag is read once and cleared at once, so a later Init falls back to the
		// saved costume. If the role from the mission is unlocked, its saved costume becomes the
		// current one.
		if (GameRuntimeData.isEnterFromMission) {
			GameRuntimeData.isEnterFromMission = false;
			selectRole = GameRuntimeData.selectFromMissionId;
			roleInfo = UserInfoUtil.GetOneRoleInfo (selectRole);
			if (roleInfo.IsUnLock ()) {
				GameDataMng.UserInfo.currentSelectCostume = GameDataMng.UserInfo.costumeSelectList [selectRole];
			}

		} else {
			// Costume ids carry the role in their thousands digit, counted from 1. For example,
			// costume 3002 gives 3002 / 1000 - 1 = role index 2.
			selectRole = GameDataMng.UserInfo.currentSelectCostume / 1000 - 1;
			roleInfo = UserInfoUtil.GetOneRoleInfo (selectRole);
		}

		characterName = GenericHelper.FindChildByName (gameObject, "CharacterName" , true);
		roleName = GenericHelper.FindChildWidgetByName<UILabel> (gameObject, "roleName", true);
		roleName.text = roleInfo.GetNameUI();

		labelMaxLevel = GenericHelper.FindChildWidgetByName<UILabel> (characterName, "LabelMaxLevel", true);
		labelCurrentLevel = GenericHelper.FindChildWidgetByName<UILabel> (characterName, "LabelCurrentLevel", true);

		GameObject prop2 = GenericHelper.FindChildByName (gameObject, "Prop2", true);		
		GameObject prop3 = GenericHelper.FindChildByName (gameObject, "Prop3", true);		
		GameObject prop4 = GenericHelper.FindChildByName (gameObject, "Prop4", true);		
		
		arrow2 = GenericHelper.FindChildByName (prop2, "Arrow", true);		
        New2 = GenericHelper.FindChildByName(prop2, "LabelNew", true);		
		
		arrow3 = GenericHelper.FindChildByName (prop3, "Arrow", true);		
        New3 = GenericHelper.FindChildByName(prop3, "LabelNew", true);		
		
		arrow4 = GenericHelper.FindChildByName (prop4, "Arrow", true);		
        New4 = GenericHelper.FindChildByName(prop4, "LabelNew", true);

        labelOld2 = GenericHelper.FindChildWidgetByName<UILabel>(prop2, "LabelOld", true);
        labelNew2 = GenericHelper.FindChildWidgetByName<UILabel>(prop2, "LabelNew", true);		
		
		labelOld3 = GenericHelper.FindChildWidgetByName<UILabel>(prop3, "LabelOld", true);
        labelNew3 = GenericHelper.FindChildWidgetByName<UILabel>(prop3, "LabelNew", true);		
		
		labelOld4 = GenericHelper.FindChildWidgetByName<UILabel>(prop4, "LabelOld", true);
        labelNew4 = GenericHelper.FindChildWidgetByName<UILabel>(prop4, "LabelNew", true);		
		
		roleIntroduce = GenericHelper.FindChildByName (gameObject, "roleIntroduceLabel", true);

		uiGrid = GenericHelper.FindChildByName (gameObject, "UIGrid", true);

		mRoot = GenericHelper.FindChildByName (gameObject, "Test", true);		
		MainBackground = GenericHelper.FindChildByName (transform.root.gameObject, "RoleInfoBG", true);
		MainBackground.SetActive (true);

		buttonReturn = GenericHelper.FindChildByName (gameObject, "Button - Return", true);
		buttonUpgrade = GenericHelper.FindChildByName (gameObject, "ButtonUpgrade", true);
		buttonMaxLevel = GenericHelper.FindChildByName (gameObject, "ButtonMaxLevel", true);
		characterPiot = GenericHelper.FindChildByName (gameObject, "PivotOfRole", true);
		spriteMax = GenericHelper.FindChildByName (gameObject, "SpriteMax", true);

		// Both masks start hidden. Only OnSelectState shows them again.
		maskOne = GenericHelper.FindChildByName (gameObject, "SpriteMask", true);
		maskTwo = GenericHelper.FindChildByName (gameObject, "LabelExpect", true);
		if (maskOne) maskOne.SetActive (false);
		if (maskTwo) maskTwo.SetActive (false);

		m_locked = GenericHelper.FindChildByName (gameObject, "locked", true);
		
		// The number of owned role entries is the wrap-around bound for the left and right switch
		// buttons.
		roleAmount = GameDataMng.UserInfo.userRoles.Count;
		
		// The unlock and level-up effects are kept as scene objects. They are replayed by
		// deactivating and then reactivating them.
		fx_unlock = GenericHelper.FindChildByName (gameObject, "fx_ui_unlock_y", true);
		fx_upgrade = GenericHelper.FindChildByName (gameObject, "fx_character_levelup", true);
		
		buttonBuyRole = GenericHelper.FindChildByName (gameObject, "Button - RoleBuy", true);
		UIEventListener.Get (buttonBuyRole).onClick = OnBuyRole;
	

		GameObject ButtonRight = GenericHelper.FindChildByName (gameObject, "ButtonRight", true);
		GameObject ButtonLeft = GenericHelper.FindChildByName (gameObject, "ButtonLeft", true);

		UIEventListener.Get (ButtonRight).onClick = OnChangeRoleRight;
		UIEventListener.Get (ButtonLeft).onClick = OnChangeRoleLeft;
		UIEventListener.Get(buttonReturn).onClick = (GameObject go) =>{ OnReturnCharacter(); };
		UIEventListener.Get(buttonUpgrade).onClick = (GameObject go) =>{ OnButtonUpgrade(); };
		UIEventListener.Get(buttonMaxLevel).onClick = (GameObject go) =>{ OnButtonRoleMax(); };

		int currentCostume = GameDataMng.UserInfo.costumeSelectList[selectRole];
		roleIntroduce.GetComponent<UILabel>().text = GameDataMng.GameInfo.CostumeConfigs[currentCostume].showDescription;

		InitCharacterModel ();

		ShowHeartHp();

		GameRuntimeData.currentCostume = GameDataMng.UserInfo.currentSelectCostume;

		PlayerGuideMain.share.InitData(
			buttonUpgrade.transform
			,new Transform[]{
			buttonUpgrade.transform
		}
			,GuideManager.GuideType.FirstUpgradeRole
			,null);
		
	}

	/// <summary>
	/// Upgrades the shown role by one level if the player can pay. It does nothing at max level.
	/// When the price item is gold or diamond but the player lacks enough, it opens a prompt that
	/// can lead to the matching charge screen.
	/// </summary>
	public void OnButtonUpgrade()
	{
		if (roleInfo.Level >= roleInfo.GetMaxLevel()) {
			return;
		}
		
		// Points the guide at the return button as the next step. This runs before the price
		// check, so it happens even when the upgrade is not affordable.
		PlayerGuideMain.share.InitData (
			buttonReturn.transform
			, new Transform[]{	buttonReturn.transform }
			, GuideManager.GuideType.FourthReturnMainMenu 
			, null
			);


		int itemID;
		int price;

		roleInfo.GetUpgradePrice (out itemID, out price);
		ItemConfig itemConfig;
		if (GameDataMng.GameInfo.ItemConfig.TryGetValue (itemID, out itemConfig) && itemConfig != null) {		
			
			// bEnough stays false for any price item other than gold or diamond. In that case the
			// method returns with no prompt and no upgrade.
			bool bEnough = false;		
			if(itemID == (int)ItemTypeEnum.ITEMSTYPE_GOLD)			
				bEnough  = GameDataMng.UserInfo.Gold >= price;		
			else if(itemID == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND)			
				bEnough  = GameDataMng.UserInfo.Diamond >= price;
			
			if(!bEnough){				
				if(itemID == (int)ItemTypeEnum.ITEMSTYPE_GOLD){					
					createInforTalkLabel("金币不足，是否去购买金币？", 1);				
				}				
				else if(itemID == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND){					
					createInforTalkLabel("钻石不足，是否去购买钻石？", 2);				
				}				
				return;			
			}

			GameRuntimeData.SetDailyMission ("UpgradeRole", 1);
			
			if (itemID == (int)ItemTypeEnum.ITEMSTYPE_GOLD) {
				UserInfoUtil.UseGold (price);
				UpgradeInfo (itemID);
				// Turning the effect off before on re-enables the object, so it plays again even
				// if it was left active by an earlier upgrade.
				fx_upgrade.SetActive(false);
				fx_upgrade.SetActive(true);
				UserInfoUtil.Save();
			}
			else if (itemID == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND) {
				// The diamond path also reports the spend to TalkingData with the role's display
				// name.
				UserInfoUtil.UseDiamond (price);
				TalkingDataHelper.OnPurchaseItem("升级角色： " + roleInfo.GetNameUI(), 1, price);
				fx_upgrade.SetActive(false);
				fx_upgrade.SetActive(true);
				UpgradeInfo (itemID);
				UserInfoUtil.Save();
			}
		} 
		else {
			Debug.LogError("Cannot find item by id "+itemID);
		}	
	}
	
	void SetMission ()
	{
		
	}
	
	/// <summary>
	/// Raises the gold or diamond change flag that matches the currency spent, then adds one level.
	/// It then refreshes the common UI, the role's daily-mission counter and the role panels, and
	/// sends the max-level event if this level reached the cap.
	/// </summary>
	void UpgradeInfo (int itemID)
	{
		if (itemID == (int)ItemTypeEnum.ITEMSTYPE_GOLD) {
			GameRuntimeData.goldChange = true;
		}
		else if (itemID == (int)ItemTypeEnum.ITEMSTYPE_DIAMOND) {
			GameRuntimeData.diamondChange = true;
		}
		
		roleInfo.AddOneLevel ();
		UIStateManager.share.ShowCommon (true);
		SetDailyMission ();
		SetRoleInfo (selectRole);
		SetMaxLevelTalkingData ();
	}
	
	/// <summary>
	/// Fires only when the level equals the cap exactly. The event map has one entry, keyed by the
	/// role's internal name.
	/// </summary>
	void SetMaxLevelTalkingData ()
	{
		if (roleInfo.Level == roleInfo.GetMaxLevel()){
			Dictionary<string, object> eventMap = new Dictionary<string, object>();
			eventMap.Add(roleInfo.GetName(), "MaxLevel");
			TalkingDataHelper.OnEvent("RoleMaxLevel", eventMap);
		}
	}
	
	void SetDailyMission ()
	{
		GameRuntimeData.SetDailyMission (roleInfo.GetName (), 1);
	}
	
	/// <summary>
	/// Closes the guide, marks the guide as finished the first time this runs and saves, then
	/// returns to the main menu.
	/// </summary>
	public void OnReturnCharacter ()
	{
		PlayerGuideMain.share.InitData(null, null, GuideManager.GuideType.end_guide ,null);
		if (!GameDataMng.UserInfo.finishGuide) {
			GameDataMng.UserInfo.finishGuide = true;
			UserInfoUtil.Save ();
		}
		UIStateManager.share.ToStateMainMenu ();
	}
	
	
	/// <summary>
	/// Returns true as soon as any owned role is at max level. An empty role list gives false.
	/// </summary>
	bool IsOneRoleMax ()
	{
		foreach (var item in GameDataMng.UserInfo.userRoles) {
			if (item.Value.IsMaxLevel ()) {
				return true;
			}
		}
		
		return false;
	}
	
	
	/// <summary>
	/// Loads the UI prefab of the selected role's current costume and adds it under the pivot. It
	/// then slides it into place and refreshes the panels, weapons and tint. If the prefab cannot
	/// be loaded, it returns before anything is built or refreshed.
	/// </summary>
	void InitCharacterModel ()
	{	
		int currentCostume = GameDataMng.UserInfo.costumeSelectList [SelectRole];		
		string uiPrefab = GameDataMng.GameInfo.CostumeConfigs [currentCostume].uiPrefab;		
		GameObject costume =Resources.Load<GameObject>(uiPrefab);

		if (!costume) {
			return;
		}
		
		characterPiot.transform.rotation = Quaternion.identity;
		uiCharacter = NGUITools.AddChild (characterPiot, costume);
		
		Vector3 tempV3 = new Vector3 ();
		// On first display the model starts 2 units to the left of its spot and slides right over
		// 1 second.
		if (firstChange) {
			tempV3 = uiCharacter.transform.localPosition;
			uiCharacter.transform.localPosition -= new Vector3 (2f, 0, 0);
			iTween.MoveTo (uiCharacter, iTween.Hash ("position", tempV3, "time", 1f, "islocal", true
			                                        , "oncompletetarget", gameObject, "oncomplete", "SetRoleInfo", "oncompleteparams", selectRole));
		} else if (!firstChange) {
			// judgeDirection 0 comes from the left button. The model starts 2 units right of its
			// spot and moves to x - 2. Direction 1 mirrors this. The target keeps only x, so y and
			// z go to 0.
			if (judgeDirection == 0) {
				uiCharacter.transform.localPosition += new Vector3 (2f, 0, 0);
				tempV3 = new Vector3 (uiCharacter.transform.localPosition.x - 2, 0, 0);
			} else if (judgeDirection == 1) {
				uiCharacter.transform.localPosition -= new Vector3 (2f, 0, 0);
				tempV3 = new Vector3 (uiCharacter.transform.localPosition.x + 2, 0, 0);
			}
			// The tween calls SetRoleInfo again with the role index when it ends. The panels are
			// therefore refreshed twice: once below and once about a second later.
			iTween.MoveTo (uiCharacter, iTween.Hash ("position", tempV3, "time", 1f, "islocal", true
			                                        , "oncompletetarget", gameObject, "oncomplete", "SetRoleInfo", "oncompleteparams", selectRole));
		}

		// The costume with this id gets an extra looping effect parented to the model. Because the
		// effect is a child of the model, it goes away with it.
		SetRoleInfo (selectRole);
        if (currentCostume == 2001)
        {
            GameObject prefab = Resources.Load("Effects/Player/fx_typhoon_UI") as GameObject;
            GameObject fx = Spawner.Spawn(prefab, Vector3.zero, Quaternion.identity);
            fx.transform.SetParent(uiCharacter.transform, false);
            StartCoroutine(PlayFx(fx));
        }

		ShowCharacter();
		ShowWeapon ();
	}


	/// <summary>
	/// Removes any previous weapon models, then attaches the main weapon's UI prefab to the model's
	/// main hand. A second copy goes to the off hand when the weapon data marks it as off-hand.
	/// </summary>
	private void ShowWeapon ()
	{
		WeaponData wd =  GameRuntimeData.GetWeaponData( GameDataMng.UserInfo.MainWeapon );
		ClearWeapon ();
		GameObject weap = Resources.Load<GameObject>(wd.prefabUI);
		if (weap == null) return;
		ShowOneWeapon (weap, ref weaponRight, "main_hand");

		if (wd.offHand) {
			ShowOneWeapon (weap, ref weaponLeft, "off_hand");		
		}
	}

	void ClearWeapon()
	{
		if (weaponLeft) Destroy (weaponLeft.gameObject);
		if (weaponRight) Destroy (weaponRight.gameObject);
	}

	/// <summary>
	/// Places the weapon under the weaponScale node inside the named hand node of the current
	/// model. It applies the same layer and tint as the body, and returns the new object through
	/// the ref field so ClearWeapon can remove it later.
	/// </summary>
	void ShowOneWeapon (GameObject prefab, ref GameObject weapon, string name)
	{
		GameObject con = GenericHelper.FindChildByName(uiCharacter, name, true);
		GameObject weaponStore = GenericHelper.FindChildByName (con, "weaponScale", true);
		weapon = NGUITools.AddChild (weaponStore, prefab);
		GenericHelper.SetLayer (weapon, layer);
		MeshRenderer weapSkin = weapon.GetComponentInChildren<MeshRenderer> ();
		weapSkin.material.color = color;
	}
	
	/// <summary>
	/// Repeats a show/hide cycle that lasts loopAnimationTime: hidden for 0.2 s, then shown for the
	/// rest. It stops when the effect has been destroyed, and Unity's null check catches that case.
	/// </summary>
	IEnumerator PlayFx (GameObject fx)
	{
		while(true){
			yield return new WaitForSeconds (0.2f);
			if (fx == null) {
				yield break;
			}
			fx.SetActive (true);
			yield return new WaitForSeconds (GameRuntimeData.loopAnimationTime - 0.2f);
			
			if (fx == null) {
				yield break;
			}
			fx.SetActive (false);
		}
	}
	
	
	/// <summary>
	/// Rebuilds every panel for one role: name, level, heart, description, costume icons, current
	/// and next stats, and which of the lock, buy, upgrade and max buttons show.
	/// </summary>
	void SetRoleInfo (int selectRole)
	{
		// Removes the icons from the previous call before ShowCostumes adds the new role's icons.
		ClearItemList ();
		
		int currentCostume = GameDataMng.UserInfo.costumeSelectList [selectRole];
		int skillID = GameDataMng.GameInfo.CostumeConfigs [currentCostume].additionalSkillID;
		
		WeaponData weaponIntroduce = GameRuntimeData.GetWeaponData (skillID);
		
		roleInfo = UserInfoUtil.GetOneRoleInfo (selectRole);
		roleName.text = roleInfo.baseData().nameUI;

		labelMaxLevel.text = string.Format("/{0}", roleInfo.GetMaxLevel().ToString());
		labelCurrentLevel.text = roleInfo.Level.ToString();

		ShowHeartHp();
		
		roleIntroduce.GetComponent<UILabel>().text = GameDataMng.GameInfo.CostumeConfigs[currentCostume].showDescription;
		
		ShowCostumes (selectRole);

		// Stats grow in equal steps. For example, with damage 10, damageMax 30 and max level 10,
		// the step is 2. Level 3 shows 10 + 2 * 2 = 14 now and 16 after the upgrade.
		float gapDamage = (weaponIntroduce.damageMax - weaponIntroduce.damage) / roleInfo.GetMaxLevel ();
		float currentDamage = weaponIntroduce.damage + (roleInfo.Level-1) * gapDamage;
		// Action time rises by continueTime per level above 1, and cooldown falls by timeCD per
		// level.
		float currentActionTime = weaponIntroduce.usedTime + (roleInfo.Level - 1) * roleInfo.baseData().continueTime;
		float currentCoolingTime = weaponIntroduce.coolingTime - (roleInfo.Level - 1) * roleInfo.baseData().timeCD;
		
		// At max level every action button hides and the next-value arrows are turned off. The
		// current damage label shows damageMax itself instead of the step formula.
		if (roleInfo.Level >= roleInfo.GetMaxLevel ()) {
			m_locked.SetActive (false);
			buttonBuyRole.SetActive (false);
			buttonUpgrade.SetActive (false);
			buttonMaxLevel.SetActive (false);
			spriteMax.SetActive (true);
			SetUpgradeInfo (false);
			labelOld2.text = (weaponIntroduce.damageMax).ToString("0");
			labelOld3.text = currentActionTime.ToString("0") + "秒";
			labelOld4.text = currentCoolingTime.ToString("0") + "秒";

		} else if (roleInfo.Level < roleInfo.GetMaxLevel ()) {
			spriteMax.SetActive (false);
			if (roleInfo.IsUnLock ()) {
				m_locked.SetActive (false);
				buttonBuyRole.SetActive (false);
				buttonUpgrade.SetActive (true);
				buttonMaxLevel.SetActive (true);
		
			} else {
				m_locked.SetActive (true);
				buttonBuyRole.SetActive (true);
				buttonUpgrade.SetActive (false);
				buttonMaxLevel.SetActive (false);
			}

			GameObject spr = GenericHelper.FindChildByName (buttonUpgrade, "Sprite", true);
			GameObject lab = GenericHelper.FindChildByName (buttonUpgrade, "Label", true);
            UILabel buttonMax = GenericHelper.FindChildWidgetByName<UILabel>(buttonMaxLevel, "Price", true);
			buttonMax.text = roleInfo.GetMaxCost().ToString();
			int itemID;
			int price;
			float upgradeScore;

			roleInfo.GetUpgradePrice (out itemID, out price);
			roleInfo.GetUpgradeScore (out upgradeScore);
			ItemConfig itemConfig;
			// The upgrade button shows the price item's icon and the amount. The New labels
			// preview the values one level higher.
			if (GameDataMng.GameInfo.ItemConfig.TryGetValue(itemID, out itemConfig) && itemConfig != null) {				
				SetUpgradeInfo(true);			
				spr.GetComponent<UISprite>().spriteName = itemConfig.Image;			
				lab.GetComponent<UILabel>().text = price.ToString();						
				labelOld2.text = (currentDamage).ToString("0");
				labelOld3.text = currentActionTime.ToString("0") + "秒";
				labelOld4.text = currentCoolingTime.ToString("0") + "秒";
				labelNew2.text = (currentDamage + gapDamage).ToString("0");
				labelNew3.text = (currentActionTime + roleInfo.baseData().continueTime).ToString("0") + "秒";
				labelNew4.text = (currentCoolingTime - roleInfo.baseData().timeCD).ToString("0") + "秒";
			} 
			else {			
				Debug.LogError("cannot find item by id: "+itemID);			
			}
			
		}
		
		
		// This block runs after the branches above and decides the final lock and buy state of a
		// locked role. A nonzero unlock condition hides both the lock and the buy button.
		// Condition 0 shows them with a diamond price when one is set, otherwise a gold price.
		if (!roleInfo.IsUnLock ()) {
			int unlockConditionType = roleInfo.GetUnlockCondition ();
			if (unlockConditionType != 0) {
				m_locked.SetActive (false);
				buttonBuyRole.SetActive (false);
			} else {
				m_locked.SetActive (true);
				buttonBuyRole.SetActive (true);
				var spriteBuy = GenericHelper.FindChildWidgetByName<UISprite> (buttonBuyRole, "Sprite", true);
				var costBuy = GenericHelper.FindChildWidgetByName<UILabel> (buttonBuyRole, "Labelcost", true);
				if (roleInfo.GetPriceDiamond() > 0) {
					spriteBuy.spriteName = "diamond";
					costBuy.text = roleInfo.GetPriceDiamond().ToString();
				} else {
					spriteBuy.spriteName = "money";
					costBuy.text = roleInfo.GetPriceGold().ToString();
				}

				SetUpgradeInfo(true);
			}
		}
	}

	/// <summary>
	/// Shows or hides the three arrow and next-value label pairs together.
	/// </summary>
	void SetUpgradeInfo(bool flag)
	{
        arrow2.SetActive(flag);
        New2.SetActive(flag);

        arrow3.SetActive(flag);
        New3.SetActive(flag);
		
        arrow4.SetActive(flag);
        New4.SetActive(flag);		
	}
	
	
	List<GameObject> hpList = new List<GameObject> ();
	
	/// <summary>
	/// Shows the role's base heart value in the HP label under Prop1.
	/// </summary>
	void ShowHeartHp ()
	{
		//hp		
		RoleInfo selectRoleInfo = UserInfoUtil.GetOneRoleInfo (selectRole);		
		PlayerData updateData = selectRoleInfo.baseData ();		
		int hp = updateData.heart;		
		if (hpList.Count > 0) {			
			int count = hpList.Count;			
			for(int i = count-1; i >= 0; -- i){				
				Destroy(hpList[i]);				
				hpList.Remove(hpList[i]);			
			}		
		}
		
		hpList.Clear ();
		GameObject prop1 = GenericHelper.FindChildByName (gameObject, "Prop1", true);
		GameObject hpLabel = GenericHelper.FindChildByName (prop1, "HP", true);
		hpLabel.GetComponent<UILabel> ().text = hp.ToString ();		
	}
	
	
	/// <summary>
	/// Body and weapon models share this tint and render layer.
	/// </summary>
	Color color = new Color (0.5882353f,0.5882353f,0.5882353f);
	string layer = "ModelUI";
	void ShowCharacter ()
	{
		GenericHelper.SetLayer (uiCharacter, layer);
		SkinnedMeshRenderer skin = uiCharacter.GetComponentInChildren<SkinnedMeshRenderer> ();
		 
		skin.material.color = color;
	}
	
	
	/// <summary>
	/// Builds five outfit slots from the grid's template. The first is selected and labelled as the
	/// starting suit, and the rest are masked with empty labels. repositionNow makes UIGrid lay
	/// them out again.
	/// </summary>
	void InitClothesList ()
	{		
		objGrid = GenericHelper.FindChildByName (gameObject, "UIGrid", true);		
		objTemplate = GenericHelper.FindChildByName (objGrid, "Template_Item", true);				
		clothesList.Clear ();		
		for (int i = 0; i < 5; ++i) {						
			
			GameObject clothesButton = NGUITools.AddChild (objGrid, objTemplate);				
			GameObject select = GenericHelper.FindChildByName (clothesButton, "Spriteselect", true);		
			GameObject shopName = GenericHelper.FindChildByName (clothesButton, "ShopName", true);		
			GameObject label = GenericHelper.FindChildByName (shopName, "Label", true);
			GameObject mask = GenericHelper.FindChildByName (clothesButton, "SuitMask", true);
			
			select.SetActive (false);						
			if (i==0) {							
				select.SetActive (true);							
				label.GetComponent<UILabel> ().text = "初始套装";				
			} else {
				mask.SetActive(true);
				label.GetComponent<UILabel> ().text = string.Empty;			
			}						
			
			clothesButton.SetActive (true);						
			clothesList.Add (clothesButton);				
		}						
		
		objGrid.GetComponent<UIGrid> ().repositionNow = true;	
	}
	
	/// <summary>
	/// Highlights only the clicked slot. Picking any slot but the first shows both masks, and
	/// picking the first hides them.
	/// </summary>
	void OnSelectState (GameObject go)
	{		
		for (int i = 0; i < clothesList.Count; i++) {			
			GameObject select = GenericHelper.FindChildByName (clothesList [i], "Spriteselect", true);			
			if (clothesList [i] == go) {				
				select.SetActive (true);
				if (i != 0) {
					maskTwo.SetActive(true);
					maskOne.SetActive(true);
				} else {
					maskTwo.SetActive(false);
					maskOne.SetActive(false);
				}
			} else {
				select.SetActive (false);
			}			
		}		
	}
	
	void clearClothList ()
	{		
		for (int i = 0; i < clothesList.Count; i++) {			
			Destroy (clothesList [i]);			
		}		
		clothesList.Clear ();	
	}
	
	/// <summary>
	/// Shows a message box with the given text. When it returns button 1, it opens the charge
	/// screen for the same type, where 1 is used for gold and 2 for diamonds in this class.
	/// </summary>
	public void createInforTalkLabel (string str, int type)
	{		
		MessageBoxData data = new MessageBoxData ();		
		
		data.body = str;		
		UIMessageBox.Create (SceneState.mUIRoot, data, delegate(int n) {			
			if (n == 1) {									
				if (type == 1) {						
					UIStateManager.share.ToStateCharge (1);					
				} else if (type == 2) {						
					UIStateManager.share.ToStateCharge (2);					
				}				
			}			
		});	
	
	}
	
	/// <summary>
	/// Adds one UICostumeItem icon for each costume whose key / 1000 equals the role index + 1, so
	/// role 0 gets keys 1000 to 1999. Each icon is passed the shared screen objects and tracked in
	/// itemList for ClearItemList.
	/// </summary>
	void ShowCostumes (int selectRole)
	{
		
		costumeIcon = Instantiate (Resources.Load ("UI/Prefab/CostumeIcon")) as GameObject;
		GameObject objTemplate = GenericHelper.FindChildByName (uiGrid, "Template_Item", true);
		GameRuntimeData.costumeIconID = GameDataMng.UserInfo.costumeSelectList [selectRole];
		foreach (var item in GameDataMng.UserInfo.costumeList) {
			int role = item.Key / 1000;
			if (role == selectRole +1) {
				// The icon stays inactive while its component is added and initialised. It is
				// activated only after init has set its fields.
				GameObject icon = NGUITools.AddChild (uiGrid, objTemplate);
				icon.SetActive (false);
				UICostumeItem uiCostume = icon.AddComponent<UICostumeItem>();
				uiCostume.mRoot = mRoot;
		
				uiCostume.skillIntroduction = roleIntroduce;
				uiCostume.characterPiot = characterPiot;
				uiCostume.costumeIcon = costumeIcon;
				uiCostume.buttonUpgrade = buttonUpgrade;
				uiCostume.buttonBuyRole = buttonBuyRole;
		
				uiCostume.init (item.Key, item.Value);
				icon.SetActive (true);
				itemList.Add (uiCostume);
		
			}
			
		}
		uiGrid.GetComponent<UIGrid> ().repositionNow = true;
	}
	
	private  void ClearItemList ()
	{		
		foreach (var item in itemList) {			
			if (item && item.gameObject) {				
				Destroy (item.gameObject);			
			}		
		}		
		itemList.Clear ();	
	}
	
	List<UICostumeItem> itemList = new List<UICostumeItem>();
	void SetBackGround ()
	{
		Background.share.SetBackGround ();
	}	
	
	/// <summary>
	/// Steps to the previous role, wrapping from 0 to the last index. The old model is moved out of
	/// the pivot to RolePiot and slid 1000 units left over 2 seconds, then destroyed. Moving it out
	/// first lets InitCharacterModel add the new model under an empty pivot.
	/// </summary>
	public void OnChangeRoleLeft (GameObject go)
	{
		SelectRole --;
		if (SelectRole < 0) {
			SelectRole = roleAmount - 1;
		}
		firstChange = false;
		GameObject character = GenericHelper.FindChildByPartName (characterPiot, "Character", true);
		GameObject rolePiot = GenericHelper.FindChildByName (gameObject, "RolePiot", true);
		character.transform.parent = rolePiot.transform;
		
		Vector3 tempV3 = new Vector3 (character.transform.localPosition.x - 1000f, 0, 0);

		iTween.MoveTo (character, iTween.Hash ("position", tempV3, "time", 2f, "islocal", true
		                                       , "oncompletetarget", gameObject, "oncomplete", "DestroyPastRole", "oncompleteparams", character));
		
		judgeDirection = 0;
		
		ChangeRole ();
	}

	/// <summary>
	/// Mirrors OnChangeRoleLeft: it steps forward, wraps past the last index to 0, and slides the
	/// old model right.
	/// </summary>
	public void OnChangeRoleRight (GameObject go)
	{
		SelectRole ++;
		if (SelectRole >= roleAmount) {
			SelectRole = 0;
		}
		firstChange = false;
		GameObject character = GenericHelper.FindChildByPartName (characterPiot, "Character", true);
		GameObject rolePiot = GenericHelper.FindChildByName (gameObject, "RolePiot", true);
		character.transform.parent = rolePiot.transform;
		
		Vector3 tempV3 = new Vector3 (character.transform.localPosition.x + 1000f, 0, 0);
		iTween.MoveTo (character, iTween.Hash ("position", tempV3, "time", 2f, "islocal", true
		                                       , "oncompletetarget", gameObject, "oncomplete", "DestroyPastRole", "oncompleteparams", character));
		judgeDirection = 1;
		
		ChangeRole ();
	}
	
	/// <summary>
	/// Sets the role straight to max level for the diamond cost from GetMaxCost. It then refreshes
	/// the panels and saves. If diamonds fall short, it offers the diamond charge screen.
	/// </summary>
	public void OnButtonRoleMax ()
	{
		RoleInfo oneRoleInfo = UserInfoUtil.GetOneRoleInfo (selectRole);
		if (GameDataMng.UserInfo.Diamond >= oneRoleInfo.GetMaxCost ())
		{
			oneRoleInfo.Level = oneRoleInfo.GetMaxLevel ();
			UserInfoUtil.UseDiamond (oneRoleInfo.GetMaxCost ());
			fx_upgrade.SetActive(false);
			fx_upgrade.SetActive(true);
			GameRuntimeData.diamondChange = true;
			UIStateManager.share.ShowCommon (true);
			SetDailyMission ();
			SetRoleInfo (selectRole);
			UserInfoUtil.Save();
		} else {
			createInforTalkLabel("钻石不足，是否去购买钻石？", 2);
			return;
		}
	}

	/// <summary>
	/// Hides every action widget while the new model slides in, so stale buttons never show;
	/// SetRoleInfo shows the right ones again. It selects the role in user data and starts the
	/// background change. The costume becomes the one stored on close only if the role is unlocked.
	/// </summary>
	void ChangeRole ()
	{
		m_locked.SetActive (false);
		buttonBuyRole.SetActive (false);
		buttonUpgrade.SetActive (false);
		spriteMax.SetActive (false);
		buttonMaxLevel.SetActive (false);
			
		roleInfo = UserInfoUtil.GetOneRoleInfo (SelectRole);
		if (roleInfo.IsUnLock ()) {
			GameRuntimeData.currentCostume = GameDataMng.UserInfo.costumeSelectList [SelectRole];

		}
		UserInfoUtil.SelectRole (SelectRole);
		
		// Stopping all coroutines also ends the effect loop of the departing model before the
		// background coroutine starts.
		StopAllCoroutines (); 
		StartCoroutine(Background.share.OnChangeBackGround());
		
		GameRuntimeData.currentSelectPeople = SelectRole;
		InitCharacterModel ();
	}
	
	/// <summary>
	/// Setting through the property also copies the index into GameRuntimeData.currentSelectPeople.
	/// Init assigns the field directly.
	/// </summary>
	public int SelectRole {
		get {
			return selectRole;
		}
		
		set {
			selectRole = value;
			GameRuntimeData.currentSelectPeople = selectRole;
		}
	}
	
	/// <summary>
	/// Buys a locked role whose IsLock is 0. A diamond price is used when it is above zero,
	/// otherwise the gold price. The currency is spent before BuyRoleInAllSituation runs, and the
	/// purchase is saved afterward.
	/// </summary>
	void OnBuyRole (GameObject go)
	{
		if (roleInfo.IsUnLock ())
			return;
		
		if (roleInfo.IsLock == 0) {
			if (roleInfo.GetPriceDiamond() > 0) {
				if (GameDataMng.UserInfo.Diamond >= roleInfo.GetPriceDiamond()) {
					UserInfoUtil.UseDiamond (roleInfo.GetPriceDiamond());
					GameRuntimeData.diamondChange = true;
					BuyRoleInAllSituation (roleInfo);
					UserInfoUtil.Save();
				} else {
					createInforTalkLabel ("钻石不足，是否去购买钻石？", 2);
					return;
				}
			} else {
				if (GameDataMng.UserInfo.Gold >= roleInfo.GetPriceGold()) {
					UserInfoUtil.UseGold (roleInfo.GetPriceGold());
					GameRuntimeData.goldChange = true;
					BuyRoleInAllSituation (roleInfo);
					UserInfoUtil.Save ();
				} else {
					createInforTalkLabel ("金币不足，是否去购买金币？", 1);
					return;
				}
			}
		}

		
	}
	
	/// <summary>
	/// Unlocks the role once. Its base costume key is (index + 1) * 1000, for example 2000 for role
	/// 1, and the method returns if that entry is already true. Otherwise it plays the unlock
	/// effect, adds the role, raises it one level and refreshes the panels. It then marks the base
	/// costume as owned and reports a diamond price to TalkingData.
	/// </summary>
	void BuyRoleInAllSituation (RoleInfo roleInfo)
	{
		if (GameDataMng.UserInfo.costumeList [(SelectRole + 1) * 1000]) {
			return;
		}		
		
		fx_unlock.SetActive(false);
		fx_unlock.SetActive(true);
		m_locked.SetActive (false);		
		buttonBuyRole.SetActive (false);		
		
		buttonUpgrade.SetActive (true);		
		buttonMaxLevel.SetActive (true);		
		
		UserInfoUtil.AddCharacter (roleInfo);		
		roleInfo.AddOneLevel ();		
		SetRoleInfo (selectRole);		
		UIStateManager.share.ShowCommon (true);				
		
		GameRuntimeData.currentCostume = GameDataMng.UserInfo.costumeSelectList [SelectRole];		
		GameDataMng.UserInfo.costumeList [(SelectRole + 1) * 1000] = true;		
		if (roleInfo.GetPriceDiamond() > 0) {									
			TalkingDataHelper.OnPurchaseItem("解锁角色： " + roleInfo.GetNameUI(), 1, roleInfo.GetPriceDiamond());	
		}	
	}
	
	void SetBuyRoleState ()
	{
	}
	
	/// <summary>
	/// Target of the slide-out tween in the role switch handlers. It removes the old model once it
	/// has left the screen.
	/// </summary>
	void DestroyPastRole (GameObject go)
	{
		Destroy (go);
	}
	
	/// <summary>
	/// Persists the costume chosen during this visit only if it differs from the saved one, which
	/// avoids a save when nothing changed.
	/// </summary>
	void OnDisable ()
	{		
		if (GameDataMng.UserInfo.currentSelectCostume != GameRuntimeData.currentCostume) {			
			
			GameDataMng.UserInfo.currentSelectCostume = GameRuntimeData.currentCostume;			
			UserInfoUtil.Save();		
		}
	}

	
	/// <summary>
	/// A new icon object is instantiated on every ShowCostumes call and passed to each costume
	/// item.
	/// </summary>
	GameObject costumeIcon;
	GameObject MainBackground;
	GameObject arrow2;
	GameObject New2;
	GameObject arrow3;
	GameObject New3;
	GameObject arrow4;
	GameObject New4;
	GameObject roleIntroduce;
	GameObject uiGrid;
	
	GameObject mRoot;
	GameObject buttonReturn;
	GameObject buttonUpgrade;
	GameObject buttonMaxLevel;
	GameObject maskOne;
	GameObject maskTwo;
	GameObject characterPiot;
	/// <summary>
	/// The model currently under the pivot. Weapons, effects and the tint are applied to it.
	/// </summary>
	GameObject uiCharacter;
	GameObject weaponLeft;
	GameObject weaponRight;

	int selectRole = 0;
	GameObject m_locked;	
	GameObject spriteMax;
	GameObject objGrid;	
	GameObject objTemplate;	
	List<GameObject> clothesList = new List<GameObject>();	
	UILabel roleName;	
	GameObject characterName;	
	UILabel labelMaxLevel;	
	UILabel labelCurrentLevel;	
	RoleInfo roleInfo;	
	UILabel labelOld2;
	UILabel labelNew2;	
	UILabel labelOld3;
	UILabel labelNew3;
	UILabel labelOld4;
	UILabel labelNew4;	
	/// <summary>
	/// Set by the switch buttons: 0 for left, 1 for right. It tells InitCharacterModel which side
	/// the next model enters from.
	/// </summary>
	int judgeDirection;
	int roleAmount;
	/// <summary>
	/// True only until the first role switch, when the model enters from the left.
	/// </summary>
	bool firstChange = true;	
	GameObject fx_unlock;
	GameObject fx_upgrade;	
	GameObject buttonBuyRole;


}
