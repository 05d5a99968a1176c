/*
 * Drives one costume cell in a character-costume grid. init places the cell's price button, sets
 * its sprite and uses the costume config to decide whether the cell shows a mask, an Awesome
 * Activation condition or a price. Clicking the cell (OnChooseCostume) selects it if owned, swaps
 * the 3D preview model, moves the shared costume icon onto it and refreshes the role's buttons;
 * clicking the price button (OnBuyCostume) spends currency and applies the costume through
 * SetCostume. Costume ids pack role and slot: itemID / 1000 - 1 is the role index and itemID %
 * 1000 the slot within that role. Cells share state through GameRuntimeData and
 * GameDataMng.UserInfo, and the public object fields must be assigned before init runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UICostumeItem : MonoBehaviour
{
		/// <summary>
		/// Currency of the price button, copied from the config in init: 0 diamond, 1 gold, 2
		/// crystal ball, matching the sprites chosen there; buyingAmount is the price in that
		/// currency.
		/// </summary>
		private int buyingType;
		private	int buyingAmount;
		[HideInInspector]
		public GameObject mRoot;
		[HideInInspector]
		public GameObject characterPiot;
		[HideInInspector]
		public GameObject skillIntroduction;
		private GameObject mask;
		private GameObject AwesomeUnlock;
		/// <summary>
		/// Price button; init attaches its click handler only for locked, purchasable costumes, and
		/// SetButtonUpgrade shows or hides it.
		/// </summary>
		private GameObject unlock;
		private UISprite costumeSprite;
		[HideInInspector]
		public GameObject costumeIcon;
		[HideInInspector]
		public GameObject buttonUpgrade;
		[HideInInspector]
		public GameObject buttonBuyRole;

		/// <summary>
		/// Max-level badge taken from the enclosing "Panel - CharacterUp(Clone)", so every cell in
		/// that panel refers to the same object.
		/// </summary>
		private GameObject spriteMax;
		private int itemID;
		/// <summary>
		/// Role that owns this costume, looked up from the role index packed in itemID.
		/// </summary>
		private RoleInfo roleInfo;

		/// <summary>
		/// key is the costume id and value tells whether the user already owns it.
		/// </summary>
		public void init (int key, bool value)
		{
				itemID = key;
				mask = GenericHelper.FindChildByName (gameObject, "Mask");
				AwesomeUnlock = GenericHelper.FindChildByName (gameObject, "AwesomeUnlock");
				unlock = GenericHelper.FindChildByName (gameObject, "Unlock");

				UIGrid grid = transform.parent.GetComponent<UIGrid> ();
				// The price button starts at the upgrade button's position and is offset by slot
				// times cell height on local y: slot 2 with cellHeight 120 adds 240.
				int index = itemID % 1000;
				unlock.transform.position = buttonUpgrade.transform.position;
				unlock.transform.localPosition += new Vector3 (0, index * grid.cellHeight, 0);

				costumeSprite = GenericHelper.FindChildWidgetByName<UISprite> (gameObject, "CostumeSprite");
				GameObject commonPanel = GenericHelper.GetParentByName (gameObject, "Panel - CharacterUp(Clone)");
				spriteMax = GenericHelper.FindChildByName (commonPanel, "SpriteMax");

				// When the cell whose id matches the stored costumeIconID is created, it takes the
				// shared icon.
				if (itemID == GameRuntimeData.costumeIconID) {
						InitCostumeIcon ();
				}

				// For example, itemID 2001 gives role index 1.
				int roleID = itemID / 1000 - 1;		
				roleInfo = UserInfoUtil.GetOneRoleInfo (roleID);

				if (costumeSprite) {
						costumeSprite.spriteName = GameDataMng.GameInfo.CostumeConfigs [itemID].spriteName;
				}

				if (value) {	//已经解锁
						if (mask) {
								mask.SetActive (false);
						}

						if (AwesomeUnlock) {
								AwesomeUnlock.SetActive (false);
						}
				} else {
						
						// Linear scan for the config entry whose id equals key. Only the first
						// match is used, because of the break; if no entry matches, the overlays
						// keep their current state.
						foreach (KeyValuePair<int, CostumeData> kv in GameDataMng.GameInfo.CostumeConfigs) {
								if (kv.Value.id == key) {
										if (kv.Value.isAwesomeLocked) { //有Awesome Activation
												if (mask) {
														mask.SetActive (true);
												}

												if (AwesomeUnlock) {
														AwesomeUnlock.SetActive (true);		//显示Awesome Activation解锁条件
												}

										} else {
												// Slot 0 is the role's first costume, which has no
												// purchase condition, so it shows unmasked even when
												// value is false.
												if (key % 1000 == 0) { //没有解锁条件
														if (mask) {
																mask.SetActive (false);
														}
	
														if (AwesomeUnlock) {
																AwesomeUnlock.SetActive (false);
														}
												} else {
														if (mask) {
																mask.SetActive (true);
														}
	
														if (AwesomeUnlock) {
																AwesomeUnlock.SetActive (false);
														}
	
														// Only this branch wires the price button, so
														// Awesome-locked costumes and first costumes never
														// reach OnBuyCostume.
														UIEventListener.Get (unlock).onClick = OnBuyCostume;

														buyingType = kv.Value.buyingType;
														buyingAmount = kv.Value.buyingAmount;
	
														UISprite sprite = GenericHelper.FindChildWidgetByName<UISprite> (gameObject, "sprite");
														UILabel label = GenericHelper.FindChildWidgetByName<UILabel> (gameObject, "label");
	
														// The currency icon follows buyingType; any other
														// value leaves the sprite unchanged.
														if (kv.Value.buyingType == 0) {  //diamond
																if (sprite) {
																		sprite.spriteName = "diamond";
																}
														} else if (kv.Value.buyingType == 1) {  //gold
																if (sprite) {
																		sprite.spriteName = "money";	
																}
														} else if (kv.Value.buyingType == 2) {  //水晶球
																if (sprite) {
																		sprite.spriteName = "CrystalBall";
																}
														}
	
														if (label) {
																label.text = kv.Value.buyingAmount.ToString () + "解锁";
														}
												}
										}							
					
										break;
								}
						}
				}

				// Every cell selects itself on click, whatever its lock state.
				UIEventListener.Get (gameObject).onClick = OnChooseCostume;
		}

		/// <summary>
		/// Already-owned costumes are ignored. On success the price is deducted, SetCostume applies
		/// the costume, and then the data is saved. On a shortage, a message box offers to navigate
		/// when button 1 is pressed: diamond charge page 2, gold charge page 1, or the treasure
		/// screen for crystal balls.
		/// </summary>
		private void OnBuyCostume (GameObject go)
		{
				if (GameDataMng.UserInfo.costumeList [itemID] == true)
						return;

				// A costume can't be bought while its role is still locked.
				if (!roleInfo.IsUnLock ()) {
						// No callback is passed, so this box only informs.
						MessageBoxData messageBoxData = new MessageBoxData { body = "必须先解锁该角色", Single = true };
						UIMessageBox.Create (mRoot, messageBoxData, null);
				} else {
						if (buyingType == 0) {					
								if (GameDataMng.UserInfo.Diamond >= buyingAmount) {
										UserInfoUtil.UseDiamond (buyingAmount);							
										SetCostume ();
										UserInfoUtil.Save ();
								} else {						
										MessageBoxData messageBoxData = new MessageBoxData {
												body = "钻石不足"
										};
										UIMessageBox.Create (mRoot, messageBoxData, (int n) => {
												if (n == 1) {									
														UIStateManager.share.ToStateCharge (2);
												}
										});
								}
						} else if (buyingType == 1) {		
								if (GameDataMng.UserInfo.Gold >= buyingAmount) {
										UserInfoUtil.UseGold (buyingAmount);							
										SetCostume ();
										UserInfoUtil.Save ();
								} else {								
										MessageBoxData messageBoxData = new MessageBoxData {
												body = "金币不足"
										};
										UIMessageBox.Create (mRoot, messageBoxData, (int n) => {
												if (n == 1) {
														UIStateManager.share.ToStateCharge (1);
												}
										});
								}
						} else if (buyingType == 2) {	
								if (GameDataMng.UserInfo.CrystalBall >= buyingAmount) {	
										UserInfoUtil.UseCrystalBall (buyingAmount);	
										SetCostume ();
										UserInfoUtil.Save ();
								} else {
										MessageBoxData messageBoxData = new MessageBoxData {
												body = "水晶球不足"
										};
										UIMessageBox.Create (mRoot, messageBoxData, (int n) => {
												if (n == 1) {
														UIStateManager.share.ToStateTreasure ();
												}
										});
								}
						}
				}	
		}
		
		/// <summary>
		/// Applies a finished purchase. It sets diamondChange or goldChange (crystal balls set
		/// neither) and reports diamond purchases to TalkingData. It marks the costume owned and
		/// makes it the current and per-role selected costume. It then hides the cell's overlays
		/// and updates the upgrade button, description and 3D model. It does not save; every caller
		/// saves right after.
		/// </summary>
		private void SetCostume ()
		{
				if (buyingType == 0) {
						GameRuntimeData.diamondChange = true;
						//补充 talkdata 统计道具购买
						string itemName = string.Format ("解锁{0}套装", GameDataMng.GameInfo.CostumeConfigs [itemID].name);
						TalkingDataHelper.OnPurchaseItem (itemName, 1, buyingAmount);
				} else if (buyingType == 1) {
						GameRuntimeData.goldChange = true;
				}

				GameDataMng.UserInfo.costumeList [itemID] = true;
				// Only the id is recorded here; the icon itself is moved later, by init or by
				// OnChooseCostume.
				GameRuntimeData.costumeIconID = itemID;
				GameRuntimeData.currentCostume = itemID;

				if (mask) {
						mask.SetActive (false);
				}

				if (AwesomeUnlock) {
						AwesomeUnlock.SetActive (false);
				}

				if (unlock) {
						unlock.SetActive (false);
				}
			
				if (!GameDataMng.UserInfo.costumeList [itemID]) {	//未解锁
						buttonUpgrade.SetActive (false);
				} else {
						// At max role level the shared max badge replaces the upgrade button.
						if (roleInfo.IsMaxLevel ()) {	//满级
								buttonUpgrade.SetActive (false);
								spriteMax.SetActive (true);						
						} else {
								buttonUpgrade.SetActive (true);
						}	
				}


				skillIntroduction.GetComponent<UILabel> ().text = GameDataMng.GameInfo.CostumeConfigs [itemID].showDescription;
				//界面3D模型
				string uiPrefab = GameDataMng.GameInfo.CostumeConfigs [itemID].uiPrefab;
				SetCharacterModel (uiPrefab);		

				// Same packing as in init: 2001 writes slot 1 of costumeSelectList.
				int rolePos = itemID / 1000 - 1;
				GameDataMng.UserInfo.costumeSelectList [rolePos] = itemID;
				GameDataMng.UserInfo.currentSelectCostume = itemID;
				UIStateManager.share.ShowCommon (true);
		}

		/// <summary>
		/// The costume is selected and saved only if it is owned, but the description, model, icon
		/// and buttons are refreshed for any costume, which lets locked ones be previewed.
		/// </summary>
		private void OnChooseCostume (GameObject go)
		{
				//如果当前服装已解锁, 设置当前服装套装id号并选中服装按钮
				if (costumeSprite && GameDataMng.UserInfo.costumeList [itemID]) {
						GameRuntimeData.currentCostume = itemID;

						int rolePos = itemID / 1000 - 1;
						GameDataMng.UserInfo.costumeSelectList [rolePos] = itemID;
	
						UserInfoUtil.Save ();
				}
		
				skillIntroduction.GetComponent<UILabel> ().text = GameDataMng.GameInfo.CostumeConfigs [itemID].showDescription;

				//界面3D模型
				string uiPrefab = GameDataMng.GameInfo.CostumeConfigs [itemID].uiPrefab;
				SetCharacterModel (uiPrefab);

				//初始化Ico
				InitCostumeIcon ();
				SetButtonUpgrade ();
		}

		/// <summary>
		/// Does nothing without characterPiot. It destroys old children whose names contain
		/// "Character"; Unity's Destroy is deferred to the end of the frame, so the old model still
		/// exists during this call. It then resets the pivot rotation and adds the prefab loaded
		/// from Resources at path as a new child.
		/// </summary>
		private void SetCharacterModel (string path)
		{
				if (characterPiot) {
						foreach (Transform tf in characterPiot.transform) {
								if (tf.name.Contains ("Character"))
										Destroy (tf.gameObject);
						}

						GameObject prefab = Resources.Load<GameObject> (path);
						characterPiot.transform.rotation = Quaternion.identity;
						GameObject model = NGUITools.AddChild (characterPiot, prefab);

						//狂风头顶特效单独处理
						if (itemID == 2001) {		
								GameObject fx = Resources.Load ("Effects/Player/fx_typhoon_UI") as GameObject;
								GameObject effect = Spawner.Spawn (fx, Vector3.zero, Quaternion.identity);
								// The effect is parented to the new model, so it is destroyed
								// along with that model; passing false keeps the zero spawn
								// position as a local offset, which puts it at the model's origin.
								effect.transform.SetParent (model.transform, false);
			
								StartCoroutine (PlayFx (effect));
						}
				}
		}

		/// <summary>
		/// Runs until the effect is destroyed, which makes Unity's == null true. Each cycle leaves
		/// it hidden for 0.2 s, then shows it for loopAnimationTime - 0.2 s, then deactivates it
		/// and restarts its ParticleSystem. With loopAnimationTime 2, the effect is visible 1.8 s
		/// of every 2 s. The checks after each wait stop the loop once the model has been replaced.
		/// </summary>
		private IEnumerator PlayFx (GameObject fx)
		{
				while (true) {
						yield return new WaitForSeconds (0.2f);
						if (fx == null)
								yield break;
			
						fx.SetActive (true);
			
						yield return new WaitForSeconds (GameRuntimeData.loopAnimationTime - 0.2f);
						if (fx == null)
								yield break;
			
						fx.SetActive (false);
			
						fx.GetComponent<ParticleSystem> ().Play ();
				}
		}

		/// <summary>
		/// Chooses which of the price, upgrade, buy-role and max controls show after a click.
		/// Sibling cells' price buttons are hidden first, so at most the clicked cell's own price
		/// button remains.
		/// </summary>
		private void SetButtonUpgrade ()
		{
				GameObject scrollView = transform.parent.gameObject;

				if (!roleInfo.IsUnLock ()) {	//角色未解锁,不解锁服装
						SetButtonUnlock (scrollView);
						if (itemID % 1000 == 0) {	//第一套服装
								buttonUpgrade.SetActive (false);
								// The buy-role button appears only when GetUnlockCondition returns
								// 0; any other value hides it.
								int unlockValue = roleInfo.GetUnlockCondition ();
								if (unlockValue != 0) {
										buttonBuyRole.SetActive (false);
								} else {
										buttonBuyRole.SetActive (true);
								}
						} else {
								// For a non-first costume of a locked role, the price button is
								// shown greyed; if init gave it a handler, clicking it reaches the
								// role-locked message in OnBuyCostume.
								buttonUpgrade.SetActive (false);
								buttonBuyRole.SetActive (false);
								unlock.SetActive (true);
								UITexture bg = GenericHelper.FindChildWidgetByName<UITexture> (unlock, "Spritebg");
								bg.color = Color.gray;
								UILabel label = GenericHelper.FindChildWidgetByName<UILabel> (unlock, "label");
								label.color = Color.gray;
								UISprite sprite = GenericHelper.FindChildWidgetByName<UISprite> (unlock, "sprite");
								sprite.color = Color.gray;
						}
				} else {	//角色解锁
						SetButtonUnlock (scrollView);
						buttonBuyRole.SetActive (false);
						if (!GameDataMng.UserInfo.costumeList [itemID]) {	//当前服装未解锁
								unlock.SetActive (true);
								buttonUpgrade.SetActive (false);
								spriteMax.SetActive (false);
						} else {
								unlock.SetActive (false);
										
								if (roleInfo.IsMaxLevel ()) {	//满级
										buttonUpgrade.SetActive (false);
										spriteMax.SetActive (true);						
								} else {
										buttonUpgrade.SetActive (true);
										spriteMax.SetActive (false);
								}
						}
				}		
		}

		/// <summary>
		/// go is the grid holding the cells; cells are recognised by the "Template_Item(Clone)"
		/// name fragment, so they must keep that name.
		/// </summary>
		private void SetButtonUnlock (GameObject go)
		{
				foreach (Transform tf in go.transform) {
						if (tf.name.Contains ("Template_Item(Clone)")) {
								GameObject unlock_obj = GenericHelper.FindChildByName (tf.gameObject, "Unlock");						
								if (unlock_obj && unlock_obj.activeInHierarchy) {
										unlock_obj.SetActive (false);
								}
						}
				}
		}

		/// <summary>
		/// Reparents the single shared icon onto this cell. Setting transform.parent keeps the
		/// world transform, so the local position, scale and rotation are reset afterwards to fixed
		/// values.
		/// </summary>
		private void InitCostumeIcon ()
		{				
				costumeIcon.transform.parent = gameObject.transform;
				costumeIcon.transform.localPosition = new Vector3 (183, -413, 0);
				costumeIcon.transform.localScale = Vector3.one;
				costumeIcon.transform.localRotation = Quaternion.identity;		
		}
}
