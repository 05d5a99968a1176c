/*
 * Moves a destructible obstacle through the barrier states by overriding the per-state hooks.
 * Inactive becomes Idle once the player is within displayDistance during a run. In Idle, the
 * barrier is disposed or destroyed when it falls behind or the game ends, and otherwise it runs
 * enemyAction near the player. Dying or being bumped records the mission and drops and sets Dead.
 * The Dead handler then plays a sway clip, explodes, and destroys the object. A trample trigger
 * toggles a speed-up effect on the player.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// 可撞击的障碍物
/// </summary>
[AddComponentMenu("Barrier/Destructible Barrier")]
public class DestructibleBarrier : Barrier {

	private GameObject fxSlider;
	public TriggerBox trampleTrigger;
    public bool isBump = false;
	private bool m_hasShowed = false;
    private bool isPlayAnimation = false;
    private bool isFirstShowHint = true;
	public float m_speedSmoothing = 2.0f;

    private void Awake()
    {
        // Set in Awake so that it is in place before Start calls InitBarrier.
        calculateBezier = true;
    }

    // Use this for initialization
	void Start () {
        InitBarrier();
        // Starts at the end of the bezier path, and p_lastVP is seeded with the map position
        // there.
        p_runnedLength = bezierLength;

        Quaternion bRot;
        MapLoop.instance.GetMapPosition(bezierScript, p_runnedLength, out p_lastVP, out bRot);
		if (null != trampleTrigger) {
			TriggerBox triggerComponent = trampleTrigger.GetComponent<TriggerBox>();
			triggerComponent.triggerSignals = OnTrampleTrigger;
			triggerComponent.ExitSignals = OnTrampleTriggerExit;
		}
    }

	protected override void CustomInactive(Vector3 toward_barrier)
	{
		if (toward_barrier.magnitude < barrierData.displayDistance && ShootManager.instance.IsRunning()) 
		{
			DisplayHpBar(false);
			DisplayBody(true, true, true);
			UpdateHpBar();
			if (null != enemyAction) 
            {
                enemyAction.Apply(this);
            }

			d_state = BarrierState.Idle;
		}
	}

    protected override void CustomIdle(Vector3 player_forward, Vector3 toward_barrier)
    {
		//保证游戏结束时，障碍物消失
		if (PlayerShoot.instance.IsEndOrFinish()) {
			// At game end, a barrier ahead whose normalized z is strictly between 0 and 1 is
			// removed, for example (0.6,0,0.8). A barrier exactly straight ahead, at (0,0,1),
			// stays.
			if (toward_barrier.normalized.z > 0) {
				if (toward_barrier.normalized.z < 1) {
					Destroy (this.gameObject);
					return;
				}
			}
		}

        // Behind the player it is destroyed 2 s later, except after the game has ended.
        if (toward_barrier.normalized.z < 0)
        {
			if(PlayerShoot.instance.IsEndOrFinish())
			{
				return;
			}
            Destroy(gameObject, 2);
            return;
        }
        if (null == IdleAction)
        {
            // Boss obstacles without an idle action move along their local -z axis at
            // barrierData.speed per second.
            if(barrierData.isBossObstacle)
            {
                _transform.Translate(0, 0, -barrierData.speed * Time.deltaTime);
            }
        }

		//当玩家死亡后不再检测碰撞
        if (PlayerShoot.instance.isDeadOrEnd()) 
		{
			return;
		}

        // For example, a forward vector of (0,0,1) and a toward vector of (0,0,-6) give -6, so a
        // barrier more than 5 units behind is disposed.
        if (Vector3.Dot(player_forward, toward_barrier) < -5.0f)
        {
            DisplayHpBar(false);
            d_state = BarrierState.Disposed;
        }
		else if (toward_barrier.magnitude < barrierData.attackAnimate) 
		{
            if (Vector3.Dot(player_forward, toward_barrier) > 0.0f)
            {
                if (null != _health)
                {
                    if (!_health.IsFirstHit())
                    {
                        DisplayHpBar(true);
                        UpdateHpBar();
                    }
                }

                if (isFirstShowHint)
                {
                    isFirstShowHint = false;
                }

                if (null != enemyAction)
                {
                    enemyAction.Execute(this);
                }
            }
        }
        UpdateHpBar();
    }

    protected override void CustomDie()
    {
		GameRuntimeData.SetDailyMission("Destructible",1);
    	SetGameMission();
    	DisplayHpBar(false);
    	DisplayBody(false, true, true);
    	ShowScore();
    	SetWeaponSpecialEffect();
    	if (GameScore.isContainsKey(2007))
    	{
    		ApplyDrop();
    	}
    	GSPanelMain.instance.sf = ScoreFrom.obstacle;
    	d_state = BarrierState.Dead;
    }

	private void SetModel(string partName, bool active){
		GenericHelper.FindChildByPartName(_transform.gameObject, partName, true).SetActive(active);
	}

    /// <summary>
    /// Explodes at once and goes straight to Dead, skipping the score and effects in CustomDie.
    /// </summary>
    protected override void CustomBump()
    {
        Explode();
        SetGameMission();
		if (GameScore.isContainsKey(2007))
		{
			ApplyDrop();
		}
		d_state = BarrierState.Dead;
    }

    protected override void CustomDead()
    {
		// Counts at most once per barrier, because SetGameMission checks isDead.
		SetGameMission();
        if (null == _animation)
        {
            Explode();
            Destroy(gameObject);
        }
        else
        {
            // isPlayAnimation makes the coroutine start only once, even if this branch is reached
            // again.
            if (!isPlayAnimation)
            {
                isPlayAnimation = true;
                if (null != _animation)
                {
                    StartCoroutine("StartAnimation");
                }
                else
                {
                    Explode();
                    m_model.SetActive(false);
                    Destroy(gameObject, 3);
                }
            }
        }
    }

    IEnumerator StartAnimation()
	{
        // Indexing a missing state gives null, so without a Sway clip the coroutine waits one
        // frame.
        if (_animation["Sway"])
        {
            _animation.Play("Sway");
            yield return new WaitForSeconds(_animation["Sway"].length);
        }
        else 
        {
            yield return null;
        }
        Explode();
        // A bumped barrier that is still Dead hides its model and lasts 3 s more. Otherwise it is
        // destroyed at once.
        if (isBump && d_state == BarrierState.Dead)
        {
            m_model.SetActive(false);
            Destroy(gameObject, 3);
        }
        else 
        {
            Destroy(gameObject);
        }
	}

	protected override void CustomDisposed(Vector3 toward_barrier)
	{
		Destroy(gameObject, 10);
	}

    private void Explode()
    {
        GameObject explodeObject;
        if (gameObject.name.Contains("TOWER"))
        {
            explodeObject = Spawner.Spawn("TowerExplode", transform.position, transform.rotation);
        }
        else
        {
            explodeObject = Spawner.Spawn("fx_explosion_001", transform.position, transform.rotation);
        }

        SpawnerExplode explode = explodeObject.GetComponent<SpawnerExplode>();
        if (explode == null)
        {
            explode = explodeObject.AddComponent<SpawnerExplode>();
        }
		explode.Explode(barrierData.weaponDamage,barrierData.weaponInfo);
		// The radius is barrierData.weaponSpeed. Only colliders on the Rayhit layer count, and
		// Health is read from each collider's parent.
		Collider[] cols = Physics.OverlapSphere(transform.position, barrierData.weaponSpeed, LayerMask.GetMask("Rayhit"));
		foreach (Collider col in cols)
		{
			// Colliders whose name contains HeadBox are skipped.
			if(col.name != null && !col.name.Contains("HeadBox")){
				Health health = col.transform.parent.GetComponent<Health>();
				if (health)
				{
					health.OnDamage(barrierData, true);
				}
			}
		}
    }


    private void CreateNewAudio(Vector3 position)
    {
        // The temporary object is destroyed after the clip's length.
        GameObject ob = new GameObject("boomAudio");
        AudioSource au = ob.AddComponent<AudioSource>();
        AudioClip clip = Resources.Load("Audios/BomMan_explode") as AudioClip;
        au.clip = clip;
        au.volume = GameDataMng.UserSetting.AudioVolume;
        au.Play();
        Destroy(ob , clip.length);
    }

    private void ShowScore()
    {
        if (m_hasShowed)
        {
            return;
        }
        m_hasShowed = true;
        DropData dropData = new DropData ();
        // The integer Random.Range excludes 3, so 1 or 2 points are added and shown with the add_1
        // or add_2 picture.
        dropData.buff = Random.Range (1, 3);
			dropData.picture = "add_" + dropData.buff;
			GameScore.Score += dropData.buff;
		GSModuleScore.instance.OnSetRewardNumber (dropData);
    }

    protected override void SetWeaponSpecialEffect()
    {
		WeaponInfo weaponInfo =	UserInfoUtil.GetCurrentWeapon ();
        int weaponType = weaponInfo.GetSpecialEffectType();
        // Effect type 1 adds the truncated strength to the score, so a strength of 2.7 adds 2.
        if (weaponType == 1)
        {
            float specialEffectStrength = weaponInfo.GetSpecialEffectStrength();
            GameScore.Score += (int)specialEffectStrength;
        }
    }

	private void OnTrampleTrigger (string tagName, GameObject other)
	{
		if (tagName.Equals("TrampleBox") && other.CompareTag("Player")) 
		{
			// An existing fx_speedup under the player is reused and reactivated, and a new one is
			// spawned under the Effect child only when none exists. fxSlider keeps the reference
			// so the exit handler can hide it.
			if (null == GenericHelper.FindChildByPartName(other, "fx_speedup", true)) 
			{
				GameObject parent = GenericHelper.FindChildByName(other, "Effect", true);
				string prefabFileName = "fx_speedup";
				fxSlider = Spawner.Spawn (prefabFileName, Vector3.zero, Quaternion.identity);
				fxSlider.transform.SetParent (parent.transform, false);
			} else {
				fxSlider = GenericHelper.FindChildByPartName(other, "fx_speedup", true);
				if(!fxSlider.activeSelf){
					fxSlider.SetActive(true);
				}
			}
		}
	}

	/// <summary>
	/// Hides the effect on any exit, whatever the tag.
	/// </summary>
	private void OnTrampleTriggerExit (string tagName, GameObject other)
	{
		if (null != fxSlider) {
			fxSlider.SetActive(false);
		}
	}

	void OnDisable()
	{
        kExplosionPrefab = null;
    }

	protected override void OnAttackTrigger(string tagName, GameObject other)
	{
		base.OnAttackTrigger(tagName, other);
	}

    protected override void SetGameMission()
    {
        if (!isDead)
        {
			isDead = true;
            // Mission progress counts only in Finite stage mode.
            if (GameDataMng.UserInfo.StageMode == StageModeType.Finite)
            {
                 GSStageMission.Share.MissionCount(barrierData.condition, 1);
            }
        }
    }
}
