/*
 * Runs a per-frame state machine for a level enemy or obstacle. Update measures the vector from
 * the player to the barrier and hands it to the hook for the current BarrierState, and subclasses
 * override those hooks. InitBarrier must run first: it wires the trigger boxes and the Health
 * signals back into this class, rolls a drop, and creates the HP bar and drop icon under the
 * shared NGUI panel. Health calls OnDie or OnBump, which score the kill, spawn the drop and move
 * to Dead or Bump, where the object is scheduled for destruction.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
[RequireComponent(typeof(Health))]
public class Barrier : MonoBehaviour
{
    public enum ArmEnum
    {
		None,
		Base_Human,
		Force_Human,
		Base_Tank,
		Force_Tank,
		Pillbox,
    }

	/// <summary>
	/// Update has a case for each value except Ice, so a barrier in Ice state does nothing per
	/// frame.
	/// </summary>
	protected enum BarrierState
    {
		Inactived = 0,
		Idle  =  5,
		Run = 10,
		Disposed = 20,
		Bump = 50,
		Dead = 100,
		Ice = 200,
	}

	const float d_bumpSpeed = -10f;
	const float d_bumpVerticalSpeed = 2f;
	const float d_bumpGravity = 10f;

    [SerializeField, HideInInspector] public BarrierAnimation barrierAnimation = null;
    [SerializeField, HideInInspector] public BarrierAnimator barrierAnimator = null;

    public GameObject m_hpPrefab;
    public Transform m_hpPosition;
    public GameObject[] m_attackBoxes;
    public GameObject[] m_bodyBoxes;

    public bool calculateBezier;

    [HideInInspector] public BarrierData barrierData;
    [HideInInspector] public DropData dropData;
    [HideInInspector] public float bezierLength;
    [HideInInspector] public MapScript bezierScript;


	public GameObject m_model;

	public string bulletName;
	public GameObject m_bulletEffect;
    public Transform m_bulletMuzzle;

    public Transform explosionPosition;
    protected string kExplosionPrefab;

    [HideInInspector]
    public WeaponType weaponType;

    protected Transform _transform;
    protected Animation _animation;
    protected Animator _animator;
    protected BarrierState d_state = BarrierState.Inactived;

    protected float p_runnedLength = 0f;
	protected float d_height = 1f;
    protected Vector3 p_lastVP;

    protected Health _health;
    protected string deathEffect = null;

	/// <summary>
	/// d_hpTransform is non-null only when an HP bar was created, and the HP bar methods use it as
	/// their guard before touching d_hpSlider.
	/// </summary>
	Transform d_hpTransform = null;
    Transform dropDisplayTransform;
    UISlider d_hpSlider = null;
	protected bool isFadeIn = true;

    public GameObject IdleAction;
    protected IEnemyAction enemyAction = null;
	protected GameObject IdleGameObject;
	protected GameObject iceFx = null;

	protected Material materialEffect = null;
	protected bool isFlashEffect = false;
	protected bool isBoss = false;
	protected GameObject ashEffect = null;
	protected bool isDead = false;
    protected bool isIceDead = false;
    protected bool isAnimator = false;

    void Start()
    {
        InitBarrier();
	}

    /// <summary>
    /// barrierData must be filled before this runs, because it supplies HP, invincibility and the
    /// drop table. Every attack box with a TriggerBox reports to OnAttackTrigger. The barrier
    /// starts hidden, with colliders off, and in Inactived state.
    /// </summary>
    protected virtual void InitBarrier()
    {
        _transform = transform;

        foreach (GameObject go in m_attackBoxes)
        {
            TriggerBox script = go.GetComponent<TriggerBox>();
            if (script)
            {
                script.triggerSignals = OnAttackTrigger;
            }
        }

        // init ref
        if (m_model)
        {
            barrierAnimator = m_model.GetComponent<BarrierAnimator>();
            _animator = m_model.GetComponent<Animator>();
            barrierAnimation = m_model.GetComponent<BarrierAnimation>();
            _animation = m_model.GetComponent<Animation>();
        }

		if(m_hpPrefab)
		{
			GameObject goHp = NGUITools.AddChild(GSPanelMain.instance.enemyHpBars, m_hpPrefab);
            goHp.name = _transform.name;
            d_hpSlider = goHp.GetComponent<UISlider>();
			d_hpSlider.value = 1;
            d_hpTransform = goHp.transform;
			// d_height records how far the HP anchor sits above the barrier's origin.
			d_height = m_hpPosition.position.y - _transform.position.y;		
		}

        if (barrierData.hasDrop)
        {
            string treasureName = GetOneDrop(barrierData);
            if (!string.IsNullOrEmpty(treasureName))
            {
                dropData = Database.instance.dropDB.getDropData(treasureName);
                // An icon name of "Null" means no drop icon. Note that m_model must exist here,
                // because the head bone is searched under it.
                if (barrierData.isHasDropIcon && dropData.uiIcon != "Null")
                {
                    Transform head = GenericHelper.FindChildByName(m_model.transform, "biped HeadNub", true);
                    if (head)
                    {
                        string path = string.Format("{0}{1}", "UI/Prefab/", "EnemyDropDisplay");
                        GameObject ori_prefab = Resources.Load<GameObject>(path);

                        if (ori_prefab)
                        {
                            GameObject dropDisplayObj = NGUITools.AddChild(GSPanelMain.instance.enemyHpBars, ori_prefab);
                            dropDisplayObj.name = _transform.name + "Drop";
                            dropDisplayTransform = dropDisplayObj.transform;
                            UISprite dropIconSprite = dropDisplayObj.GetComponent<UISprite>();
                            dropIconSprite.spriteName = dropData.uiIcon;
                        }
                    }
                }
            }
        }

        _health = GetComponent<Health>();
        if (_health != null)
        {
            _health.damageSignals = OnDamage;
            _health.dieSignals = OnDie;
            _health.bumpSignals = OnBump;
            _health.headSignals = OnHead;
            _health.HealthValue = barrierData.hp;
            _health.invincible = barrierData.isInvincible;
        }

		DisplayHpBar(false);
        DisplayBody(false, false);
        DisplayDropIcon(false);

        GetIdleAction();

        d_state = BarrierState.Inactived;

        if ((gameObject.name.Contains("Clow_")) && !isIceDead)
        {
            deathEffect = "fx_clow_die";
        }
        kExplosionPrefab = "fx_explosion_001";
    }

    /// <summary>
    /// Picks an entry by weighted random. With weights [10, 30, 60], Range gives 0–99; a roll of 45
    /// skips 10 (leaving 35), skips 30 (leaving 5), then picks the third entry. Zero-weight entries
    /// are never picked. When all weights are zero the roll is 0, nothing passes, and the method
    /// returns null.
    /// </summary>
    public string GetOneDrop(BarrierData dat)
    {
        int weightSum = 0;
        List<int> dropWeights = new List<int>(dat.dropWeights);
        if (GSPanelMain.instance.hasDropTreasureIncreased)
        {
            int dropWeightCount = dat.dropNames.Count;
            float buffRate = Database.instance.skillDB.getSkillData(SkillDB.SkillEnum.Skill_TreasureDrop).buff;
            for (int i = 0; i < dropWeightCount; i++)
            {
                if (dat.dropNames[i].Contains("DP_FreeTreasure"))
                {
                    // The boost is applied to a copy, so the table's weight stays as it is. With buff
                    // 0.5 and weight 10 the draw uses 15. Only the first free-treasure entry is changed.
                    dropWeights[i] = (int)(dropWeights[i] * (1f + buffRate));
                    break;
                }
            }
        }

        foreach (int weight in dropWeights)
        {
            weightSum += weight;
        }
        int random = UnityEngine.Random.Range(0, weightSum);
        for (int i = 0; i < dropWeights.Count; i++)
        {
            if (dropWeights[i] > random)
            {
                return dat.dropNames[i];
            }
            random -= dropWeights[i];
        }
        return null;
    }

	public Vector3 GetNormal()
    {
		// Looks up the surface normal at the distance this barrier has travelled along its bezier
		// path.
		return MapLoop.instance.GetNormal(bezierScript, p_runnedLength);
	}

	public void DisplayHpBar(bool flag)
    {
		if(d_hpTransform)
        {
			d_hpSlider.gameObject.SetActive(flag);
			d_hpSlider.foregroundWidget.enabled = flag;
			d_hpSlider.backgroundWidget.enabled = flag;
		}
	}

    public void DisplayDropIcon(bool isShow)
    {
        if (dropDisplayTransform)
        {
            dropDisplayTransform.gameObject.SetActive(isShow);
        }
    }

    /// <summary>
    /// Fills the bar with current health over starting HP, clamped at 0. For example, 50 of 200
    /// gives 0.25, and an overkill of -20 gives 0. The anchor is projected to screen space and then
    /// into the UI camera's world, with z zeroed. It must be called each frame for the bar to
    /// follow the barrier.
    /// </summary>
    public void UpdateHpBar()
    {
		if(d_hpTransform)
		{
			d_hpSlider.value = Mathf.Max(0f, _health.HealthValue / barrierData.hp);
			Vector3 screenPos = Camera.main.WorldToScreenPoint(m_hpPosition.position);
			screenPos.z = 0;
            d_hpTransform.position = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
		}
	}

    public void UpdateDropDisplay()
    {
        if (dropDisplayTransform)
        {
            // Places the drop icon 0.25 units above the HP anchor, so the two don't overlap.
            Vector3 screenPos = Camera.main.WorldToScreenPoint(m_hpPosition.position + new Vector3(0, 0.25f, 0));
            screenPos.z = 0;
            dropDisplayTransform.position = UICamera.currentCamera.ScreenToWorldPoint(screenPos);
        }
    }

	/// <summary>
	/// collider_flag switches the attack and body boxes together and skips null entries. m_model is
	/// not null-checked when isControlModel is true.
	/// </summary>
	public void DisplayBody( bool collider_flag, bool model_flag, bool isControlModel = true)
    {
		foreach(var go in m_attackBoxes)
        {
			if (go) go.SetActive(collider_flag);
		}

		foreach(var go in m_bodyBoxes)
        {
			if (go) go.SetActive(collider_flag);
		}

        if (isControlModel)
        {
            m_model.SetActive(model_flag);
        }
	}

	/// <summary>
	/// Wakes the barrier once it is within displayDistance while the shoot manager is running. The
	/// model is shown, but colliders stay off until an enemy action is applied. With a
	/// BarrierAnimator, entry to Idle waits until IsInto() is false. Names containing STRONGER_IDLE
	/// get colliders at once.
	/// </summary>
	protected virtual void CustomInactive( Vector3 toward_barrier )
    {
        if(toward_barrier.magnitude < barrierData.displayDistance && ShootManager.instance.IsRunning())
		{
            DisplayBody(false, true);
			DisplayHpBar(false);

            if (barrierAnimator)
            {
                if (!barrierAnimator.IsInto())
                {
                    d_state = BarrierState.Idle;
                    if (enemyAction)
                    {
                        enemyAction.Apply(this);
                        DisplayBody(true, true);
                    }
                }

                if ((gameObject.name.Contains("STRONGER_IDLE")))
                {
                    DisplayBody(true, true);
                }
            }else
            {
                d_state = BarrierState.Idle;
                if (enemyAction)
                {
                    enemyAction.Apply(this);
                    DisplayBody(true, true);
                }
            }

            
        }

        // Runs every inactive frame, whatever the distance, so the animator freezes while the
        // player is dead or the level has ended.
        if (_animator)
        {
            if (PlayerShoot.instance.IsDeadOrEndFinish())
            {
                _animator.speed = 0;
            }
            else
            {
                _animator.speed = 1;
            }
        }
    }

    protected virtual void CustomIdle(Vector3 player_forward, Vector3 toward_barrier)
    {
        // A negative z on the normalized direction means the barrier is behind the player along
        // world z, so it is removed after 0.2 s.
        if (toward_barrier.normalized.z < 0)
        {
            Destroy(gameObject, 0.2f);
        }
        else
        {
            bool isForbiddenMove = PlayerShoot.instance.IsDeadOrEndFinish();
            if (isForbiddenMove)
            {
                if (_animator)
                {
                    _animator.speed = 0;
                }
                // Returning here also skips the HP bar update for as long as the player is dead or
                // the level has ended.
                return;
            }

            if (enemyAction)
            {
                if (_animator && _animator.speed != 1)
                {
                    _animator.speed = 1;
                }

                enemyAction.Execute(this);

                // Passive-trigger actions only play the attack animation within attackAnimate
                // distance; damage still comes through the attack boxes.
                if (enemyAction.IsPassiveTriggerAttack() && toward_barrier.magnitude < barrierData.attackAnimate)
                {
                    if (barrierAnimator)
                    {
                        barrierAnimator.SetAttack();
                    }
                }
            }
        }
		
		// The bar stays hidden until the first hit, but its position is updated either way.
		if (!_health.IsFirstHit())
        {
            DisplayHpBar(true);
        }
		UpdateHpBar();
	}

	protected virtual void CustomRun(Vector3 player_forward, Vector3 toward_barrier)
    {
	}

	protected virtual void CustomDisposed(Vector3 toward_barrier)
    {
	}

	/// <summary>
	/// Runs every frame in Dead state. isAnimator keeps SetDead and the delayed destroy to one
	/// call. Without a BarrierAnimator, the destroy is requested directly.
	/// </summary>
	protected virtual void CustomDead()
    {
		DisplayBody(false, true);
		DisplayHpBar(false);

        if (barrierAnimator)
        {
            if (!isAnimator)
            {
                isAnimator = true;
                barrierAnimator.SetDead();
                Destroy(gameObject, barrierData.deadTime);
            }
        }else
        {
            Destroy(gameObject, barrierData.deadTime);
        }
	}

	private void Update()
    {
		// toward_barrier points from the player to the barrier; its length is the distance the
		// hooks compare against.
		Vector3 toward_barrier = _transform.position - ShootManager.instance.playerTransform.position;

        switch(d_state)
        {
		    case BarrierState.Inactived:
			    CustomInactive(toward_barrier);
			    break;
		
		    case BarrierState.Idle:
			    CustomIdle(ShootManager.instance.playerTransform.forward, toward_barrier);
			    break;

		    case BarrierState.Run:
			    CustomRun(ShootManager.instance.playerTransform.forward, toward_barrier);
			    break;
		
		    case BarrierState.Disposed:
			    CustomDisposed(toward_barrier);
			    break;
		
		    case BarrierState.Bump:
                // CustomBump has already called SetDead. The object is destroyed 0.2 s after the
                // animator stops reporting IsDying.
                if (barrierAnimator != null && !barrierAnimator.IsDying())
                {
                    Destroy(gameObject, 0.2f);
                }
			    break;
		
		    case BarrierState.Dead:
			    CustomDead();
			    break;
		}
	}

    /// <summary>
    /// The HP bar and drop icon are children of the shared panel, not of this barrier, so they must
    /// be destroyed here or they would stay on screen.
    /// </summary>
    void OnDestroy()
    {
		if(d_hpTransform)
        {
			Destroy(d_hpTransform.gameObject);
		}

        if (dropDisplayTransform)
        {
            Destroy(dropDisplayTransform.gameObject);
        }

        if (enemyAction)
        {
            enemyAction.Dispose();
        }

        if (IdleGameObject)
        {
            Destroy(IdleGameObject);
        }
    }

    /// <summary>
    /// On contact with the player's tag, a normal player takes the barrier's weapon damage. A
    /// charging player instead deals charge damage to the barrier, marked ByCharge.
    /// </summary>
    protected virtual void OnAttackTrigger(string tagName, GameObject other)
    {
        if (tagName == "AttackBox" && other.tag == "Player")
        {
            if (!PlayerShoot.instance.d_isCharging)
            {
                other.SendMessage("OnDamage", barrierData.weaponDamage, SendMessageOptions.DontRequireReceiver);
            }
            else
            {
                _health.GetKilledType = BarrierKilledType.ByCharge;
                _health.OnDamage(PlayerSkill.Share.chargeDamage, false);
            }
            // Non-boss enemies are knocked away on contact; bosses stay, and so does one the charge killed.
            if (!isBoss && d_state != BarrierState.Dead)
            {
                OnBump();
            }
        }
    }

	/// <summary>
	/// Order matters: the kill, the missions, the score effect, the death effect and the drop all
	/// happen before the state changes to Dead. From then on, Update runs CustomDead each frame.
	/// </summary>
	protected virtual void CustomDie()
    {
        DisplayDropIcon(false);
        DisplayBody(false, true);

		GameScore.Kills ++;
        SetDailyMission();
		SetWeaponSpecialEffect();
		ClowDeathEffect();
		SetGameMission();

		ApplyDrop();
		d_state = BarrierState.Dead;
	}

    /// <summary>
    /// The first four checks are exclusive, but the Clow check is separate. So "CookClow_01" counts
    /// only EnemyBig, while a name with both "Flying" and "Clow" would count EnemyFly and
    /// EnemySmall.
    /// </summary>
    private void SetDailyMission()
    {
        if (gameObject.name.Contains("Doraemon"))
        {
            GameRuntimeData.SetDailyMission("BlackFit", 1);
        }
        else if (gameObject.name.Contains("Smith"))
        {
            GameRuntimeData.SetDailyMission("BlackThin", 1);
        }
        else if (gameObject.name.Contains("Flying"))
        {
            GameRuntimeData.SetDailyMission("EnemyFly", 1);
        }
        else if (gameObject.name.Contains("CookClow"))
        {
            GameRuntimeData.SetDailyMission("EnemyBig", 1);
        }
        if (gameObject.name.Contains("Clow") && !gameObject.name.Contains("Cook"))
        {
            GameRuntimeData.SetDailyMission("EnemySmall", 1);
        }
    }

    void PickScoreByHit()
    {

    }

    /// <summary>
    /// A bump still counts a kill and spawns the drop, but skips missions, the score effect and the
    /// death effect. Without an animator the barrier is destroyed at once; otherwise Update waits
    /// in Bump state for the death animation.
    /// </summary>
    protected virtual void CustomBump()
    {
        DisplayHpBar(false);
        DisplayDropIcon(false);
        DisplayBody(false, true);

        GameScore.Kills ++;

        ApplyDrop();

        if (barrierAnimator != null)
        {
            barrierAnimator.SetDead();
        }else
        {
            Destroy(gameObject);
        }

        d_state = BarrierState.Bump;
    }

    public void OnDamage()
    {
        // The hit animation plays only when the animator has a hit clip. Bosses also get the
        // BossBeDamaged hook, which is empty here.
        if (barrierAnimator != null && barrierAnimator.m_animBeHit != null)
        {
            barrierAnimator.SetHit();
        }
        if(isBoss) BossBeDamaged();
    }

    protected virtual void BossBeDamaged()
    {
    }

    public void OnDie()
    {
		CustomDie();
	}

    public void OnBump()
    {
		CustomBump();
	}

    public void OnHead()
    {
	}

	protected virtual void ApplyDrop()
    {
		if(dropData != null)
        {
			GameObject ori_prefab = Resources.Load<GameObject>(dropData.prefab);
            // The drop is parented to the barrier's parent, not to the barrier, so it survives the
            // barrier's destruction.
            GameObject dropGameObject = Instantiate(ori_prefab, _transform.position, Quaternion.identity) as GameObject;
			if(dropGameObject != null)
			{
                dropGameObject.transform.SetParent(_transform.parent);
				Drop drop = dropGameObject.GetComponent<Drop>();
				drop.dropData = dropData;
			}
		}
	}

    /// <summary>
    /// Clones the IdleAction prefab under this barrier and returns whether the clone has an
    /// IEnemyAction component. Without a prefab, enemyAction stays null and the idle hooks skip the
    /// action logic.
    /// </summary>
    public bool GetIdleAction()
    {
        if (IdleAction)
        {
            IdleGameObject = Instantiate(IdleAction) as GameObject;
            enemyAction = IdleGameObject.GetComponent<IEnemyAction>();

            IdleGameObject.transform.SetParent(_transform);
            return (enemyAction != null);
        }
        return false;
    }

    protected virtual void SetWeaponSpecialEffect()
    {
        var curWeaponInfo = UserInfoUtil.GetCurrentWeapon();

        int type = curWeaponInfo.GetSpecialEffectType();
        // Effect type 0 adds the weapon's effect strength to the score, truncated; for example,
        // 12.7 adds 12.
        if (type == 0)
        {
            float effectValue = curWeaponInfo.GetSpecialEffectStrength();
            GameScore.Score += (int)effectValue;
        }
    }

    protected void ClowDeathEffect()
    {
        // deathEffect is set only in InitBarrier, for names containing "Clow_" that are not
        // ice-dead. The spawned effect is returned to the spawner after 1.5 s.
        if (gameObject.name.Contains("Clow_") && deathEffect != null)
        {
            GameObject deatheffect = Spawner.Spawn(deathEffect, _transform.position, _transform.rotation);
            deatheffect.SetActive(true);
            StartCoroutine(Spawner.Kill(deatheffect, 1.5f));
        }
    } 

    protected virtual void SetGameMission()
    {
        // isDead makes the mission count happen at most once per barrier, and only in Finite stage
        // mode.
        if (!isDead)
        {
            isDead = true;
            if (GameDataMng.UserInfo.StageMode == StageModeType.Finite)
            {
                GSStageMission.Share.MissionCount(barrierData.condition, 1);
            }
        }       
    }

	public bool IsBoss()
	{
		return isBoss;
	}
}
