/*
 * Shows one weapon in the weapon upgrade panel and handles its buy, upgrade, upgrade-to-max and
 * equip buttons. Start caches widgets found by name under root (and the return button under root's
 * parent), hooks up the buttons and shows GameRuntimeData.currentselectEquipment; later selections
 * arrive through the public ShowWeapon(int). The parameterless ShowWeapon redraws everything from
 * the weapon field: a null weapon is replaced by WeaponInfo.Create and shown with a buy button,
 * while any other weapon gets the owned view with upgrade and equip controls. Each purchase
 * handler checks the balance, spends gold or diamonds, redraws through ShowAddLevel and saves; a
 * shortage opens a prompt that can lead to the charge screen. PlayerGuideMain guide steps are
 * started along the way, mostly only for weapon id 1.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIEquipmentItemUpgrade : MonoBehaviour
{	
		/// <summary>
		/// Must be assigned before Start, because every widget is searched under it.
		/// </summary>
		public GameObject root;
		private GameObject buttonUpgrade;
		private GameObject buttonUnLock;
		private GameObject buttonToMax;
		private GameObject buttonEquipment;
		private GameObject buttonReturn;
		private GameObject discountObj;
		private UILabel labelDamage;
		private UILabel labelVolume;
		private UILabel labelRate;
		private UISlider sliderDamage;
		private UISlider sliderVolume;
		private UISlider sliderRate;
		private UILabel labelState;
		private UILabel labelMaxFlag;
		private UILabel currentLevel;
		private UISprite spriteIcon;
		private UISprite spriteName;
		private GameObject fx_upgrade;
		private GameObject flagMax;
		private GameObject labelExpect;
		private GameObject mask;
		private GameObject damageObj;
		private GameObject rateObj;
		private GameObject volumeObj;
		private GameObject damageSlider;
		private GameObject rateSlider;
		private GameObject volumeSlider;
		private UILabel labelPrice;
		private UISprite spritePrice;
		private UILabel labelBuyPrice;
		private UISprite spriteBuyItem;
		private UILabel labelToMax;
		private List<GameObject> groups = new List<GameObject> ();
		/// <summary>
		/// Guards Start's setup so it runs once; ShowWeapon(int) uses the cached widgets, so it
		/// needs Start to have run first.
		/// </summary>
		private bool m_start = false;
		private int itemId;
		/// <summary>
		/// itemId and itemCost hold the currency and price of the next upgrade level, refreshed by
		/// GetUpgradePrice on every redraw (1 gold, 2 diamonds); OnButtonUpgrade reads them as left
		/// by the last ShowWeapon.
		/// </summary>
		private int itemCost;
		/// <summary>
		/// Starts at -1 so the first ShowWeapon(int) never matches the same-id check.
		/// </summary>
		private int weaponId = -1;
		/// <summary>
		/// Either the owned weapon from UserInfoUtil.GetWeapon or, when that returned null, the
		/// instance from WeaponInfo.Create; OnButtonBuy passes that instance to AddWeapon.
		/// </summary>
		private WeaponInfo weapon;
		private UILabel weaponDescription;
		/// <summary>
		/// Read once in Start and passed to isDiscount and GetBuyPrice, so discount and price
		/// follow the value the panel started with.
		/// </summary>
		private int actionType;

		void Start ()
		{
				if (m_start)
						return;
				m_start = true;
				actionType = GameDataMng.UserInfo.actionTypeNum;
				GameObject item = GenericHelper.FindChildByName (root, "Item");

				buttonUpgrade = GenericHelper.FindChildByName (root, "Button - Upgrade");
				buttonUnLock = GenericHelper.FindChildByName (root, "Button - Weapon");
				buttonToMax = GenericHelper.FindChildByName (root, "Button - UpgradeMax");
				buttonEquipment = GenericHelper.FindChildByName (root, "Button - Equipment");
				buttonReturn = GenericHelper.FindChildByName (root.transform.parent.gameObject, "Button - Return");//根节点的父物体进行查找
				GameObject weaponDescriptionObj = GenericHelper.FindChildByName (root, "WeaponDescription");
				weaponDescription = weaponDescriptionObj.GetComponent<UILabel> ();

				discountObj = GenericHelper.FindChildByName (root, "Spritepromotion");
				// The discount badge starts hidden; ShowWeapon turns it on only in the not-owned
				// view.
				discountObj.SetActive (false);
				fx_upgrade = GenericHelper.FindChildByName (root, "fx_ui_weapon_up");
				flagMax = GenericHelper.FindChildByName (root, "SpriteMax");
				labelExpect = GenericHelper.FindChildByName (root, "LabelExpect");

				spriteIcon = GenericHelper.FindChildByName (item, "Icon").GetComponent<UISprite> ();
				spriteName = GenericHelper.FindChildByName (item, "Spritename").GetComponent<UISprite> ();
				groups.Add (GenericHelper.FindChildByName (item, "GroupA"));
				groups.Add (GenericHelper.FindChildByName (item, "GroupB"));
				groups.Add (GenericHelper.FindChildByName (item, "GroupC"));
				groups.Add (GenericHelper.FindChildByName (item, "GroupS"));
				groups.Add (GenericHelper.FindChildByName (item, "GroupSS"));
				groups.Add (GenericHelper.FindChildByName (item, "GroupSSS"));
				mask = GenericHelper.FindChildByName (root, "SpriteMask");

				// Prop1 holds the level labels; Prop2, Prop3 and Prop4 pair with Progress Bar2,
				// Bar3 and Bar1 as damage, rate and volume.
				GameObject levelObj = GenericHelper.FindChildByName (item, "Prop1");
				damageObj = GenericHelper.FindChildByName (item, "Prop2");
				rateObj = GenericHelper.FindChildByName (item, "Prop3");
				volumeObj = GenericHelper.FindChildByName (item, "Prop4");

				damageSlider = GenericHelper.FindChildByName (item, "Progress Bar2");
				rateSlider = GenericHelper.FindChildByName (item, "Progress Bar3");
				volumeSlider = GenericHelper.FindChildByName (item, "Progress Bar1");

				labelMaxFlag = GenericHelper.FindChildByName (levelObj, "PropOld").GetComponent<UILabel> ();
				currentLevel = GenericHelper.FindChildByName (levelObj, "CurrentLevel").GetComponent<UILabel> ();
				labelDamage = GenericHelper.FindChildByName (damageObj, "PropNew").GetComponent<UILabel> ();
				labelRate = GenericHelper.FindChildByName (rateObj, "PropNew").GetComponent<UILabel> ();
				labelVolume = GenericHelper.FindChildByName (volumeObj, "PropNew").GetComponent<UILabel> ();
				sliderDamage = GenericHelper.FindChildByName (item, "Progress Bar2").GetComponent<UISlider> ();
				sliderVolume = GenericHelper.FindChildByName (item, "Progress Bar1").GetComponent<UISlider> ();
				sliderRate = GenericHelper.FindChildByName (item, "Progress Bar3").GetComponent<UISlider> ();

				// Upgrade, buy and equip handlers are added with +=, while the to-max button uses
				// =, which replaces any handler already on it.
				UIEventListener.Get (buttonUpgrade).onClick += OnButtonUpgrade;
				UIEventListener.Get (buttonUnLock).onClick += (GameObject go) => {
						OnButtonBuy ();
				};
				UIEventListener.Get (buttonEquipment).onClick += (GameObject go) => {
						OnButtonDon ();
				};
				UIEventListener.Get (buttonToMax).onClick = (GameObject go) => {
						OnButtonWeaponMax ();
				};
				labelState = GenericHelper.FindChildByName (buttonEquipment, "LabelEquipment").GetComponent<UILabel> ();
				labelToMax = GenericHelper.FindChildByName (buttonToMax, "Label").GetComponent<UILabel> ();
				labelBuyPrice = GenericHelper.FindChildByName (buttonUnLock, "Label").GetComponent<UILabel> ();
				spriteBuyItem = GenericHelper.FindChildByName (buttonUnLock, "Sprite").GetComponent<UISprite> ();
				labelPrice = GenericHelper.FindChildByName (buttonUpgrade, "LabelNum").GetComponent<UILabel> ();
				spritePrice = GenericHelper.FindChildByName (buttonUpgrade, "Sprite").GetComponent<UISprite> ();
				// First draw; weaponId is still -1 here, so the call passes the same-id check.
				ShowWeapon (GameRuntimeData.currentselectEquipment);
		}

		/// <summary>
		/// Redraws only when the id changes, so reselecting the shown weapon does nothing.
		/// </summary>
		public void ShowWeapon (int weaponId)
		{
				if (this.weaponId == weaponId)
						return;					
				this.weaponId = weaponId;
				weapon = UserInfoUtil.GetWeapon (weaponId);
				ShowWeapon ();
		}

		private void ShowWeapon ()
		{				
				// In this branch the weapon field is replaced by a freshly created instance, so
				// every later parameterless redraw, for example after OnButtonBuy, takes the owned
				// branch.
				if (weapon == null) {
						buttonUpgrade.SetActive (false);
						buttonEquipment.SetActive (false);	
						buttonToMax.SetActive (false);
						flagMax.SetActive (false);

						weapon = WeaponInfo.Create (weaponId);
						discountObj.SetActive (weapon.isDiscount (actionType));

						// Config-locked weapons get no buy button and no stats, only the preview
						// behind the mask set below.
						if (weapon.GetBaseData ().locked) {
								buttonUnLock.SetActive (false);
								damageObj.SetActive (false);
								rateObj.SetActive (false);
								volumeObj.SetActive (false);

								damageSlider.SetActive (false);
								rateSlider.SetActive (false);
								volumeSlider.SetActive (false);
						} else {
								buttonUnLock.SetActive (true);
								// 引导主武器--购买
								if (weaponId == 1) {
										PlayerGuideMain.share.InitData (buttonUnLock.transform, new Transform[]{ buttonUnLock.transform }, GuideManager.GuideType.FirstBuyMP5);
								}

								damageObj.SetActive (true);
								rateObj.SetActive (true);
								volumeObj.SetActive (false);

								damageSlider.SetActive (true);
								rateSlider.SetActive (true);
								volumeSlider.SetActive (false);

								labelBuyPrice.text = weapon.GetBuyPrice (actionType).ToString ();
								// GetBuyItem 1 shows the gold sprite and any other value shows
								// diamonds, while OnButtonBuy only acts on 1 and 2.
								spriteBuyItem.spriteName = weapon.GetBuyItem () == 1 ? "money" : "diamond";
						}
				} else {
						discountObj.SetActive (false);
						damageObj.SetActive (true);
						rateObj.SetActive (true);
						volumeObj.SetActive (false);

						damageSlider.SetActive (true);
						rateSlider.SetActive (true);
						volumeSlider.SetActive (false);


						// At max level the max flag replaces both upgrade buttons; otherwise the
						// to-max button is labelled with GetCostMax, which OnButtonWeaponMax
						// charges in diamonds.
						if (weapon.IsMaxLevel ()) {
								flagMax.SetActive (true);
								buttonToMax.SetActive (false);
								buttonUpgrade.SetActive (false);
						} else {
								flagMax.SetActive (false);
								buttonToMax.SetActive (true);
								buttonUpgrade.SetActive (true);
								labelToMax.text = weapon.GetCostMax ().ToString ();
						}
						buttonEquipment.SetActive (true);
						buttonUnLock.SetActive (false);

						// The label reads as equipped only when this weapon is the saved main
						// weapon.
						if (weaponId == GameDataMng.UserInfo.MainWeapon) {
								labelState.text = "已装配";
						} else {
								labelState.text = "装配";
						}
				}
		
				// In both views, the mask and the expectation label follow the config lock flag.
				mask.SetActive (weapon.GetBaseData ().locked);
				labelExpect.SetActive (weapon.GetBaseData ().locked);						//equals no unlock 
				labelMaxFlag.text = "/ " + weapon.GetMaxLevel ().ToString ();
				currentLevel.text = weapon.Level.ToString ();
				labelDamage.text = Mathf.RoundToInt (weapon.GetDamage ()) + "/" + Mathf.RoundToInt (weapon.GetMaxDamage ());			
				labelVolume.text = Mathf.RoundToInt (weapon.GetVolume ()) + "/" + Mathf.RoundToInt (weapon.GetMaxVolume ());
				labelRate.text = Mathf.RoundToInt (weapon.GetRate ()) + "/" + Mathf.RoundToInt (weapon.GetmaxRate ());
				// Each slider takes current over max, so damage 30 of 120 gives 0.25; the labels
				// above show both values rounded.
				sliderDamage.value = weapon.GetDamage () / weapon.GetMaxDamage ();
				sliderVolume.value = weapon.GetVolume () / weapon.GetMaxVolume ();
				sliderRate.value = weapon.GetRate () / weapon.GetmaxRate ();

				spriteIcon.spriteName = weapon.GetImage ();
				// The name sprite is the icon name with "name" appended, so the atlas must contain
				// both.
				spriteName.spriteName = weapon.GetImage () + "name";



				#region upgrade data

				// Only currencies 1 and 2 update the price label and icon; any other id leaves the
				// previous text and sprite.
				weapon.GetUpgradePrice (out itemId, out itemCost);

				if (itemId == 1) {
						labelPrice.text = itemCost.ToString ();
						spritePrice.spriteName = "money";
				} else if (itemId == 2) {
						labelPrice.text = itemCost.ToString ();						
						spritePrice.GetComponent<UISprite> ().spriteName = "diamond";
				}


				// The to-max cost is written in both views, even when that button is hidden.
				labelToMax.text = weapon.GetCostMax ().ToString ();
				#endregion

				SetWeaponDescription (weapon.ID);
		}


		private void SetWeaponDescription (int ID)
		{
				// The text comes from the weapon field's base data.
				weaponDescription.text = weapon.GetBaseData ().description;
		}

		/// <summary>
		/// Does nothing unless itemId is a key of ItemConfig with a non-null value. A shortage
		/// opens the charge prompt and returns before saving. Save and the equip guide step run for
		/// any configured itemId, not only 1 and 2.
		/// </summary>
		public void OnButtonUpgrade (GameObject go)
		{
				ItemConfig item;			
				if (GameDataMng.GameInfo.ItemConfig.TryGetValue (itemId, out item) && item != null) {										
						if (itemId == 1) {
								if (GameDataMng.UserInfo.Gold < itemCost) {  
										createInforTalkLabel ("金币不足，是否去购买金币？", 1);
										return;
								}
								UserInfoUtil.UseGold (itemCost);
								weapon.AddOneLevel ();
								GameRuntimeData.goldChange = true;
								SetMission ();
								ShowAddLevel ();
						} else if (itemId == 2) {
								if (GameDataMng.UserInfo.Diamond < itemCost) {  
										createInforTalkLabel ("钻石不足，是否去购买钻石？", 2);
										return;
								}
								// Here the level is added before the diamonds are spent, the
								// reverse of the gold path; both steps finish before Save.
								weapon.AddOneLevel ();
								UserInfoUtil.UseDiamond (itemCost);	
								GameRuntimeData.diamondChange = true;
								ShowAddLevel ();	
								
								SetMission ();		
						}			
						UserInfoUtil.Save ();

						// 引导主武器--装配
						PlayerGuideMain.share.InitData (buttonEquipment.transform, new Transform[]{ buttonEquipment.transform }, GuideManager.GuideType.FirstEquipWeapon);
				}	
		}

		/// <summary>
		/// Weapon IDs 0, 1, 2, 3, 4 and 7 map to mission keys, each counted once per call; other
		/// IDs record nothing.
		/// </summary>
		private void SetMission ()
		{
				if (weapon.ID == 0)
						GameRuntimeData.SetDailyMission ("Glock12", 1);//每日任务
				else if (weapon.ID == 1)
						GameRuntimeData.SetDailyMission ("MP5", 1);
				else if (weapon.ID == 2)
						GameRuntimeData.SetDailyMission ("AK47", 1);
				else if (weapon.ID == 3)
						GameRuntimeData.SetDailyMission ("G36", 1);
				else if (weapon.ID == 4)
						GameRuntimeData.SetDailyMission ("ShotGun", 1);
				else if (weapon.ID == 7)
						GameRuntimeData.SetDailyMission ("M4", 1);
		}

		private void ShowAddLevel ()
		{
				// Switching the effect off and then on restarts it, even if it is still showing
				// from the previous upgrade.
				fx_upgrade.SetActive (false);
				fx_upgrade.SetActive (true);
				UIStateManager.share.ShowCommon (true);

				if (weapon.IsMaxLevel ()) {
						flagMax.SetActive (true);
						buttonToMax.SetActive (false);
				}

				// The full redraw refreshes level, stats, prices and button states from the
				// updated weapon.
				ShowWeapon ();
		}

		public void createInforTalkLabel (string str, int type)   //type==1 金币不足   type==2 钻石不足
		{			
				// Pressing button 1 opens charge page 1 for gold or page 2 for diamonds, and any
				// other type closes without navigating; the box is parented to SceneState.mUIRoot,
				// not to root.
				MessageBoxData messageBoxData = new MessageBoxData {body = str};
				UIMessageBox.Create (SceneState.mUIRoot, messageBoxData, (int n) => {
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
		/// Buys the previewed weapon at GetBuyPrice(actionType) in the currency from GetBuyItem (1
		/// gold, 2 diamonds). After AddWeapon, ShowAddLevel redraws the panel, which now shows the
		/// owned view. A shortage returns before the guide step, while any other currency value
		/// buys nothing but still reaches it.
		/// </summary>
		public void OnButtonBuy ()
		{
				if (weapon.GetBuyItem () == 1) {
						if (GameDataMng.UserInfo.Gold >= weapon.GetBuyPrice (actionType)) {
								UserInfoUtil.UseGold (weapon.GetBuyPrice (actionType));
								UserInfoUtil.AddWeapon (weapon);
								GameRuntimeData.goldChange = true;
								ShowAddLevel ();
								UserInfoUtil.Save ();
						} else {  
								createInforTalkLabel ("金币不足，是否去购买金币？", 1);
								return;
						}
				} else if (weapon.GetBuyItem () == 2) {
						if (GameDataMng.UserInfo.Diamond >= weapon.GetBuyPrice (actionType)) {
								UserInfoUtil.AddWeapon (weapon);
								UserInfoUtil.UseDiamond (weapon.GetBuyPrice (actionType));
								GameRuntimeData.diamondChange = true;
								ShowAddLevel ();
								UserInfoUtil.Save ();
						} else {  
								createInforTalkLabel ("钻石不足，是否去购买钻石？", 2);
								return;
						}
				}
				
				if (weaponId == 1) {
						// 引导主武器--升级
						PlayerGuideMain.share.InitData (buttonUpgrade.transform, new Transform[]{ buttonUpgrade.transform }, GuideManager.GuideType.FirstUpgradeWeapon);
				}
		}

		/// <summary>
		/// Equips GameRuntimeData.currentselectEquipment, not the weaponId field, and updates only
		/// the equip label instead of redrawing; the change is saved right away.
		/// </summary>
		public void OnButtonDon ()
		{
				GameRuntimeData.SetPlayerWeaponMainSelected (GameRuntimeData.currentselectEquipment);//设置选中武器
				labelState.text = "已装配";
				UserInfoUtil.Save ();
				
				if (weaponId == 1) {
						//引导主武器--返回主界面
						PlayerGuideMain.share.InitData (buttonReturn.transform, new Transform[]{ buttonReturn.transform }, GuideManager.GuideType.SecondReturnMainMenu);
				}
		}

		/// <summary>
		/// Diamonds only: if the balance covers GetCostMax, the weapon jumps to max level, the
		/// diamonds are spent, the panel redraws and the data is saved; otherwise the diamond
		/// charge prompt opens.
		/// </summary>
		public void OnButtonWeaponMax ()
		{
				if (GameDataMng.UserInfo.Diamond >= weapon.GetCostMax ()) {
						weapon.ToMaxLevel ();
						UserInfoUtil.UseDiamond (weapon.GetCostMax ());
						GameRuntimeData.diamondChange = true;
						ShowAddLevel ();
						SetMission ();
						UserInfoUtil.Save ();
				} else {
						createInforTalkLabel ("钻石不足，是否去购买钻石？", 2);  //type==2为 钻石不足
						return;
				}		
		}						

		/// <summary>
		/// Hides the upgrade effect whenever the component is disabled, so it is not still showing
		/// when the panel reopens.
		/// </summary>
		private void OnDisable ()
		{
				fx_upgrade.SetActive (false);
		}
}
