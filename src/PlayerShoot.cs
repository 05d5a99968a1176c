/*
 * Controls the player runner each frame. Update first runs the status state machine, then applies
 * gravity and follows the map's moving view point through the CharacterController. It then
 * advances the jump, slide and fly state objects, adds the lane-switch offset, and finally replays
 * swipes queued from ShooterInput. Start caches components, prepares weapons in Arsenal and calls
 * ResetPlayer, which calls Initialize to build the state objects, so Start must run before the
 * first Update. OnDamage and OnExplode gate hits through a timed invulnerability window, the
 * d_invulnerable flag and a shield counter, and they and Kill treat GameScore.Hp below 1 as dead.
 */
using System.Collections;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

// Require the character controller component
[RequireComponent(typeof(CharacterController))]
[AddComponentMenu("Player/Player Shoot")]
public class PlayerShoot : MonoBehaviour
{
    /// <summary>
    /// SelfStateMachine acts on Idle, Ready, Start, Running, Release, Dead, Finish and Final; the
    /// other values get no per-frame handling there. The normal path is Idle to Ready (intro
    /// camera), then Start through StartRun, then Running; Dead becomes Finish once the death
    /// animation ends.
    /// </summary>
    public enum PlayerStatus
    {
        Idle = 0,
        Start = 1,
        Ready = 2,
        Running = 3,
        Firing = 10,
        Jumping = 20,
        Slipping = 25,
        Lane = 30,
        Release = 31,
        Vehicle = 40,
        Dead = 100,
        Finish = 200,
        Final = 1000,
    }

    /// <summary>
    /// The values are cast to int and passed to LaneState.ComputeTargetLane as the lane step, so
    /// Left moves one lane down and Right one lane up.
    /// </summary>
    public enum SlipStatus
    {
        Left = -1,
        Right = 1
    }


    /// <summary>
    /// Damage is ignored while Time.time is below this value. The -10 default lies below any
    /// Time.time, so there is no protection until ResetPlayer, Kill or a hit sets it.
    /// </summary>
    public float d_invulnerableTime = -10;

    /// <summary>
    /// Assigned in Awake, so the most recently awakened PlayerShoot is the one other scripts reach.
    /// </summary>
    public static PlayerShoot instance = null;
    private const float kGravity = 40f;
    private const float kCharacterHeight = 2.0f;
    /// <summary>
    /// Used as the CharacterController center height while power sliding, paired with a controller
    /// height of 1 instead of kCharacterHeight.
    /// </summary>
    private const float kCharacterSlideRate = 0.5f;

    private const string startName = "StartCamera";
    private const string finishName = "FinishCamera";

    [HideInInspector]
    public bool isChargeStatus = false;

    private bool useStartCharge = false;

    // Player character(模型加载类)
    public GameObject m_model;

    /// <summary>
    /// Speed along transform.up in units per second. It is zeroed while grounded or flying, reduced
    /// by Gravity while airborne, and replaced by the jump state during a jump.
    /// </summary>
    private float d_verticalSpeed = 0.0f;
    private Vector3 move_right = Vector3.zero;
    /// <summary>
    /// Change in the view point since the last applied position, moved through the controller each
    /// frame.
    /// </summary>
    private Vector3 bezier_move = Vector3.zero;

    private bool hasVehicle = false;

    [HideInInspector]
    public bool hasSpecialJump = false;

    public bool HasVehicle
    {
        get { return hasVehicle; }
        set { hasVehicle = value; }
    }

    // Player velocity(模型位移类)
    [HideInInspector]
    public float gravityMultiple = 1f;

    /// <summary>
    /// The four factors multiply. With defaults it is 40 * 1 * 2 * 1 = 80; a slide started mid-jump
    /// sets the slider factor to 10, giving 800 so the player drops fast.
    /// </summary>
    public float Gravity
    {
        get { return kGravity * gravityMultiple * modeGravityMultiple * gravityMultipleInSlider; }
    }

    [HideInInspector]
    public float modeGravityMultiple = 2f;

    [HideInInspector]
    public float gravityMultipleInSlider = 1f;

    [HideInInspector]
    public float m_jumpHeight = 2.5f;
    [HideInInspector]
    public float m_jumpMultiple = 1f;

    [HideInInspector]
    public float m_speedSmoothing = 10.0f;

    [HideInInspector]
    public bool restartRun = true;
    /// <summary>
    /// Read by SelfStateMachine every frame and changed by StartRun, OnDamage, OnStop, OnLevelFinal
    /// and ResetPlayer.
    /// </summary>
    [HideInInspector]
    public PlayerStatus status { get; set; }

    // Player Invulnerable
    public bool d_invulnerable = false;
    public bool Invulnerable
    {
        get { return d_invulnerable; }
        set { d_invulnerable = value; }
    }

    private Renderer m_skinRenderer = null;
    private Transform _transform;
    private CharacterController _controller;
    /// <summary>
    /// View-point position already applied to the player. x and y copy the view point, but z only
    /// advances by how far the controller really moved, so a blocked forward move is retried in
    /// later frames.
    /// </summary>
    private Vector3 d_lastVP = Vector3.zero;

    /// <summary>
    /// Filled by HandleOnSwipe and drained once per frame at the end of Update.
    /// </summary>
    readonly PlayerInputHandler playerInput = new PlayerInputHandler();

    bool hasSpecialWeapon = false;
    GameObject mGameObject;
    /// <summary>
    /// Each positive unit absorbs one whole hit in OnDamage or OnExplode before any HP is lost.
    /// </summary>
    public int customeShieldLeft = 0;
    Material materialCommon;
    Material materialEffect;

    public PlayerData playerData { get; set; }

    //防治中途使用无敌装置
    private bool clearCharge = false;

    /// <summary>
    /// Setting instance in Awake makes it available to other scripts' Start methods.
    /// </summary>
    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Order matters here: playerAnimator must be fetched before ResetPlayer, which clears its
    /// states and calls Initialize to create the state objects Update relies on.
    /// </summary>
    void Start()
    {
        _transform = this.transform;
        _controller = GetComponent<CharacterController>();
        mGameObject = this.gameObject;
        PlayerData data = UserInfoUtil.GetRoleSelected();

        //受服装特效影响属性设置跳跃高度
        m_jumpHeight = data.jump;

        playerAnimator = GenericHelper.GetComponent<PlayerAnimator>(mGameObject);
        playerSkill = GenericHelper.GetComponent<PlayerSkill>(mGameObject);

        adornmentAnimator = GenericHelper.GetComponent<AdornmentAnimator>(mGameObject);
        playerAnimator.playerModel = m_model;

        playerSkin = GenericHelper.FindChildByPartName(this.gameObject, "P_M_", "weapon");

        if (null != playerSkin)
        {
            // If no matching child is found, m_skinRenderer stays null; SkinFlashCourutine checks
            // for that, the material methods do not.
            m_skinRenderer = playerSkin.GetComponent<SkinnedMeshRenderer>();
        }

        if (GameDataMng.UserInfo != null)
        {
            //载入材质
            string matPath = "Objects/Players/Materials/Raster_MAT" + GameDataMng.UserInfo.RoleSelected;
            // The effect material path ends with the selected role number, so each role can have
            // its own effect material.
            materialEffect = Resources.Load<Material>(matPath);

            WeaponInfo[] wps = UserInfoUtil.GetMainAndOtherWeapon();
            // Slot index i follows the order of the array from GetMainAndOtherWeapon, with the
            // main weapon first.
            for (int i = 0; i < wps.Length; ++i)
            {
                Arsenal.instance.InitWeapon(i, wps[i]);
            }
        }
        else
        {
            // Without user info, a fixed material is used and no weapons are initialized from user
            // data before EquipWeapon.
            string matPath = "Objects/Players/Materials/Raster_MAT2";
            materialEffect = Resources.Load<Material>(matPath);
        }
        Arsenal.instance.EquipWeapon();

        ShooterInput.Instance.OnSwipe += HandleOnSwipe;

        // With first set to true, a found ground puts status into Idle, which starts the intro
        // camera next frame.
        ResetPlayer(true);
        //更换为最重武器时，使用当前背包中的最重武器
        int weaponID = GameDataMng.GameInfo.CostumeConfigs[GameDataMng.UserInfo.currentSelectCostume].additionalSkillID;
        // Looks up the extra skill weapon of the current costume and stores its maximum damage on
        // the selected role as the heavy weapon damage.
        RoleInfo oneroleinfo = UserInfoUtil.GetOneRoleInfo(GameDataMng.UserInfo.RoleSelected);
        oneroleinfo.SetHeavyWeaponDamage(GameRuntimeData.GetWeaponData(weaponID).damageMax);
    }

    /// <summary>
    /// Every call builds new state objects, so handlers subscribed to earlier objects are left
    /// behind with them. ResetPlayer and RelivePlayer both call this.
    /// </summary>
    void Initialize()
    {
        _jumpState = new JumpState();
        _jumpState.ClearJumpCount();
        _jumpState.AbortJump();
        _jumpState.OnJumpInitiated += () =>
        {
            gravityMultipleInSlider = 1f;
        };

        _laneState = new LaneState();
        _laneState.ResetState();

        _slideState = new SlideState();
        _slideState.OnPowerSlideInitiated += () =>
        {
            // A slide shrinks the capsule to height 1 centered 0.5 up. OnPowerSlideFinished
            // restores height 2 centered 1 up, so the two handlers must stay paired.
            playerAnimator.SetSlide(true);
            //震刀的效果会让角色重力异常，设置正常重力
            if (playerAnimator.IsJump())
            {
                gravityMultipleInSlider = 10;
            }
            _controller.center = Vector3.up * kCharacterSlideRate;
            _controller.height = 1f;
        };

        _slideState.OnPowerSlideFinishAnimationTrigger += () =>
        {
            gravityMultipleInSlider = 1f;
        };
        _slideState.OnPowerSlideFinished += () =>
        {
            playerAnimator.SetSlide(false);
            gravityMultipleInSlider = 1f;
            _controller.center = Vector3.up;
            _controller.height = kCharacterHeight;
        };
        _slideState.ResetState();

        _flyState = new FlyState();
        _flyState.OnFlyInitiated += () =>
        {
            playerAnimator.SetRunShoot(true);
            // Flight makes the player immune through d_invulnerable; OnFlyFinished clears it
            // again.
            d_invulnerable = true;
        };
        _flyState.OnFlyAnimationFinished += () =>
        {
            playerAnimator.SetJump();
            playerAnimator.SetRunShoot(false);
            // Input is re-enabled only when the fly animation finishes, which matters after
            // RelivePlayer.
            ShooterInput.Instance.AcceptInput = true;
        };
        _flyState.OnFlyFinished += () => {
            d_invulnerable = false;
        };
        _flyState.ResetState();
    }

    void SelfStateMachine()
    {
        switch (status)
        {
            case PlayerStatus.Idle:
                // Idle lasts one frame: the intro camera clip starts and Ready then waits for it
                // to end.
                Camera.main.animation.Play(startName);
                status = PlayerStatus.Ready;
                adornmentAnimator.SetIdle(false);
                break;
            case PlayerStatus.Ready:
                GSModuleInput.instance.HideButton();
                playerSkill.HideSkillEffect();
                // StartRun runs once the intro clip stops; after a relive restartRun is false, so
                // the run does not restart here.
                if (!Camera.main.animation.IsPlaying(startName))
                {
                    GSModuleInput.instance.WaitForBlock1();
                    if (restartRun) StartRun();
                }

                // This runs every Ready frame, even right after StartRun, so an unfinished guide
                // keeps input off.
                if (GameDataMng.UserInfo.finishGuide || GameDataMng.UserInfo.StageMode == StageModeType.Infinite)
                {
                    ShooterInput.Instance.AcceptInput = true;
                    playerSkill.ShowSkill();
                }
                else
                {
                    ShooterInput.Instance.AcceptInput = false;
                    playerSkill.HideSkill();
                    playerSkill.HideSkillEffect();
                }
                break;
            case PlayerStatus.Start:
                // Start lasts one frame: aiming and the shoot manager are switched on, then status
                // moves to Running.
                GSModuleScore.instance.enableAim = true;
                ShootManager.instance.gameStatus = ShootStatus.Running;
                status = PlayerStatus.Running;
                playerAnimator.SetRunShoot(true);
                adornmentAnimator.SetIdle(true);

                // Consumes one Skill_ChargeShort item only if the flag is set and the player owns
                // at least one.
                if (useStartCharge)
                {
                    useStartCharge = false;
                    int item_count = UserInfoUtil.GetItemNum(SkillDB.SkillEnum.Skill_ChargeShort);
                    if (item_count > 0)
                    {
                        UserInfoUtil.UseItem(SkillDB.SkillEnum.Skill_ChargeShort);
                        TalkingDataHelper.OnUseItem("开局冲锋", 1);
                    }
                }
                break;
            case PlayerStatus.Running:
                // With a vehicle, nothing fires from here; the tank was told to fire in
                // OnShapeShift.
                if (hasVehicle)
                {
                }
                else if (MapManager.Share.CheckCurrentMapType(WorldType.ShooterMode)
                      || MapManager.Share.CheckCurrentMapType(WorldType.FactoryMode)
                      || MapManager.Share.CheckCurrentMapType(WorldType.BossMode))
                {
                    // In shooter, factory and boss maps the weapon fires exactly while the
                    // animator is in its shoot state.
                    if (playerAnimator.IsShoot())
                        OnStartFire();
                    else
                        OnStopFire();
                }
                playerSkill.UpdateSkill();
                break;
            case PlayerStatus.Release:
                OnStartFire();
                break;
            case PlayerStatus.Dead:
                d_verticalSpeed = 0.0f;
                SapEffects();
                playerSkill.HideSkill();
                playerAnimator.SetDeath(true);
                adornmentAnimator.SetIdle(false);
                ShootManager.instance.gameStatus = ShootStatus.Dead;
                // Dead repeats every frame until the death animation reports done; switching to
                // Finish makes OnDie run only once.
                if (playerAnimator.IsDead())
                {
                    GSPanelMain.instance.OnDie();
                    status = PlayerStatus.Finish;
                    d_invulnerable = true;
                    MapLoop.instance.WorldSpeed = 0f;
                }
                break;
            case PlayerStatus.Finish:
                OnStopFire();
                SapEffects();
                break;
            case PlayerStatus.Final:

                ShootManager.instance.gameStatus = ShootStatus.Final;
                OnStopFire();
                break;
        }
    }

    /// <summary>
    /// Clears the player's attached effects. Children whose names contain fx_magnet or
    /// FX_PlasmaShield are only deactivated, and every other child goes through Spawner.Kill.
    /// </summary>
    void SapEffects()
    {
        var effect = GenericHelper.FindChildByName(this.gameObject, "Effect");
        if (effect.transform.childCount != 0)
        {
            for (int i = 0; i < effect.transform.childCount; ++i)
            {
                if (effect.transform.GetChild(i).name.Contains("fx_magnet")
                    || effect.transform.GetChild(i).name.Contains("FX_PlasmaShield"))
                {
                    effect.transform.GetChild(i).gameObject.SetActive(false);
                    continue;
                }
                Spawner.Kill(effect.transform.GetChild(i).gameObject);
            }
        }
    }

    void ApplyGravity()
    {
        // While flying, vertical speed is held at 0, so the player neither falls nor rises from
        // gravity.
        if (_flyState.Flying)
        {//创建重力为正在飞行状态
            d_verticalSpeed = 0;
            return;
        }

        if (_controller.isGrounded)
        {
            d_verticalSpeed = 0.0f;
        }
        else if (!isDeadOrEnd())
        {
            // Finish is not in isDeadOrEnd, so gravity still applies after a finish but not while
            // Dead or Final. Example: Gravity 80 and a 0.02 s frame lower the speed by 1.6.
            d_verticalSpeed -= Gravity * Time.deltaTime;
        }

        if (!_jumpState.Jumping)
        {
            playerAnimator.SetLand(_controller.isGrounded);
            if (_controller.isGrounded)
            {
                // IsEndJump marks the landing once, so the skills reappear on the first grounded
                // frame after a jump and not on every frame.
                if (!_jumpState.IsEndJump)
                {
                    _jumpState.IsEndJump = true;
                    playerSkill.ShowSkill();
                }
                if (!_flyState.IsEndFly)
                {
                    _flyState.EndFly();
                }
            }
        }
    }

    public void OnJump()
    {
        // Jumps are refused until the current flight has ended.
        if (!_flyState.IsEndFly)
        {
            return;
        }
        if (!_jumpState.Jumping && _jumpState.IsEndJump && CanJump())
        {
            playerAnimator.SetJump();
            playerSkill.HideSkill();
            playerAnimator.SetRunShoot(false);
            playerAnimator.SetLand(false);

            // The height is the role jump height times m_jumpMultiple, for example 2.5 * 1 = 2.5.
            _jumpState.StartJump(Time.time, _transform.position.y, m_jumpHeight * m_jumpMultiple, false);
        }
        else
        {
            Debug.Log("-----jump-----");
            Debug.Log("_jumpState.Jumping " + _jumpState.Jumping);
            Debug.Log("_jumpState.IsEndJump " + _jumpState.IsEndJump);
            Debug.Log("CanJump() " + CanJump());
        }
    }

    /// <summary>
    /// Unlike OnJump(), this overload does not check the fly state.
    /// </summary>
    public void OnJump(float height)
    {
        if (!_jumpState.Jumping && _jumpState.IsEndJump && CanJump())
        {
            // hasSpecialJump selects the high jump animation and is cleared whether the jump
            // starts or is refused.
            if (!hasSpecialJump)
            {
                playerAnimator.SetJump();
            }
            else
            {
                hasSpecialJump = false;
                playerAnimator.SetJumpHigh();
            }

            playerSkill.HideSkill();
            playerAnimator.SetRunShoot(false);
            playerAnimator.SetLand(false);
            // A height of 0 falls back to 2.5.
            if (height == 0)
            {
                _jumpState.StartJump(Time.time, _transform.position.y, 2.5f, false);
            }
            else
            {
                _jumpState.StartJump(Time.time, _transform.position.y, height, false);
            }
        }
        else
        {
            if (hasSpecialJump)
            {
                hasSpecialJump = false;
            }
            Debug.Log("--------drop occur jump --------");
            Debug.Log("_jumpState.Jumping " + _jumpState.Jumping);
            Debug.Log("_jumpState.IsEndJump " + _jumpState.IsEndJump);
            Debug.Log("CanJump() " + CanJump());
        }
    }

    private void HandleOnSwipe(SwipeDir swipeDir)
    {
        // SwipeDir.None is dropped so it never enters the queue.
        if (swipeDir != SwipeDir.None)
            playerInput.QueueSwipe(swipeDir);
    }

    public delegate void OnLaneSwitchDelegate(int previousLane, int targetLane);

    public void MoveRelative(SlipStatus delta)
    {
        // While the current lane move cannot be cancelled, the swipe is ignored completely.
        if (!_laneState.CanCancelMove)
        {
            return;
        }
        if (delta == SlipStatus.Left)
        {
            // A wall on that side cancels the whole move, including the stop-fire and lane change
            // below.
            if (DetectWall(Vector3.left))
                return;

            if (hasVehicle)
            {
                playerTank.SetRunLeft();
            }
            else if (_jumpState.IsEndJump && !_jumpState.IsStartJump && !_jumpState.Jumping)
            {
                // Side animations play only with a vehicle or when fully on the ground; an
                // airborne swipe still changes lane below without one. A running power slide is
                // aborted first.
                _slideState.AbortPowerSlide();
                playerAnimator.SetLeft();
            }
        }
        if (delta == SlipStatus.Right)
        {
            if (DetectWall(Vector3.right))
                return;

            if (hasVehicle)
            {
                playerTank.SetRunRight();
            }
            else if (_jumpState.IsEndJump && !_jumpState.IsStartJump && !_jumpState.Jumping)
            {
                _slideState.AbortPowerSlide();
                playerAnimator.SetRight();
            }
        }

        //如果没有特殊武器（狂暴）停火
        if (!hasSpecialWeapon)
        {
            // Firing stops on every accepted lane change unless the special weapon is active.
            OnStopFire();
        }

        int targetLane = _laneState.ComputeTargetLane((int)delta);
        _laneState.MoveToLane(Time.time, transform.localPosition, targetLane, 0.1f);
    }

    bool DetectWall(Vector3 direction)
    {
        RaycastHit hit;
        // The ray starts 1 up and 2.5 forward in world axes, goes 1.5 units left or right in world
        // space, and tests only the Wall layer.
        Physics.Raycast(_transform.position + new Vector3(0f, 1f, 2.5f), direction, out hit, 1.5f, 1 << LayerMask.NameToLayer("Wall"));
        // When nothing is hit, the RaycastHit stays default and its collider is null.
        return hit.collider != null;
    }

    void Update()
    {
        // Do stuff while running (animations, dying, etc
        SelfStateMachine();

        ApplyGravity();

        // Center character on start of pad and rotate to match pad
        if (_controller.enabled)
        {
            // The player takes the view point's rotation, so transform.up below follows the
            // track's tilt.
            _transform.rotation = MapLoop.instance.vpRotation;

            //记录坐标和上一帧的差值
            bezier_move = MapLoop.instance.vpPosition - d_lastVP;

            //对当前坐标更新
            Vector3 oldPosition = _transform.position;
            // Moving through the controller keeps collisions, unlike the lane offset applied
            // later.
            _controller.Move(bezier_move);
            // Example: the view point gains 1.0 in z but the controller moves 0.6, so d_lastVP.z
            // gains 0.6 and next frame's delta includes the missing 0.4.
            d_lastVP.z += (_transform.position.z - oldPosition.z);
            d_lastVP.x = MapLoop.instance.vpPosition.x;
            d_lastVP.y = MapLoop.instance.vpPosition.y;

            if (_jumpState.Jumping)
            {
                // While jumping, the jump state's result replaces the speed ApplyGravity computed
                // this frame.
                d_verticalSpeed = _jumpState.GetJumpStatePosition(d_verticalSpeed, Time.time, 1f, Gravity, _controller.isGrounded);
            }

            if (_slideState.IsPowerSliding)
            {
                _slideState.UpdateState();
            }

            if (_flyState.Flying)
            {
                _flyState.UpdateState();
            }

            // Vertical motion is applied along the tilted up axis after the forward move.
            _controller.Move(_transform.up * d_verticalSpeed * Time.deltaTime);

        }
        //lane的判定也需要经过动态视窗移动的修正
        move_right = _laneState.GetLaneSwitchStatePosition(d_lastVP, Time.time, 0.4f);
        // The lane offset is measured from d_lastVP and added straight to the position. This skips
        // controller collision and also runs when the controller is disabled.
        _transform.position += this.move_right;


        // Queued swipes are processed last, so a lane change they start shows from the next frame.
        playerInput.ProcessQueueAction(Time.time, this, null);
    }

    public void ResetPlayer(bool first)
    {
        // World, item and skill speeds return to their normal values before the player is placed.
        MapLoop.instance.WorldSpeed = MapManager.Share.SpeedMultiple;
        MapLoop.instance.ItemSpeed = 1f;
        MapLoop.instance.SkillSpeed = 1f;

        _transform.rotation = MapLoop.instance.vpRotation;
        _transform.position = MapLoop.instance.RelivePosition;
        // Syncing d_lastVP to the current view point makes the next frame's view-point delta start
        // from zero.
        d_lastVP = MapLoop.instance.vpPosition;
        playerInput.ClearQueue();


        playerAnimator.ClearAllStates();

        gravityMultipleInSlider = 1f;
        d_verticalSpeed = 0.0f;

        Initialize();

        GameDataMng.BattleInfo.VolumeLeft = Arsenal.instance.equipedWeapon.weaponData.GetVolume();

        RaycastHit hit;
        // Looks 2 units down from 1 unit above the player along -up on the ground mask; only a hit
        // places the player and restores HP.
        if (Physics.Raycast(_transform.position + _transform.up, _transform.up * -1, out hit, 2.0f, LayerMasks.LGround.Mask))
        {
            // The player is lifted 0.05 above the hit point so the controller starts just clear of
            // the ground.
            _transform.position = hit.point + _transform.up * 0.05f;
            GameScore.Hp = GameScore.HpMax;
            _controller.enabled = true;
            GSModuleScore.instance.enableAim = false;



            if (first)
            {
                status = PlayerStatus.Idle;
            }
            else
            {
                // A relive leaves status unchanged and sets restartRun to false, so Ready will not
                // start a new run.
                playerAnimator.SetRelive(true);

                restartRun = false;
                // The relive invulnerability lasts resInvulTime seconds, shown by the skin
                // flashing until then.
                d_invulnerableTime = Time.time + GameDataMng.GameInfo.systemData.resInvulTime;
                StopCoroutine("SkinFlashCourutine");
                StartCoroutine("SkinFlashCourutine");
            }
        }
        else
        {
            Debug.LogError("Cannot find map");
        }


    }

    /// <summary>
    /// 更改角色位置和 相关属性值
    /// </summary>
    public void RelivePlayer()
    {
        // Same reset as ResetPlayer, but without the ground raycast; the player is instead lifted
        // by the relive skill's buff and flies for its duration.
        MapLoop.instance.WorldSpeed = MapManager.Share.SpeedMultiple;
        MapLoop.instance.ItemSpeed = 1f;
        MapLoop.instance.SkillSpeed = 1f;

        _transform.rotation = MapLoop.instance.vpRotation;
        _transform.position = MapLoop.instance.RelivePosition;
        d_lastVP = MapLoop.instance.vpPosition;
        playerInput.ClearQueue();


        playerAnimator.ClearAllStates();

        gravityMultipleInSlider = 1f;
        d_verticalSpeed = 0.0f;

        Initialize();

        GameDataMng.BattleInfo.VolumeLeft = Arsenal.instance.equipedWeapon.weaponData.GetVolume();

        GameScore.Hp = GameScore.HpMax;
        _controller.enabled = true;
        GSModuleScore.instance.enableAim = false;
        playerAnimator.SetRunType(1f);
        SkillDB.SkillData skillData = Database.instance.skillDB.getSkillData(SkillDB.SkillEnum.skill_ChargeRelieve);
        _transform.position += Vector3.up * skillData.buff;
        _flyState.StartFly(skillData.duration);
    }

    public void StartRun()
    {
        // The next state machine frame turns Start into Running.
        status = PlayerStatus.Start;
        //开始完新手引导才允许响应玩家点击
        if (GameDataMng.UserInfo.finishGuide)
        {
            ShooterInput.Instance.AcceptInput = true;
        }
        else
        {
            // The guide's first swipe a second into the run, once Ready has locked the input.
            StartCoroutine(pPool.pTween.Wait(1f, t => GSModuleInput.SetGuideMovingLeft()));
        }
    }

    private PlayerAnimator playerAnimator;
    private AdornmentAnimator adornmentAnimator;
    private PlayerSkill playerSkill;

    JumpState _jumpState;
    LaneState _laneState;
    SlideState _slideState;
    FlyState _flyState;

    /// <summary>
    /// Flashes the skin until d_invulnerableTime. It is started and stopped by name, so a new hit
    /// restarts it from phase zero.
    /// </summary>
    IEnumerator SkinFlashCourutine()
    {
        float flash_counter = 0.0f;
        while (Time.time < d_invulnerableTime)
        {
            flash_counter += Time.deltaTime;
            // The counter wraps in 0.1667 s cycles; a long 0.4 s frame wraps 0.4 to 0.2333 to
            // 0.0666.
            while (flash_counter > 0.1667f)
            {
                flash_counter -= 0.1667f;
            }

            if (m_skinRenderer)
            {
                // The skin is hidden for the first 0.0637 s of each cycle and shown for the rest.
                m_skinRenderer.enabled = (flash_counter > 0.063679405f);
            }

            yield return null;
        }
        if (m_skinRenderer)
        {
            // The skin is made visible again at the end so a flash never leaves it hidden.
            m_skinRenderer.enabled = true;
        }
    }

    public void OnGetStar(int stars)
    {
        playerSkill.SetAcquiredEffect();
    }

    GameObject shapeShiftGameObject;
    GameObject tankEffect;
    GameObject playerSkin;
    /// <summary>
    /// Turns the player into a tank for a timed period. It spawns the tank and its change effect,
    /// hides the skin, removes the weapon and makes the player invulnerable.
    /// </summary>
    public void OnShapeShift(DropData dd)
    {
        hasVehicle = true;

        GameObject prefab = Resources.Load<GameObject>("Prefabs/Players/Tank");
        GameObject teffect = Resources.Load<GameObject>("Prefabs/Effects/FX_Tank_change");
        // One tank at a time: a pickup while the tank is on only restarts its timer below.
        bool onTank = shapeShiftGameObject != null && shapeShiftGameObject.activeSelf;

        // When a tank is already active, no second tank or effect is spawned; only the timer below
        // restarts.
        if (prefab && !onTank)
        {
            shapeShiftGameObject = Spawner.Spawn(prefab, _transform, _transform.position, Quaternion.identity);
            if (shapeShiftGameObject.transform.parent == null)
            {
                shapeShiftGameObject.transform.parent = _transform;
                // A tank not parented by Spawner is attached by hand, 1.5 units ahead in world z.
                shapeShiftGameObject.transform.position = new Vector3(_transform.position.x, _transform.position.y,
                    _transform.position.z + 1.5f);
                shapeShiftGameObject.transform.rotation = Quaternion.identity;
            }

            playerTank = shapeShiftGameObject.transform.GetComponent<PlayerTank>();
            playerTank.StartFire();
        }

        if (teffect && !onTank)
        {
            tankEffect = Spawner.Spawn(teffect, _transform, _transform.position, Quaternion.identity);
            if (tankEffect.transform.parent == null)
            {
                tankEffect.transform.parent = _transform;
                tankEffect.transform.position = _transform.position;
                tankEffect.transform.rotation = Quaternion.identity;
            }
        }
        d_invulnerable = true;
        playerSkin.SetActive(false);
        DischargeWeapon();

        playerSkill.HideSkill();

        float skillTime;
        if (GameScore.isContainsKey(1004))
        {
            // Decoration 1004 overrides the drop's duration when present.
            skillTime = GameScore.GetDecorationValue(1004);
        }
        else
        {
            skillTime = dd.duration;
        }

        // Cancelling first keeps a single pending ClearShapeShift, so a new pickup extends the
        // time instead of adding an early end.
        CancelInvoke("ClearShapeShift");
        Invoke("ClearShapeShift", skillTime);
    }

    private PlayerTank playerTank;
    /// <summary>
    /// Reverses OnShapeShift: the skin and weapon come back, the tank is released, and the change
    /// effect plays once more.
    /// </summary>
    void ClearShapeShift()
    {
        hasVehicle = false;
        // A finished run stays unharmed.
        d_invulnerable = IsEndOrFinish();
        playerSkin.SetActive(true);
        playerTank.StopFire();
        EquipWeapon();
        playerSkill.ShowSkill();
        Spawner.Kill(shapeShiftGameObject);
        StartCoroutine("WaitForTankEffect");
    }

    IEnumerator WaitForTankEffect()
    {
        // The effect is turned off and on again so it plays anew before Spawner.Kill removes it
        // after 1 second.
        tankEffect.SetActive(false);
        tankEffect.SetActive(true);

        yield return Spawner.Kill(tankEffect, 1.0f);
    }

    public void Kill()
    {
        // A player already below 1 HP is left alone.
        if (GameScore.Hp < 1.0f)
            return;
        GameScore.Hp = 0f;
        GSPanelMain.instance.OnHit();

        // HP is 0 from here, so either the vehicle cleanup or the stop-fire branch runs; status
        // itself is not changed in this method.
        if (hasVehicle)
        {
            if (GameScore.Hp < 1.0f)
            {
                SpeedLine.instance.showLine = false;
                hasVehicle = false;
                MapLoop.instance.WorldSpeed = MapManager.Share.SpeedMultiple;
                MapLoop.instance.ItemSpeed = 1f;
                MapLoop.instance.SkillSpeed = 1f;
                OnStopFire();
                GSModuleScore.instance.enableAim = false;
                TalkingDataHelper.OnKill();
                TalkingDataHelper.SetVerboseLogDisabled();
                ShooterInput.Instance.AcceptInput = false;
            }
        }
        else if (GameScore.Hp < 1.0f)
        {
            OnStopFire();
            GSModuleScore.instance.enableAim = false;
            ShooterInput.Instance.AcceptInput = false;
        }
        else if (status == PlayerStatus.Running)
        {
            //无敌
            d_invulnerableTime = Time.time + GameDataMng.GameInfo.systemData.hitInvulTime;
            StopCoroutine("SkinFlashCourutine");
            StartCoroutine("SkinFlashCourutine");
        }
    }

    /// <summary>
    /// Checks run in this order: the timed invulnerability window, ClearCharge, d_invulnerable, the
    /// shield, and finally an already dead player.
    /// </summary>
    public void OnDamage(float damage)
    {
        if (Time.time < d_invulnerableTime)
            return;

        if (clearCharge)
        {
            return;
        }

        if (d_invulnerable)
        {
            return;
        }
        if (customeShieldLeft > 0)
        {
            customeShieldLeft -= 1;
            GSPanelMain.instance.SetCustomeShieldState(customeShieldLeft);
            // The plasma shield effect is turned off when the last shield unit is used.
            if (customeShieldLeft == 0)
            {
                playerSkill.SetEffectPlasma(false);
            }
            return;
        }

        if (GameScore.Hp < 1.0f)
            return;
        // Anything below 1 counts as dead. Example: 3 HP minus 2.5 leaves 0.5, so the player dies.
        GameScore.Hp -= damage;
        GSPanelMain.instance.OnHit();

        // A surviving hit with a vehicle gives no invulnerability window; only a fatal hit ends
        // the vehicle and sets Dead.
        if (hasVehicle)
        {
            if (GameScore.Hp < 1.0f)
            {
                SpeedLine.instance.showLine = false;
                hasVehicle = false;
                MapLoop.instance.WorldSpeed = MapManager.Share.SpeedMultiple;
                MapLoop.instance.ItemSpeed = 1f;
                MapLoop.instance.SkillSpeed = 1f;
                OnStopFire();
                GSModuleScore.instance.enableAim = false;
                TalkingDataHelper.OnKill();
                TalkingDataHelper.SetVerboseLogDisabled();
                status = PlayerStatus.Dead;
                ShooterInput.Instance.AcceptInput = false;
            }
        }
        else if (GameScore.Hp < 1.0f)
        {
            OnStopFire();
            GSModuleScore.instance.enableAim = false;
            status = PlayerStatus.Dead;
            ShooterInput.Instance.AcceptInput = false;
        }
        else if (status == PlayerStatus.Running)
        {
            //无敌
            d_invulnerableTime = Time.time + GameDataMng.GameInfo.systemData.hitInvulTime;
            StopCoroutine("SkinFlashCourutine");
            StartCoroutine("SkinFlashCourutine");
        }


    }

    /// <summary>
    /// Unlike OnDamage, the last shield unit does not turn off the plasma effect, and a fatal hit
    /// without a vehicle disables the controller instead of setting Dead.
    /// </summary>
    public void OnExplode(float damage)
    {
        if (Time.time < d_invulnerableTime)
            return;

        if (d_invulnerable)
        {
            return;
        }

        if (clearCharge)
        {
            return;
        }

        if (customeShieldLeft > 0)
        {
            customeShieldLeft -= 1;
            GSPanelMain.instance.SetCustomeShieldState(customeShieldLeft);
            return;
        }

        if (GameScore.Hp < 1.0f)
            return;
        GameScore.Hp -= damage;
        GSPanelMain.instance.OnHit();


        if (hasVehicle)
        {
            // Any hit on a vehicle hides the speed lines, even when the player survives.
            SpeedLine.instance.showLine = false;
            if (GameScore.Hp < 1.0f)
            {
                hasVehicle = false;
                MapLoop.instance.WorldSpeed = MapManager.Share.SpeedMultiple;
                MapLoop.instance.ItemSpeed = 1f;
                MapLoop.instance.SkillSpeed = 1f;
                ShooterInput.Instance.AcceptInput = false;
                OnStopFire();
                GSModuleScore.instance.enableAim = false;
            }
        }
        else if (GameScore.Hp < 1.0f)
        {
            OnStopFire();
            GSModuleScore.instance.enableAim = false;
            ShooterInput.Instance.AcceptInput = false;
            _controller.enabled = false;
        }
        else if (status == PlayerStatus.Running)
        {
            //无敌
            d_invulnerableTime = Time.time + GameDataMng.GameInfo.systemData.hitInvulTime;
            StopCoroutine("SkinFlashCourutine");
            StartCoroutine("SkinFlashCourutine");
        }
    }

    /// <summary>
    /// Finish makes the state machine keep stopping fire and clearing effects every frame; the
    /// world stops moving.
    /// </summary>
    public void OnStop()
    {
        status = PlayerStatus.Finish;
        OnStopFire();
        playerAnimator.ClearAllStates();
        d_invulnerable = true;

        MapLoop.instance.WorldSpeed = 0f;
    }

    public void ToModeShooter(float delayTime)
    {
        StartCoroutine(DelayEquipWeapon(delayTime));
    }

    /// <summary>
    /// After the delay, skills are shown only when not charging, and then the weapon is equipped.
    /// </summary>
    IEnumerator DelayEquipWeapon(float t)
    {
        yield return new WaitForSeconds(t);
        if (!d_isCharging)
        {
            PlayerSkill.Share.ShowSkill();
        }
        Arsenal.instance.EquipWeapon();
    }

    public void FromModeShooter()
    {
        OnStopFire();
        Arsenal.instance.DischargeWeapon();
        playerSkill.HideSkill();
    }

    public void ToModeParkour()
    {
        playerAnimator.SetUpperWeight(0f);
        playerAnimator.SetStart();
    }

    public void ToModeBalcony()
    {
        playerAnimator.SetUpperWeight(0f);
    }

    public void FromModeParkour()
    {
		playerAnimator.SetShootModeState();
        float shootModeLength = playerAnimator.GetShootModeLength();
        StartCoroutine(SetAnimatorLayer(shootModeLength));
    }

	IEnumerator SetAnimatorLayer(float time)
	{
		yield return new WaitForSeconds(time);
	}
    public void OnHandRail()
    {
    }

    public void OffHandRail()
    {
    }

    private void EquipWeapon()
    {
        Arsenal.instance.EquipWeapon();
    }

    private void DischargeWeapon()
    {
        Arsenal.instance.DischargeWeapon();
    }

    private void SwitchWeapon()
    {
        // Switching is allowed only while aiming is enabled and status is Running.
        if (!GSModuleScore.instance.enableAim)
            return;

        if (status != PlayerStatus.Running)
            return;
        Arsenal.instance.SwitchWeapon();
    }

    public void OnStartFire()
    {
        // Fire requests are ignored while the game is paused through timeScale 0 or while aiming
        // is disabled.
        if (Time.timeScale == 0f) return;
        if (!GSModuleScore.instance.enableAim) return;

        Arsenal.instance.equipedWeapon.OnStartFire();
    }

    public void OnStopFire()
    {
        Arsenal.instance.equipedWeapon.OnStopFire();
    }
    #region 新建
    public void OnLevelFinal()
    {
        OnStopFire();
        // With the controller disabled, Update skips the view-point and vertical movement but
        // still applies the lane offset.
        _controller.enabled = false;
        ShooterInput.Instance.AcceptInput = false;
        status = PlayerStatus.Final;
    }
    #endregion

    void OnApplicationPause(bool bPause)
    {
        MyDebug.Log("OnApplicationPause : " + bPause);
        if (bPause)
        {
            // The pause panel opens only for a living player whose run has not ended; then the
            // analytics account is set to the device id.
            if (GameScore.Hp > 0f
              && status != PlayerStatus.Dead
              && status != PlayerStatus.Final
              && status != PlayerStatus.Finish)
            {
                GSPanelMain.instance.OnPause(null);
            }
            string deviceId = TalkingDataHelper.GetDeviceId();
            TalkingDataHelper.SetAccount(deviceId);
        }
    }
    public CharacterController GetCharacterController()
    {
        return _controller;
    }
    /// <summary>
    /// 在复活的时候重置人物的坐标，使人物正常落在桥上
    /// </summary>
    /// <param name="valueZ"></param>
    public void ResetPosition(float valueZ)
    {
        // Only the y coordinate is replaced by the given value; x and z are kept.
        _transform.position = new Vector3(_transform.position.x, valueZ, _transform.position.z);
    }

    void OnApplicationFocus(bool focus)
    {
        MyDebug.Log("OnApplicationFocus : " + focus);
    }

    public PlayerAnimator GetPlayerAnimator()
    {
        return playerAnimator;
    }

    public void PlayerSetEnd()
    {
        this.playerAnimator.SetLand(true);
        this.playerAnimator.SetEnd(true);
    }

    public void AccelerateRate()
    {
        playerAnimator.AccelerateRate(2);
    }

    public void DecelerateRate()
    {
        playerAnimator.DecelerateRate(2);
    }

    public bool CanJump()
    {
        // Only a vehicle blocks jumping here; OnJump adds the jump and fly state checks.
        return !hasVehicle;
    }

    public bool CanCancelMove()
    {
        return _laneState.CanCancelMove;
    }

    public bool MovingToLane()
    {
        return _laneState.MovingToLane;
    }



    public void SlideRight()
    {
        MoveRelative(SlipStatus.Right);
    }

    public void SlideLeft()
    {
        MoveRelative(SlipStatus.Left);
    }
    public void SetMaterialEffect()
    {
        // Call ReserveMaterial first, because SetMaterialCommon restores whatever ReserveMaterial
        // last stored.
        m_skinRenderer.sharedMaterial = materialEffect;
    }

    public void ReserveMaterial()
    {
        materialCommon = m_skinRenderer.sharedMaterial;
    }

    public void SetMaterialCommon()
    {
        m_skinRenderer.material = materialCommon;
    }

    public bool isStarting()
    {
        // True only during the intro, before StartRun.
        return status == PlayerStatus.Idle
              || status == PlayerStatus.Ready;
    }

    public bool isDeadOrEnd()
    {
        // Finish is excluded, so ApplyGravity keeps applying gravity after a finish.
        return status == PlayerStatus.Dead
              || status == PlayerStatus.Final;
    }
    public bool IsDeadOrEndFinish()
    {
        // Covers every ended state, including Finish.
        return status == PlayerStatus.Dead
              || status == PlayerStatus.Final ||status == PlayerStatus.Finish;
    }

    public bool IsEndOrFinish()
    {
        return status == PlayerStatus.Final
              || status == PlayerStatus.Finish;
    }

    public SlideState slideState
    {
        get
        {
            return _slideState;
        }
    }


    public string VehicleName { get; set; }

    public void SetSpecialWeapon(bool value)
    {
        hasSpecialWeapon = value;
    }

    /// <summary>
    /// While true, OnDamage and OnExplode ignore all damage.
    /// </summary>
    public bool ClearCharge
    {
        get { return clearCharge; }
        set { clearCharge = value; }
    }

    public PlayerInputHandler GetPlayerInput()
    {
        return playerInput;
    }

    public bool GetSpecialWeapon()
    {
        return hasSpecialWeapon;
    }

    /// <summary>
    /// Read by DelayEquipWeapon, which does not show skills while this is true.
    /// </summary>
    public bool d_isCharging
    {
        get;
        set;
    }
}
