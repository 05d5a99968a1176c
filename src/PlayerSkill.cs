/*
 * Runs the player's active skills during a run (dashes, shields, magnet pull, grenade, heavy
 * weapon and a timed series of dropped bombs) and drives the cooldown display of four skill
 * buttons. Start picks a cooldown multiplier, spawns the effect objects and binds button clicks.
 * Each button handler consumes an item, clears that button's ready flag and stores a start time;
 * Update then calls buttonCoolDown every frame, which redraws fill and countdown until the scaled
 * cooldown has passed. Timed endings use Invoke/CancelInvoke or coroutines, and
 * ShowSkill/HideSkill toggle the shared block1List and effectList overlays. Magnet pulling happens
 * in UpdateSkill, which this class does not call itself.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

public class PlayerSkill : MonoBehaviour {
	#region effects register
	/// <summary>
	/// Prefix for Resources.Load in SpawnEffect, so kEffectCure resolves to
	/// "Effects/Player/FX_Cure".
	/// </summary>
	const string kEffectPath = "Effects/Player/";

	const string kEffectCharging = "fx_chongfeng_01"; // 极速冲刺
	const string kEffectCure = "FX_Cure"; // 篮球回血
	const string kEffectAcquiredCoin = "FX_AcquiredCoin"; // 获得金币
	const string kEffectMagnet = "fx_magnet"; // 吸铁石
	const string kEffectPlasmaShield = "FX_PlasmaShield"; // 等离子护罩
	const string kEffectRunningSmoke = "FX_RunningSmoke"; // 脚底烟雾
	const string kEffectSuperShield = "FX_SupreShield"; // 超级护罩
	#endregion
	/// <summary>
	/// Found in Init under the main panel; OnButtonGuard writes the remaining super-shield count
	/// into its child label.
	/// </summary>
	GameObject buttonGuard = null;
	/// <summary>
	/// Assigned in Awake, so if several instances exist the last one to wake is the one other
	/// scripts reach.
	/// </summary>
	public static PlayerSkill Share;


	
	public int chargeDamage = 10000;
	public bool d_hasSpeed;
	
	GameObject effectCharging;
	GameObject effectPlasma;
	GameObject effectSuperShield;
	GameObject effectMagnet;
	GameObject effectCure;
	GameObject effectAcquired;
	GameObject effectRunningSmoke;

	/// <summary>
	/// Set in InitEffect to a mask holding just the "HitPlayer" layer bit, used by the magnet's
	/// overlap query.
	/// </summary>
	LayerMask magnetLayer;
	/// <summary>
	/// Magnet state: start time, duration and radius come from the Skill_Magnet data, and the
	/// magnet stays on while Time.time is at most start plus duration.
	/// </summary>
	bool d_hasMagnet;
	float d_magnetTime;
	float d_magnetTimeout;
	float d_magnetRadius;

	public GameObject m_pinpointBomb;
	
	/// <summary>
	/// True while the super shield runs; HideCharging reads it to keep invulnerability after a
	/// dash, and OnSkillSuperShield calls ReserveMaterial only when it is false.
	/// </summary>
	bool d_hasShield;

	Transform _transform;
	
	/// <summary>
	/// Setting Share in Awake makes it available to other components before any Start runs.
	/// </summary>
	void Awake () {
		Share = this;
	}
	/// <summary>
	/// Local position of the charging effect saved by ChargeEnd before its tween moves it, and put
	/// back by ChargeEnable.
	/// </summary>
	Vector3 chargeLocalPos;
	/// <summary>
	/// _transform must be cached before InitEffect because SpawnEffect reads it, and InitEffect
	/// must run before Init because Init may grant shield charges that activate effectPlasma. In
	/// Infinite mode, holding a ColdTime item consumes one and shortens all cooldowns: buff 0.2
	/// gives cdRate 0.8, so a 10 s cooldown lasts 8 s.
	/// </summary>
	void Start ()
	{
		_transform = transform;
		if (UserInfoUtil.GetItemNum (SkillDB.SkillEnum.Skill_ColdTime) > 0 && GameDataMng.UserInfo.StageMode == StageModeType.Infinite) {
			UserInfoUtil.UseItem (SkillDB.SkillEnum.Skill_ColdTime);
			SkillDB.SkillData skill = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_ColdTime);
			cdRate = 1 - skill.buff;
		} else {
			cdRate = 1;
		}
		InitEffect ();
		Init ();
	}
	#region 技能按钮CD
	/// <summary>
	/// Pinpoint bomb count read in Init and capped at 3 in Story mode, or at the skill's use value
	/// in other modes.
	/// </summary>
	int useLimit;
	/// <summary>
	/// One-shot request: Update clears it and starts WaitForButtons, so setting it again restarts
	/// the wait.
	/// </summary>
	public bool firstChargeOrNot;
	/// <summary>
	/// Stored fast-charge count shown on buttonChargeFast's "Label".
	/// </summary>
	int chargeNum;

	/// <summary>
	/// chargefastbtn binds the click handler only while this is true; chargeAction clears it and
	/// the three-argument UpdateState sets it again once its fill reaches zero.
	/// </summary>
	bool isChargeBtn = true;   
	bool isAngryBtn = true;

	float Angrystarttime;

	/// <summary>
	/// Each skill button has a base cooldown, a start time and a ready flag; a false flag means
	/// buttonCoolDown is still counting that button down.
	/// </summary>
	float longTime;
	float longStartTime;

	float middleTime;
	float middleStartTime;

	float chargeShortTime;
	float chargeShortStartTime;

	float airAttackTime;
	float airAttackStartTime;

	bool isLongButton = true;

	bool isMiddleButton = true;

	bool isChargeShortButton = true;

	bool isAirAttackButton = true;

	public GameObject block1OfSkillLong;

	/// <summary>
	/// Block1 overlays and highlight effects switched as a group by ShowSkill/HideSkill; a handler
	/// removes its button's entries once its item count hits zero, so ShowSkill no longer hides
	/// that Block1 or lights that effect.
	/// </summary>
	public List<GameObject> block1List = new List<GameObject>();
	public List<GameObject> effectList = new List<GameObject>();
	GameObject chargeLongBlock;
	/// <summary>
	/// Remaining cooldown seconds per button: 0 air attack, 1 charge short, 2 middle, 3 long.
	/// </summary>
	float[] cdRecords = new float[4];
	float cdRate;
	#endregion

	void Update ()
	{
		buttonCoolDown ();
		if (firstChargeOrNot) {
			firstChargeOrNot = false;
			StartCoroutine ("WaitForButtons");
		}
	}
	
	/// <summary>
	/// Waits for the Skill_ChargeLong duration, then restores the skill buttons only if the guide
	/// is finished.
	/// </summary>
	IEnumerator WaitForButtons ()
	{
		SkillDB.SkillData skill = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_ChargeLong);
		yield return new WaitForSeconds (skill.duration);
		if (GameDataMng.UserInfo.finishGuide) {
			ShowSkill ();
		}
	}
	/// <summary>
	/// Runs once from Start: finds UI nodes, caps the bomb count and binds the four skill buttons
	/// through NGUI's EventDelegate.
	/// </summary>
	void Init ()
	{
		buttonGuard = GenericHelper.FindChildByName (GSPanelMain.instance.gameObject, "ButtonGuard");
		useLimit = UserInfoUtil.GetItemNum (SkillDB.SkillEnum.Skill_PinpointBomb);

		block1List.Clear ();
		block1OfSkillLong = GenericHelper.FindChildByName (GSModuleInput.instance.buttonSkillLong, "Block1");
		SkillDB.SkillData skillData;
		if (GameDataMng.UserInfo.StageMode == StageModeType.Story) {
			if (useLimit > 3) {
				useLimit = 3;
			}
		} else {
			if (Database.instance.skillDB.skillData.TryGetValue (SkillDB.SkillEnum.Skill_PinpointBomb, out skillData)) {
				if (useLimit > skillData.use) {
					useLimit = skillData.use;
				}
			}
		}
		// In Infinite mode one ConsumeShield item is used at start, and only when its skill data
		// exists; its duration becomes the number of shield charges.
		if (GameDataMng.UserInfo.StageMode == StageModeType.Infinite) {
			int shieldNum = UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_ConsumeShield);
			if (shieldNum > 0) {
				SkillDB.SkillData skill;
				if (Database.instance.skillDB.skillData.TryGetValue (SkillDB.SkillEnum.Skill_ConsumeShield, out skill)) {
					UserInfoUtil.UseItem (SkillDB.SkillEnum.Skill_ConsumeShield);
					OnSkill(SkillDB.SkillEnum.Skill_ConsumeShield);
				}
			}
		}
		EventDelegate.Add (GSModuleInput.instance.middleSkill.onClick, OnSkillGrenadeMiddle);
		EventDelegate.Add (GSModuleInput.instance.longSkill.onClick, OnSkillEruptLong);
		EventDelegate.Add (GSModuleInput.instance.chargeShortSkill.onClick, OnSkillChargeShort);
		EventDelegate.Add (GSModuleInput.instance.airAttackSkill.onClick, OnSkillPinpointBomb);
	}

	void InitEffect()
	{
		// Converts the layer index into a bit mask: layer 9 would give 1 << 9 = 512.
		magnetLayer.value = 1 << LayerMask.NameToLayer ("HitPlayer");
		effectCharging = SpawnEffect(kEffectCharging);
		if (effectCharging) {
			effectCharging.SetActive(false);
		}
		
		effectPlasma = SpawnEffect(kEffectPlasmaShield);
		if (effectPlasma) {
			effectPlasma.SetActive(false);
			// The plasma effect is moved under the "Effect" child and offset 1 up and 1.5 forward
			// in that object's space, so it follows that node.
			GameObject effect = GenericHelper.FindChildByName(gameObject, "Effect");

			effectPlasma.transform.parent = effect.transform;
			effectPlasma.transform.localPosition = new Vector3(0, 1.0f, 1.5f);
			effectPlasma.transform.localRotation = Quaternion.identity;
			effectPlasma.transform.localScale = Vector3.one;
		}
		
		effectSuperShield = SpawnEffect(kEffectSuperShield);
		if (effectSuperShield) {
			effectSuperShield.SetActive(false);
		}
		
		effectCure = SpawnEffect(kEffectCure);
		if (effectCure) {
			effectCure.SetActive(false);
		}
		
		effectMagnet = SpawnEffect(kEffectMagnet);
		if (effectMagnet) {
			effectMagnet.SetActive(false);
		}

		GameObject em = GenericHelper.FindChildByName (gameObject, "Effect");
		effectMagnet.transform.SetParent(em.transform);

		effectAcquired = SpawnEffect(kEffectAcquiredCoin);
		if (effectAcquired) {
			effectAcquired.SetActive(false);
		}
		
		// Unlike the other effects, the running smoke is left active from the start.
		effectRunningSmoke = SpawnEffect(kEffectRunningSmoke);
		if (effectRunningSmoke) {
			effectRunningSmoke.SetActive(true);
		}
	}
	
	/// <summary>
	/// Returns null when the prefab is missing, which is why callers test the result before use.
	/// </summary>
	GameObject SpawnEffect(string effectName)
	{
		GameObject prefab = Resources.Load<GameObject> (string.Format ("{0}{1}", kEffectPath, effectName));;
		if (prefab) {
			return Spawner.Spawn (prefab, _transform, _transform.position, _transform.rotation);
		}
		return null;
	}
	
	/// <summary>
	/// After the duration ends the magnet turns off; for example start 12 and duration 8 expire
	/// once Time.time passes 20. While on, items within d_magnetRadius on the HitPlayer layer named
	/// "CollectBox", whose parent name lacks "Moving", get a "Magnet" signal with this object as
	/// the argument.
	/// </summary>
	public void UpdateSkill ()
	{
		if (d_hasMagnet) {
			if (Time.time > d_magnetTime + d_magnetTimeout) {
				effectMagnet.SetActive(false);
				d_hasMagnet = false;
			} else {
				Collider[] colliders = Physics.OverlapSphere (_transform.position, d_magnetRadius, magnetLayer.value);
				foreach (Collider o in colliders) {
					if (o.transform.name == "CollectBox" && !o.transform.parent.name.Contains("Moving")) {
						TriggerBox trigger = o.transform.GetComponent<TriggerBox> ();
						
						if (trigger.triggerSignals != null)
							trigger.triggerSignals.Invoke ("Magnet", gameObject);
					}
				}
			}
		}
	}
	
	public void  SetEffectPlasma(bool value)
	{
		effectPlasma.SetActive (value);
	}
	
	/// <summary>
	/// Reached through Invoke from OnSkillCharge when the dash times out; it puts map speed back to
	/// 1, hides the speed lines and starts the ChargeEnd sweep before restoring shooting state.
	/// </summary>
	void HideCharging ()
	{
		MapLoop.instance.SkillSpeed = 1;
		SpeedLine.instance.showLine = false;

		ChargeEnd ();
		// A vehicle or the super shield keeps the player invulnerable after a dash; otherwise
		// invulnerability ends with the dash.
		PlayerShoot.instance.DecelerateRate ();
		if (PlayerShoot.instance.HasVehicle || d_hasShield) {
    		PlayerShoot.instance.Invulnerable = true;
		} else {
		PlayerShoot.instance.Invulnerable = false;
		}
		PlayerShoot.instance.d_isCharging = false;
		GSModuleScore.instance.enableAim = true;
	}

	/// <summary>
	/// Invoked when the super shield times out; it clears invulnerability unconditionally,
	/// including while a dash is still running.
	/// </summary>
	void HideShieldEffect ()
	{
		effectSuperShield.SetActive (false);
		PlayerShoot.instance.SetMaterialCommon ();
		PlayerShoot.instance.Invulnerable = false;
		d_hasShield = false;
	}

	/// <summary>
	/// For each of the four buttons: while not ready, UpdateState advances the countdown and may
	/// set the flag. Because isEnabled=false is written after that call, a button that finishes
	/// this frame becomes clickable on the next frame.
	/// </summary>
	public void buttonCoolDown ()
	{
		if (!isMiddleButton) {
			UpdateState (middleStartTime, middleTime, GSModuleInput.instance.buttonSkillMiddle, ref isMiddleButton);
			GSModuleInput.instance.buttonSkillMiddle.GetComponent <UIButton>().isEnabled = false;
		} else {
			GSModuleInput.instance.buttonSkillMiddle.GetComponent <UIButton>().isEnabled = true;
		}

		if (!isLongButton) {
			UpdateState (longStartTime, longTime, GSModuleInput.instance.buttonSkillLong, ref isLongButton);
			GSModuleInput.instance.buttonSkillLong.GetComponent <UIButton>().isEnabled = false;
		} else {
			GSModuleInput.instance.buttonSkillLong.GetComponent <UIButton>().isEnabled = true;
		}

		if (!isChargeShortButton) {
			UpdateState (chargeShortStartTime, chargeShortTime, GSModuleInput.instance.buttonSkillChargeShort, ref isChargeShortButton);
			GSModuleInput.instance.buttonSkillChargeShort.GetComponent <UIButton>().isEnabled = false;
		} else {
			GSModuleInput.instance.buttonSkillChargeShort.GetComponent <UIButton>().isEnabled = true;
		}

		if (!isAirAttackButton) {
			UpdateState (airAttackStartTime, airAttackTime, GSModuleInput.instance.buttonSkillAirAttack, ref isAirAttackButton);
			GSModuleInput.instance.buttonSkillAirAttack.GetComponent <UIButton>().isEnabled = false;
		} else {
			GSModuleInput.instance.buttonSkillAirAttack.GetComponent <UIButton>().isEnabled = true;
		}
	}

	#region input
	/// <summary>
	/// Uses Skill_Charge data without consuming an item and without the panel indicator that
	/// OnSkill adds.
	/// </summary>
	public void OnButtonFastforward (GameObject go)
	{
		SkillDB.SkillData skill = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_Charge);
		OnSkillCharge (skill.buff, skill.duration);
	}
	
	/// <summary>
	/// Does nothing without a super-shield item; the label shows the count after the item is used.
	/// </summary>
	public void OnButtonGuard (GameObject go)
	{
		if (UserInfoUtil.GetItemNum (SkillDB.SkillEnum.Skill_SuperShield) > 0) {
			UserInfoUtil.UseItem (SkillDB.SkillEnum.Skill_SuperShield);
			OnSkillSuperShield ();
			buttonGuard.GetComponentInChildren<UILabel> ().text = (UserInfoUtil.GetItemNum (SkillDB.SkillEnum.Skill_SuperShield)).ToString ();
		}
	}
	
	public void OnButtonMagnet (GameObject go)
	{
		if (UserInfoUtil.GetItemNum (SkillDB.SkillEnum.Skill_Magnet) > 0) {
			UserInfoUtil.UseItem (SkillDB.SkillEnum.Skill_Magnet);
			OnSkillMagnet ();
		}
	}
	
	/// <summary>
	/// Both parameters are ignored; switching the effect off first makes the activation happen
	/// again even when it is already on.
	/// </summary>
	public void OnCure (float ration, float percentage)
	{
		effectCure.SetActive (false);
		effectCure.SetActive (true);
	}

	/// <summary>
	/// Adds to the score's HP directly, with no upper bound applied here.
	/// </summary>
	public void OnCureOfHeartHp (int recoverAmount)
	{
		GameScore.Hp += recoverAmount;
	}
	#endregion

		

		

	/// <summary>
	/// The drop's flag field is cast straight to a SkillEnum value.
	/// </summary>
	public void OnSkill (DropData dd)
	{
		SkillDB.SkillEnum skillEnum = (SkillDB.SkillEnum)dd.flag;
		OnSkill (skillEnum);

		
	}

	/// <summary>
	/// Charge and ChargeLong take the same path; ChargeShort skips the fast-forward indicator
	/// because OnSkillChargeShort shows its own; ConsumeShield truncates duration to a charge count
	/// (3.0 gives 3). Other enum values fetch data and do nothing.
	/// </summary>
	public void OnSkill (SkillDB.SkillEnum skill_enum)
	{
		SkillDB.SkillData skill = Database.instance.skillDB.getSkillData (skill_enum);
		switch (skill_enum) {
		case SkillDB.SkillEnum.Skill_Charge:
				OnSkillCharge (skill.buff, skill.duration);
				GSPanelMain.instance.OnShowFastforward (skill.duration);
				break;
		case SkillDB.SkillEnum.Skill_PlasmaShield:
				OnSkillPlasmaShield ();
				break;
		case SkillDB.SkillEnum.Skill_SuperShield:
				OnSkillSuperShield ();
				GSPanelMain.instance.OnShowGuard (skill.duration);
				break;
		case SkillDB.SkillEnum.Skill_Magnet:
				GSPanelMain.instance.OnShowMagnet (skill.duration);
				OnSkillMagnet ();
				break;
		case SkillDB.SkillEnum.Skill_PinpointBomb:
				OnSkillPinpointBomb ();
				break;
		case SkillDB.SkillEnum.Skill_ChargeLong:
				OnSkillCharge (skill.buff, skill.duration);
				GSPanelMain.instance.OnShowFastforward(skill.duration);
				break;
		case SkillDB.SkillEnum.Skill_ChargeShort:
				OnSkillCharge (skill.buff, skill.duration);

				break;
		case SkillDB.SkillEnum.Skill_ConsumeShield:
				OnSkillCustomShield((int)skill.duration);
			break;
			
			
		}
	}

	/// <summary>
	/// Adds one stored charge and, while isChargeBtn is true, assigns (not adds) a click handler
	/// bound to this skill data, replacing any earlier one.
	/// </summary>
	void chargefastbtn (SkillDB.SkillData skill_data)
	{
		chargeNum++;
		GenericHelper.FindChildByName(GSPanelMain.instance.buttonChargeFast,"Label").GetComponent<UILabel>().text = chargeNum.ToString();
		if (isChargeBtn) {
			UIEventListener.Get (GSPanelMain.instance.buttonChargeFast).onClick = (delegate(GameObject go) {
				chargeAction (skill_data);
			}
			);
		}
	}
	
	/// <summary>
	/// With chargeNum 2, a tap leaves 1 and keeps the handler; the next tap reaches 0 and removes
	/// it, so further taps do nothing.
	/// </summary>
	void chargeAction (SkillDB.SkillData skill_data)
	{
		isChargeBtn = false;
		chargeNum--;
		GenericHelper.FindChildByName(GSPanelMain.instance.buttonChargeFast,"Label").GetComponent<UILabel>().text = chargeNum.ToString();
		if (chargeNum <= 0) {
			UIEventListener.Get (GSPanelMain.instance.buttonChargeFast).onClick = null;
		}	
		OnSkillCharge (skill_data.buff, skill_data.duration);
		GSPanelMain.instance.OnShowFastforward(skill_data.duration);
	}
	/// <summary>
	/// ClearCharge stays true while the charging effect slides 50 units along z over 1 s; iTween
	/// then calls ChargeEnable by name on this object.
	/// </summary>
	private void ChargeEnd ()
	{
		PlayerShoot.instance.ClearCharge = true;
			if (!effectCharging.activeSelf) {
				effectCharging.SetActive (true);
			}
			chargeLocalPos = effectCharging.transform.localPosition;
			iTween.MoveBy (effectCharging, iTween.Hash ("z", 50, "oncompletetarget", gameObject, "oncomplete", "ChargeEnable", "time", 1, "easetype", iTween.EaseType.linear));
	}

	/// <summary>
	/// Called by name from iTween's oncomplete, so renaming it breaks the end of the sweep.
	/// </summary>
	void ChargeEnable ()
	{
		PlayerShoot.instance.ClearCharge = false;
		effectCharging.transform.localPosition = chargeLocalPos;
		effectCharging.SetActive (false);
	}

	/// <summary>
	/// A repeat activation restarts the timer from now rather than adding to the time left.
	/// </summary>
	void OnSkillMagnet ()
	{
		SkillDB.SkillData skill = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_Magnet);
		
		d_magnetTime = Time.time;
		d_magnetTimeout = skill.duration;
		d_magnetRadius = skill.buff;
		
		effectMagnet.SetActive (true);
		d_hasMagnet = true;
	}


	/// <summary>
	/// CancelInvoke before Invoke restarts the full duration: with 5 s, activations at t=10 and
	/// t=13 end the shield at 18, not 15.
	/// </summary>
	void OnSkillSuperShield ()
	{
		SkillDB.SkillData skill = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_SuperShield);
		
		effectSuperShield.SetActive (true);

		if (!d_hasShield) {
			PlayerShoot.instance.ReserveMaterial ();
		}
		PlayerShoot.instance.SetMaterialEffect ();
		PlayerShoot.instance.Invulnerable = true;
		d_hasShield = true;
		
		
		CancelInvoke ("HideShieldEffect");
		
		Invoke ("HideShieldEffect", skill.duration);
	}
	/// <summary>
	/// Each pickup adds one plasma charge; OnSkillCustomShield below adds several at once.
	/// </summary>
	void OnSkillPlasmaShield ()
	{
		effectPlasma.SetActive (true);
		PlayerShoot.instance.customeShieldLeft++;
		GSPanelMain.instance.SetCustomeShieldState (PlayerShoot.instance.customeShieldLeft);
	}

	void OnSkillCustomShield(int times)
	{
		effectPlasma.SetActive (true);
		PlayerShoot.instance.customeShieldLeft += times;
		GSPanelMain.instance.SetCustomeShieldState (PlayerShoot.instance.customeShieldLeft);
	}
	
	/// <summary>
	/// Turning enableAim off here makes OnSkillEruptLong and OnSkillGrenadeMiddle return right
	/// after starting their cooldown while a dash runs. Invulnerability and speed last until
	/// HideCharging, and re-triggering restarts that timer.
	/// </summary>
	void OnSkillCharge (float rate, float timeout)
	{
		PlayerShoot.instance.OnStopFire ();
		GSModuleScore.instance.enableAim = false;
		MapLoop.instance.SkillSpeed = rate;
		SpeedLine.instance.showLine = true;
		
		effectCharging.SetActive (true);

		PlayerShoot.instance.AccelerateRate ();
		
		PlayerShoot.instance.Invulnerable = true;
		PlayerShoot.instance.d_isCharging = true;
		PlayerShoot.instance.status = PlayerShoot.PlayerStatus.Running;
		
		
		CancelInvoke ("HideCharging");
		
		Invoke ("HideCharging", timeout);
		
	}

	/// <summary>
	/// The ready flag and start time are set before the aim check, so a press during a dash still
	/// starts a cooldown using the longTime left from the previous use.
	/// </summary>
	public void OnSkillEruptLong ()
	{
		isLongButton = false;
		longStartTime = Time.time;


		if (!GSModuleScore.instance.enableAim) {
			return;
		}
		
		
		
		// Costume id divided by 1000, minus one: 2005 gives 1, which picks "Gatlin"; the weapon is
		// switched only while the player is Running.
		int curPlayer = (GameDataMng.UserInfo.currentSelectCostume) / 1000 - 1;
		if (PlayerShoot.instance.status == PlayerShoot.PlayerStatus.Running) {
			switch (curPlayer) {
			case 0:
				Arsenal.instance.GetWeapon ("LaserGun");
				break;
			case 1:
				Arsenal.instance.GetWeapon ("Gatlin");
				break;
			case 2:
				Arsenal.instance.GetWeapon ("RPG");
				break;
			case 3:
				Arsenal.instance.GetWeapon ("LaserGun");
				break;
			}
		}
		RoleInfo roleInfo = UserInfoUtil.GetOneRoleInfo (curPlayer);
		PlayerData playerData = roleInfo.baseData ();
		WeaponData weapon = GameRuntimeData.GetWeaponData (playerData.weaponId);
		// Cooldown shrinks per level: coolingTime 30, level 3 and timeCD 2 give 26 s, shown as
		// "20.8" when cdRate is 0.8.
		longTime = (weapon.coolingTime) - ((roleInfo.Level - 1) * (roleInfo.baseData ().timeCD));
		cdRecords [3] = longTime * cdRate;
		GenericHelper.FindChildWidgetByName<UILabel> (GSModuleInput.instance.buttonSkillLong, "CountDown").text = cdRecords [3].ToString ("F1");
		float t = 0;
		// Heavy weapon time grows per level: usedTime 5 plus level 3 times continueTime 1 gives 8
		// s before WaitForHeavyWeaponEnd may restore the buttons.
		t = weapon.usedTime + roleInfo.Level * roleInfo.baseData ().continueTime;
		StartCoroutine("WaitForHeavyWeaponEnd", t);
		GSPanelMain.instance.OnShowSkill (t);
		HideSkill ();
		HideSkillEffect ();

		// During the guide, input is switched back on after the skill is used.
		if(!GameDataMng.UserInfo.finishGuide){
			ShooterInput.Instance.AcceptInput = true;
		} 

	}

	/// <summary>
	/// Restores the skill buttons after the heavy weapon ends unless the player has a vehicle;
	/// before the guide is finished this happens in Infinite mode only.
	/// </summary>
	IEnumerator WaitForHeavyWeaponEnd (float t)
	{
		yield return new WaitForSeconds(t);
		if (GameDataMng.UserInfo.finishGuide) {
			if(!PlayerShoot.instance.HasVehicle) {
				ShowSkill ();
			}
		} else if(!GameDataMng.UserInfo.finishGuide && GameDataMng.UserInfo.StageMode == StageModeType.Infinite && !PlayerShoot.instance.HasVehicle) {
			ShowSkill ();
		}
	}
	
	/// <summary>
	/// Switches to the Dagger and keeps the player invulnerable for the weapon's usedTime;
	/// HideStrike undoes both.
	/// </summary>
	public void OnSkillStrikeShort ()
	{
		
		PlayerShoot.instance.status = PlayerShoot.PlayerStatus.Release;
		PlayerShoot.instance.Invulnerable = true;
		Arsenal.instance.GetWeapon ("Dagger");
		WeaponData weapon = Arsenal.instance.GetCurrentWeaponData ();
		
		CancelInvoke ("HideStrike");
		
		Invoke ("HideStrike", weapon.usedTime);
	}
	
	void HideStrike ()
	{
		PlayerShoot.instance.Invulnerable = false;
		PlayerShoot.instance.OnStopFire ();
		PlayerShoot.instance.status = PlayerShoot.PlayerStatus.Running;
	}

	/// <summary>
	/// The item is used before the count is read, so the label and the zero check reflect the count
	/// after this throw. Status and cooldown are set before the aim check; with aiming on, the
	/// grenade is thrown, the buttons stay hidden for the skill duration and HideGrenade runs after
	/// the weapon's usedTime.
	/// </summary>
	public void OnSkillGrenadeMiddle ()
	{
		UserInfoUtil.UseItem (SkillDB.SkillEnum.Skill_HandGrenade);
		int itemNum = UserInfoUtil.GetItemNum (SkillDB.SkillEnum.Skill_HandGrenade);
		if (itemNum <= 0) {
			GameObject block1 = GenericHelper.FindChildByName(GSModuleInput.instance.buttonSkillMiddle,"Block1");
			GameObject effect = GenericHelper.FindChildByName(GSModuleInput.instance.buttonSkillMiddle,"fx_skillbutton");
			if (effect && effectList.Contains(effect)) {
				effectList.Remove(effect);
			}
			if (block1List.Contains (block1) && block1) {
				block1List.Remove (block1);
			}
		}
		GenericHelper.FindChildWidgetByName<UILabel> (GSModuleInput.instance.buttonSkillMiddle, "Label1").text = itemNum.ToString ();
		PlayerShoot.instance.status = PlayerShoot.PlayerStatus.Release;
		isMiddleButton = false;
		middleStartTime = Time.time;

		if (!GSModuleScore.instance.enableAim) {
			return;
		}
		Arsenal.instance.GetWeapon ("Projectile");
		WeaponData weapon = Arsenal.instance.GetCurrentWeaponData ();
		
		
		SkillDB.SkillData grenadeSkill = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_HandGrenade);

		middleTime = grenadeSkill.ColdTime;
		cdRecords [2] = grenadeSkill.ColdTime * cdRate;
		GenericHelper.FindChildWidgetByName<UILabel> (GSModuleInput.instance.buttonSkillMiddle, "CountDown").text = cdRecords [2].ToString ("F1");
		HideSkill ();
		HideSkillEffect ();
		StartCoroutine ("WaitForGrenadeEnd", grenadeSkill);
		CancelInvoke ("HideGrenade");
		Invoke ("HideGrenade", weapon.usedTime);
	}
	
	IEnumerator WaitForGrenadeEnd (SkillDB.SkillData skill)
	{
		yield return new WaitForSeconds (skill.duration);
		ShowSkill ();
	}
	
	/// <summary>
	/// Returns to Running unless the player died in the meantime.
	/// </summary>
	void HideGrenade ()
	{
		PlayerShoot.instance.OnStopFire ();
		if (PlayerShoot.instance.status != PlayerShoot.PlayerStatus.Dead) {
			PlayerShoot.instance.status = PlayerShoot.PlayerStatus.Running;
		}
	}
	/// <summary>
	/// Unlike the other handlers, this one has no aim check and hides the button's highlight right
	/// away; its cooldown uses slot 0.
	/// </summary>
	void OnSkillPinpointBomb ()
	{
		UserInfoUtil.UseItem (SkillDB.SkillEnum.Skill_PinpointBomb);
		int itemNum = UserInfoUtil.GetItemNum (SkillDB.SkillEnum.Skill_PinpointBomb);
		GameObject block1 = GenericHelper.FindChildByName(GSModuleInput.instance.buttonSkillAirAttack,"Block1");
		GameObject effect = GenericHelper.FindChildByName(GSModuleInput.instance.buttonSkillAirAttack,"fx_skillbutton");
		if (effect) {
			effect.SetActive(false);
		}
		if (itemNum <= 0) {
			if (effect && effectList.Contains(effect)) {
				effectList.Remove(effect);
			}
			if (block1List.Contains (block1) && block1) {
				block1List.Remove (block1);
			}
		}
		
		GenericHelper.FindChildWidgetByName<UILabel>(GSModuleInput.instance.buttonSkillAirAttack,"Label1").text = itemNum.ToString();
		isAirAttackButton = false;
		airAttackStartTime = Time.time;
		
		StartCoroutine (this.SpawnPinpointBomb ());

		SkillDB.SkillData pinpointSkill = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_PinpointBomb);

		airAttackTime = pinpointSkill.ColdTime;
		cdRecords [0] = pinpointSkill.ColdTime * cdRate;
		if(!GameDataMng.UserInfo.finishGuide){
			ShooterInput.Instance.AcceptInput = true;
		}
		GenericHelper.FindChildWidgetByName<UILabel>(GSModuleInput.instance.buttonSkillAirAttack,"CountDown").text = cdRecords[0].ToString("F1");
	}
	
	/// <summary>
	/// buff is truncated to a bomb count and duration is the gap between drops. Each bomb spawns 10
	/// up and 10*(i+2) along world forward from the player's current position, so bombs 0 and 1
	/// land 20 and 30 ahead.
	/// </summary>
	IEnumerator SpawnPinpointBomb ()
	{
		SkillDB.SkillData skill_data = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_PinpointBomb);
		m_pinpointBomb = Resources.Load ("Prefabs/Weapons/Bullet/PinpointBomb") as GameObject;

		int total = (int)skill_data.buff;
		for(int i = 0; i < total; i++) {
			GameObject go = Spawner.Spawn (m_pinpointBomb, _transform.position + (Vector3.up * 10.0f) + (Vector3.forward * 10.0f * (i + 2)), Quaternion.identity);
			SpawnerPinpointBomb pb = go.GetComponent<SpawnerPinpointBomb> ();
			pb.Fire (skill_data.info);
			yield return new WaitForSeconds (skill_data.duration);
		}
	}

	/// <summary>
	/// Starts the dash through OnSkill. While it lasts, the Block1 of the "charge - long" node
	/// (searched under the air-attack button's grandparent) is shown, and WaitForShortChargeEnd
	/// hides it again.
	/// </summary>
	void OnSkillChargeShort ()
	{
		UserInfoUtil.UseItem (SkillDB.SkillEnum.Skill_ChargeShort);

		int itemNum = UserInfoUtil.GetItemNum (SkillDB.SkillEnum.Skill_ChargeShort);
		if(itemNum <=0) {
		GameObject block1 = GenericHelper.FindChildByName(GSModuleInput.instance.buttonSkillChargeShort,"Block1");
		GameObject effect = GenericHelper.FindChildByName(GSModuleInput.instance.buttonSkillChargeShort,"fx_skillbutton");
		if (effect && effectList.Contains(effect)) {
			effectList.Remove(effect);
		}
		if (block1List.Contains (block1) && block1) {
			block1List.Remove (block1);
		}
		}
		GenericHelper.FindChildWidgetByName<UILabel> (GSModuleInput.instance.buttonSkillChargeShort, "Label1").text = itemNum.ToString ();

		isChargeShortButton = false;
		chargeShortStartTime = Time.time;

		OnSkill (SkillDB.SkillEnum.Skill_ChargeShort);
		SkillDB.SkillData chargeShortSkill = Database.instance.skillDB.getSkillData (SkillDB.SkillEnum.Skill_ChargeShort);

		chargeShortTime = chargeShortSkill.ColdTime;
		cdRecords [1] = chargeShortSkill.ColdTime * cdRate;
		HideSkill ();
		HideSkillEffect ();
		GameObject block = GenericHelper.FindChildByName(((GSModuleInput.instance.buttonSkillAirAttack.transform.parent).transform.parent).gameObject,"charge - long");
		chargeLongBlock = GenericHelper.FindChildByName(block, "Block1");
		if (chargeLongBlock) {
			chargeLongBlock.SetActive(true);
		}
		StartCoroutine ("WaitForShortChargeEnd", chargeShortSkill);
		GSPanelMain.instance.OnShowCharge(chargeShortSkill.duration);
		GenericHelper.FindChildWidgetByName <UILabel>(GSModuleInput.instance.buttonSkillChargeShort, "CountDown").text = cdRecords[1].ToString("F1");

	}
	
	/// <summary>
	/// After the dash, restores the buttons unless a vehicle is present and hides the long-charge
	/// block again.
	/// </summary>
	IEnumerator WaitForShortChargeEnd (SkillDB.SkillData skill)
	{
		yield return new WaitForSeconds(skill.duration);
		if (!PlayerShoot.instance.HasVehicle) {
    		ShowSkill ();
		}
		if (chargeLongBlock) {
			chargeLongBlock.SetActive(false);
		}
	}
	
	/// <summary>
	/// Applies 100000 damage to the nearest Health above each collider on the "Rayhit" layer within
	/// distance of the charging effect; a Health with several colliders is hit once per collider.
	/// </summary>
	public void ClearScreen (float distance)
	{
		int hitMask = LayerMask.NameToLayer ("Rayhit");
		Collider[] colliders = Physics.OverlapSphere (effectCharging.transform.position, distance, 1 << hitMask);
		foreach (Collider o in colliders) {
			Health health = GetHealth (o.transform);
			if (health) {
				health.OnDamage (100000, false);
			}
		}
	}
	
	/// <summary>
	/// Fill here ignores cdRate: 3 s elapsed of 12 leaves 0.75; at zero or below it re-arms the
	/// fast-charge button.
	/// </summary>
	private void UpdateState (GameObject button,float startTime,float defaultTime)
	{
		float f = 1 - ((Time.time - startTime) / (defaultTime));
		GameObject go = GenericHelper.FindChildByName(button,"Block");
		UISprite uiSprite = go.GetComponent<UISprite>();
		if (null != uiSprite) {
			uiSprite.fillAmount = f;
		}
		
		if (f <= 0) {
			isChargeBtn = true;
		}
	}

	/// <summary>
	/// Same fill as above, with no action when the fill runs out.
	/// </summary>
	private void UpdateBoomState (GameObject button, float startTime, float defaultTime)
	{
		float f = 1 - ((Time.time - startTime) / (defaultTime));
		GameObject go = GenericHelper.FindChildByName(button,"Block");
		UISprite uiSprite = go.GetComponent<UISprite>();
		if (null != uiSprite) {
			uiSprite.fillAmount = f;
		}

		if (f <= 0f) {
		}
	}
	
	/// <summary>
	/// Counts down like a skill button, with isAngryBtn as the ready flag.
	/// </summary>
	private void UpdateAngryState (GameObject button,float startTime,float defaultTime)
	{
		UpdateState (startTime, defaultTime,button, ref isAngryBtn);

	}

	/// <summary>
	/// With a 10 s base and cdRate 0.8 the cooldown is 8 s; after 2 s f is 0.75 and the label shows
	/// "6.0". The slot is chosen by name substring, and any other button uses slot 3. When f
	/// reaches zero the button is marked ready: a "0" item label shows Block1 and hides the
	/// highlight, otherwise the highlight appears when neither CountDown nor Block1 is active.
	/// </summary>
	private void UpdateState (float startTime, float defaultTime, GameObject button, ref bool isState)
	{
		GameObject childGo = GenericHelper.FindChildByName(button,"Block");
		GameObject block1 = GenericHelper.FindChildByName(button,"Block1");
		GameObject label = GenericHelper.FindChildByName(button,"Label1");
		GameObject countDown = GenericHelper.FindChildByName(button,"CountDown");
		GameObject effect = GenericHelper.FindChildByName(button,"fx_skillbutton");
		if (countDown) {
			countDown.SetActive(true);
		}
		UISprite uiSprite = childGo.GetComponent<UISprite>();
		float f = 1 - ((Time.time - startTime) / (defaultTime * cdRate));
		if (button.name.Contains("ButtonSkillAirAttack")) {
			cdRecords[0] = (defaultTime * cdRate) * f;
			countDown.GetComponent<UILabel>().text = cdRecords[0].ToString("F1");
		} else if (button.name.Contains("ButtonSkillChargeShort")) {
			cdRecords[1] = (defaultTime * cdRate) * f;
			countDown.GetComponent<UILabel>().text = cdRecords[1].ToString("F1");
		} else if (button.name.Contains("ButtonSkillMiddle")) {
			cdRecords[2] = (defaultTime * cdRate) * f;
			countDown.GetComponent<UILabel>().text = cdRecords[2].ToString("F1");
		} else {
			cdRecords[3] = (defaultTime * cdRate) * f;
			countDown.GetComponent<UILabel>().text = cdRecords[3].ToString("F1");
		}
		if (null != uiSprite) {
			uiSprite.fillAmount = f;
		}
		if (f <= 0) {
			if (countDown) {
				countDown.SetActive(false);
			}
			isState = true;
			if (block1 != null && label != null) {

				if (label.GetComponent<UILabel>().text == "0") {
					block1.SetActive (true);
					effect.SetActive(false);
				} else if (!countDown.activeInHierarchy && !block1.activeInHierarchy) {
					effect.SetActive(true);
			} 
			}
		}
	}
	
	/// <summary>
	/// Walks from the transform itself up through its parents and returns the first Health, or null
	/// at the root.
	/// </summary>
	Health GetHealth (Transform parent)
	{
		do {
			Health health = parent.gameObject.GetComponent<Health> ();
			if (health) {
				return health;
			}
			parent = parent.parent;
			
		} while (parent);
		return null;
	}
	
	/// <summary>
	/// Restarts the coin effect by switching it off and on.
	/// </summary>
	public void SetAcquiredEffect ()
	{
		if (effectAcquired) {
			
			effectAcquired.SetActive (false);
			effectAcquired.SetActive (true);
		}
	}

	/// <summary>
	/// Works only after the guide or in Infinite mode; Block1 overlays are cleared first so
	/// ShowSkillEffect sees them inactive.
	/// </summary>
	public void ShowSkill ()
	{
		if (GameDataMng.UserInfo.finishGuide || GameDataMng.UserInfo.StageMode == StageModeType.Infinite) {
		SetBlock1List (false);
			ShowSkillEffect ();
		}
	}

	public void HideSkill ()
	{
		
		SetBlock1List (true);
	}

	/// <summary>
	/// Each effect's parent is its button; the highlight turns on only when both the button's
	/// CountDown and Block1 are inactive.
	/// </summary>
	public void ShowSkillEffect ()
	{
		int listSize = effectList.Count;
		for (int i = 0; i < listSize; i++) {
			GameObject go = effectList [i].transform.parent.gameObject;
			GameObject cd = GenericHelper.FindChildByName(go,"CountDown");
			GameObject b1 = GenericHelper.FindChildByName(go,"Block1");
			if(!cd.activeInHierarchy && !b1.activeInHierarchy) {
				effectList [i].SetActive (true);
			} else {
				effectList[i].SetActive(false);
			}
		}
	}
	public void HideSkillEffect()
	{
		int listSize = effectList.Count;
		for (int i = 0; i < listSize; i++) {
			effectList [i].SetActive (false);
		}
	}

	void SetBlock1List (bool flag)
	{
		int listSize = block1List.Count;
		for (int i = 0; i < listSize; i++) {
			block1List [i].SetActive (flag);
		}
		
	}
	

	
	/// <summary>
	/// Resets the long button alone: marks it ready and empties its fill, leaving the other buttons
	/// and cdRecords unchanged.
	/// </summary>
	public void ResetSkill ()
	{
		isLongButton = true;
		UISprite blockSprite = GenericHelper.FindChildWidgetByName<UISprite> (GSModuleInput.instance.buttonSkillLong, "Block");
		if (blockSprite) {
			blockSprite.fillAmount = 0f;
		}
	}
}
