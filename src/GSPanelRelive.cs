/*
 * Offers the player a paid or free revive behind a 3-2-1 countdown of scaling digit sprites,
 * followed by a one-second fade; if the fade finishes, the run ends. Each tween's finished
 * callback starts the next one (three, two, one, fade), and the fade's callback invokes the
 * delegate stored by StartCountDown. Stop sets m_stop, so every callback in the chain returns
 * early. OnEnable refreshes the widgets, the revive price and the quit routing each time the panel
 * appears, while Start stores the delegate that picks the end screen. OnResurrect charges diamonds
 * or uses up the free revive, restores the player and resumes the run.
 */
using UnityEngine;

[AddComponentMenu("UI/GS Panel Relive")]
public class GSPanelRelive : SceneState
{
    /// <summary>
    /// The three sprite and tween pairs show the countdown digits; the chain enables one pair at a
    /// time and disables the previous one.
    /// </summary>
    private UISprite m_SpriteThree;
    private TweenScale m_tweenThree;

    private UISprite m_SpriteTwo;
    private TweenScale m_tweenTwo;

    private UISprite m_SpriteOne;
    private TweenScale m_tweenOne;

    /// <summary>
    /// Fade that plays after the last digit; its finish is what fires d_del.
    /// </summary>
    private TweenAlpha m_deadAlpha;
    public GameObject buttonRelive;
    public GameObject buttonQuit;
    public GameObject coldTimeLabel;

    /// <summary>
    /// Label for the remaining revives; the paid branch of OnEnable looks it up by name when it is
    /// not assigned.
    /// </summary>
    public GameObject labelHit;

    private AudioSource _gameOverAudio;

    public delegate void CDDelegate();
    /// <summary>
    /// Set by StartCountDown in Start. OnEnable never clears it, so the routing chosen in Start
    /// also fires on every later showing.
    /// </summary>
    private CDDelegate d_del;

    /// <summary>
    /// True in Finite mode once the mission count has reached the stage's starThree target. It
    /// decides whether the timeout and the quit button lead to the mission situation screen or the
    /// failure screen.
    /// </summary>
    private bool completeMission;

    // Use this for initialization
    void Start()
    {
        GameObject anchor = GenericHelper.FindChildByName(gameObject, "AnchorScale");
        GenericHelper.IpadScale(anchor);

        _gameOverAudio = gameObject.GetComponent<AudioSource>();
        // The audio source is optional; when there is one, it plays once at the user's audio
        // volume.
        if (_gameOverAudio != null)
        {
            _gameOverAudio.volume = GameDataMng.UserSetting.AudioVolume;
            _gameOverAudio.Play();
        }

        GameObject gTweenThree = GenericHelper.FindChildByName(gameObject, "NumberThree");
        GameObject gTweenTwo = GenericHelper.FindChildByName(gameObject, "NumberTwo");
        GameObject gTweenOne = GenericHelper.FindChildByName(gameObject, "NumberOne");

        m_tweenThree = gTweenThree.GetComponent<TweenScale>();
        m_tweenTwo = gTweenTwo.GetComponent<TweenScale>();
        m_tweenOne = gTweenOne.GetComponent<TweenScale>();

        m_deadAlpha = gameObject.GetComponent<TweenAlpha>();

        m_SpriteThree = gTweenThree.GetComponent<UISprite>();
        m_SpriteTwo = gTweenTwo.GetComponent<UISprite>();
        m_SpriteOne = gTweenOne.GetComponent<UISprite>();

        // Chains the countdown: three finishing shows two, two shows one, one starts the fade, and
        // the fade calls d_del.
        m_tweenThree.SetOnFinished(OnTween3);
        m_tweenTwo.SetOnFinished(OnTween2);
        m_tweenOne.SetOnFinished(OnTween1);
        m_deadAlpha.SetOnFinished(OnDeadTween);
        // Example: a starThree of 30 with 30 missions counted gives true, and 29 gives false.
        if (GameDataMng.UserInfo.StageMode == StageModeType.Finite)
        {
            StageFiniteMissionConfig stageConfig = GameDataMng.GameInfo.StageFiniteMissionConfigs[GameRuntimeData.stageIDFinite];
            
            int missionNumber = GSStageMission.Share.GetMissionNumber();
            if (missionNumber>=stageConfig.starThree)
            {
                completeMission = true;
            }
            else
            {
                completeMission = false;
            }
        }

        // Restarts the three-digit tween that OnEnable already started and stores the routing. In
        // Finite mode it goes to the mission situation screen if the target was met and to mission
        // failure if not; other modes go to the final screen.
        StartCountDown(() =>
        {
            if (GameDataMng.UserInfo.StageMode == StageModeType.Finite)
            {
                if (completeMission)
                {
                        GSStateManager.Share.ToMissionSituation();
                }
                else
                {
                    GSStateManager.Share.ToMissionFailure();
                }
            }
            else
            {
                GSStateManager.Share.ToFinal();
            }
        });
    }

    /// <summary>
    /// Repeats the child lookups from Start. OnEnable needs them because it runs before Start on
    /// the first showing and uses these fields.
    /// </summary>
    void InitObject()
    {
        GameObject gTweenThree = GenericHelper.FindChildByName(gameObject, "NumberThree");
        GameObject gTweenTwo = GenericHelper.FindChildByName(gameObject, "NumberTwo");
        GameObject gTweenOne = GenericHelper.FindChildByName(gameObject, "NumberOne");

        m_tweenThree = gTweenThree.GetComponent<TweenScale>();
        m_tweenTwo = gTweenTwo.GetComponent<TweenScale>();
        m_tweenOne = gTweenOne.GetComponent<TweenScale>();

        m_deadAlpha = gameObject.GetComponent<TweenAlpha>();

        m_SpriteThree = gTweenThree.GetComponent<UISprite>();
        m_SpriteTwo = gTweenTwo.GetComponent<UISprite>();
        m_SpriteOne = gTweenOne.GetComponent<UISprite>();
    }

    /// <summary>
    /// Clearing m_stop lets a countdown that an earlier revive or quit stopped run again.
    /// </summary>
    void OnEnable()
    {
        m_stop = false;
        InitObject();
        m_SpriteThree.enabled = true;
        m_tweenThree.enabled = true;
        m_tweenThree.ResetToBeginning();
        m_tweenThree.PlayForward();

        m_SpriteTwo.enabled = false;
        m_tweenTwo.enabled = false;

        m_SpriteOne.enabled = false;
        m_tweenOne.enabled = false;

        // The fade is disabled and rewound so it plays only after OnTween1 starts it.
        m_deadAlpha.enabled = false;
        m_deadAlpha.ResetToBeginning();

        UIButton reliveButton = buttonRelive.GetComponent<UIButton>();
        // Example: 10 diamonds against a price of 20 disables the button, and 20 or more enables
        // it. The free-revive branch below can enable it again.
        if (GameDataMng.UserInfo.Diamond < GameDataMng.BattleInfo.GetRevivePrice())
        {
            reliveButton.enabled = false;
        }
        else
        {
            reliveButton.enabled = true;
        }
        GameObject diamondObject = GenericHelper.FindChildByName(gameObject, "Diamond");
        diamondObject.GetComponent<UILabel>().text = string.Format("{0}", GameDataMng.UserInfo.Diamond);

        // OnResurrect repeats the diamond check, so a click does nothing when the player can't pay
        // and no free revive applies.
        UIEventListener.Get(buttonRelive).onClick = delegate (GameObject go) 
        {
            OnResurrect();
        };

        // The quit button follows the same routing as the countdown: a met Finite target finishes
        // the mission, an unmet one shows mission failure, and other modes go to OnFinal.
        if (GameDataMng.UserInfo.StageMode == StageModeType.Finite)
        {
            // OnEnable runs before Start, so the flag Start sets is worked out here as well.
            completeMission = GSStageMission.Share.GetMissionNumber() >= GameDataMng.GameInfo.StageFiniteMissionConfigs[GameRuntimeData.stageIDFinite].starThree;
            if (completeMission)
            {
                UIEventListener.Get(buttonQuit).onClick = delegate (GameObject go)
                {
                    MissionFiniteComplete();
                };
            }
            else
            {
                UIEventListener.Get(buttonQuit).onClick = delegate(GameObject go)
                {
                    GSStateManager.Share.ToMissionFailure();
                };
            }
        }
        else
        {
            UIEventListener.Get(buttonQuit).onClick = OnFinal;
        }

        GameObject label = GenericHelper.FindChildByName(gameObject, "Label");
        GameObject labelFree = GenericHelper.FindChildByName(gameObject, "LabelFree");

        // A free revive is offered only when the current weapon's special effect type is 4 and
        // ReviveTime still equals BattleInfo.MaxReviveTime. The button is then enabled whatever
        // the diamond count.
        WeaponInfo weaponInfo = UserInfoUtil.GetCurrentWeapon();
        int specialEffectType = weaponInfo.GetSpecialEffectType();

        if ((specialEffectType == 4 && GameDataMng.BattleInfo.ReviveTime == BattleInfo.MaxReviveTime))
        {
            GameRuntimeData.freeRevive = true;
            reliveButton.enabled = true;
            label.SetActive(false);
            labelFree.SetActive(true);
        }
        else
        {
            // In the paid case, the price label and the remaining-revives label are filled from
            // BattleInfo.
            GameRuntimeData.freeRevive = false;
            label.SetActive(true);
            labelFree.SetActive(false);

            label.GetComponent<UILabel>().text = string.Format("x{0}复活", GameDataMng.BattleInfo.GetRevivePrice());
            if (!labelHit)
            {
                labelHit = GenericHelper.FindChildByName(gameObject, "Label - Hit");
            }

            labelHit.GetComponent<UILabel>().text = string.Format("本局剩余{0}次复活机会", GameDataMng.BattleInfo.ReviveTime);
        }
    }

    /// <summary>
    /// Finishes the mission with a delay of 0; the mission-complete path in GSStageMission makes
    /// the same call with 4f.
    /// </summary>
    private void MissionFiniteComplete()
    {
        StartCoroutine(GSPanelMain.instance.OnMissionFinish(0));
    }
    /// <summary>
    /// Every tween callback returns at once after Stop, so a stopped countdown never advances or
    /// reaches d_del.
    /// </summary>
    private void OnTween3()
    {
        if (m_stop)
        {
            return;
        }

        m_SpriteThree.enabled = false;
        m_tweenThree.enabled = false;

        m_SpriteTwo.enabled = true;
        m_tweenTwo.enabled = true;
        m_tweenTwo.ResetToBeginning();
        m_tweenTwo.PlayForward();
    }

    private void OnTween2()
    {
        if (m_stop)
        {
            return;
        }

        m_SpriteTwo.enabled = false;
        m_tweenTwo.enabled = false;

        m_SpriteOne.enabled = true;
        m_tweenOne.enabled = true;
        m_tweenOne.ResetToBeginning();
        m_tweenOne.PlayForward();
    }

    /// <summary>
    /// Last link of the chain: it disables the fade and runs the stored delegate, which changes
    /// screens.
    /// </summary>
    private void OnDeadTween()
    {
        if (m_stop)
        {
            return;
        }

        m_deadAlpha.enabled = false;

        if (d_del != null)
        {
            d_del();
        }
    }

    private void OnTween1()
    {
        if (m_stop)
        {
            return;
        }

        m_SpriteOne.enabled = false;
        m_tweenOne.enabled = false;

        // The fade is set to a duration of 1 before each play, whatever duration the component was
        // given.
        m_deadAlpha.enabled = true;
        m_deadAlpha.duration = 1f;
        m_deadAlpha.ResetToBeginning();
        m_deadAlpha.PlayForward();
    }

    /// <summary>
    /// Stores the callback and restarts from the three digit; the chain enables the other digits
    /// later, not this method.
    /// </summary>
    public void StartCountDown(CDDelegate del)
    {
        d_del = del;

        m_SpriteThree.enabled = true;
        m_tweenThree.enabled = true;
        m_tweenThree.ResetToBeginning();
        m_tweenThree.PlayForward();
    }

    bool m_stop = false;
    /// <summary>
    /// Only sets the flag; tweens that are already playing run on, but their callbacks do nothing.
    /// </summary>
    public void Stop()
    {
        m_stop = true;
    }

    void OnResurrect()
    {
        // Returns with nothing spent when there is no free revive and the diamonds are below the
        // price.
        if (!GameRuntimeData.freeRevive && GameDataMng.UserInfo.Diamond < GameDataMng.BattleInfo.GetRevivePrice())
        {
            return;
        }
        // The countdown is stopped first so it can't end the run while the revive is under way.
        gameObject.GetComponent<GSPanelRelive>().Stop();
        GameRuntimeData.GuideGroupDisabled();
        PlayerSkill.Share.ResetSkill();
        GSStateManager.Share.Exit();


        //cold Time
        GameObject root = GenericHelper.GetParentByName(gameObject, "pfShoot_Portrait");
        // coldTimeLabel is replaced on every revive by the CountDown child of ButtonSkillLong
        // under the pfShoot_Portrait parent, and it is hidden if showing.
        GameObject shooterSkills = GenericHelper.FindChildByName(root, "ButtonSkillLong");
        coldTimeLabel = GenericHelper.FindChildByName(shooterSkills, "CountDown");

        if (coldTimeLabel.activeSelf)
        {
            coldTimeLabel.SetActive(false);
        }

        // A free revive costs nothing.
        if (GameRuntimeData.freeRevive)
        {
            // Clearing the flag here, together with ReviveTime dropping below MaxReviveTime
            // further down, means OnEnable won't offer another free revive.
            GameRuntimeData.freeRevive = false;
        }
        else
        {
            UserInfoUtil.UseDiamond(GameDataMng.BattleInfo.GetRevivePrice());
        }


        // Example: a ReviveTime of 3 gives recordTime 1, and a ReviveTime of 1 gives 3. The count
        // is logged before ReviveTime is decremented.
        int recordTime = 4 - GameDataMng.BattleInfo.ReviveTime;
        string recordItem = string.Format("购买复活{0}", recordTime.ToString());
        TalkingDataHelper.OnPurchaseItem(recordItem, 1, GameDataMng.BattleInfo.GetRevivePrice());
        GameDataMng.BattleInfo.ReviveTime--;

        MapLoop.instance.OnResurrect(PlayerShoot.instance.transform.position);


        // Landscape maps revive the player at once with status Start. Otherwise the player is
        // reset, a relive effect plays, and the run resumes only after the GSTimer countdown.
        if (MapManager.Share.IsLandscape())
        {
            ShootManager.instance.playerScript.RelivePlayer();
            PlayerShoot.instance.status = PlayerShoot.PlayerStatus.Start;
        }
        else
        {
            ShootManager.instance.playerScript.ResetPlayer(false);
            string fxName = "fx_relive";
            GameObject ghost = GenericHelper.FindChildByName(PlayerShoot.instance.gameObject, "Effect");
            // The effect is parented to the player's Effect child so it moves with it, and
            // Spawner.Kill removes it after 3.
            GameObject fx = Spawner.Spawn(fxName, ghost.transform.position, ghost.transform.rotation);
            fx.transform.parent = ghost.transform;
            StartCoroutine(Spawner.Kill(fx, 3));

            GSPanelMain.instance.isRebornStatus = true;

            // Runs when the 3-2-1 finishes and restores control: Ready status, relive animation
            // off, invulnerability off, skills shown and running restarted. Input returns only if
            // the guide is finished.
            GSStateManager.Share.SetTimer(() =>
            {
                PlayerShoot.instance.status = PlayerShoot.PlayerStatus.Ready;
                PlayerShoot.instance.GetPlayerAnimator().SetRelive(false);
                PlayerShoot.instance.Invulnerable = false;
                PlayerSkill.Share.ShowSkill();
                PlayerShoot.instance.StartRun();

                if (GameDataMng.UserInfo.finishGuide)
                {
                    ShooterInput.Instance.AcceptInput = true;
                }
            });
        }

        // Saves after the diamond spend and the revive count change, with no completion callback.
        UserInfoUtil.Save(null);
    }

    /// <summary>
    /// Stops the countdown first so its fade callback can't cause a second screen change after
    /// ToFinal.
    /// </summary>
    public void OnFinal(GameObject go)
    {
        gameObject.GetComponent<GSPanelRelive>().Stop();
        GSStateManager.Share.ToFinal();
    }
}
