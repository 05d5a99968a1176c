/*
 * Wraps a Mecanim Animator on the player model, plus an optional one on an adornment model, behind
 * state setters and queries. Parameter and full state-path names are hashed once into readonly
 * ints. Setters write bools, triggers, floats and layer weights, while queries compare layer 0's
 * current state or transition hash against those values. The animators are looked up in OnEnable,
 * so calls made before that find the player Animator unset. Some setters chain: SetDeath(true)
 * clears the other states first, and SetRunShoot(true) turns running off.
 */
using UnityEngine;

public class PlayerAnimator : MonoBehaviour
{
    /// <summary>
    /// Trigger fired on the adornment animator whenever the skill layer receives a non-zero weight.
    /// </summary>
    private const string kUseSkill = "IsSkill";

    public GameObject playerModel;
    public GameObject adornmentModel;

    private Animator mPlayerAnimator;
    private Animator mAdornmentAnimator;

    

    private readonly int JUMP_STATE = Animator.StringToHash("IsJump");
    /// <summary>
    /// State hashes use the layer-qualified path because nameHash holds the full path of the
    /// current state.
    /// </summary>
    private readonly int JUMP_STATE_NAME_1 = Animator.StringToHash("JumpRunShoot.JumpPartI");

    private readonly int WEAPON_STATE = Animator.StringToHash("Weapon");

    private readonly int RUN_STATE = Animator.StringToHash("IsRun");
    private readonly int RUN_STATE_NAME = Animator.StringToHash("Base Layer.Run");

    private readonly int SHOOT_STATE = Animator.StringToHash("IsShoot");
    private readonly int SHOOT_STATE_NAME = Animator.StringToHash("Base Layer.RunShoot1");

    private readonly int END_STATE = Animator.StringToHash("IsEnd");


    private readonly int LAND_STATE = Animator.StringToHash("IsLand");


    private readonly int LEFT_STATE = Animator.StringToHash("IsRunLeft");
    private readonly int LEFT_STATE_NAME = Animator.StringToHash("Base Layer.RunShootLeft");
    /// <summary>
    /// Matched against the transition's user name hash in IsShoot, so shooting counts during this
    /// transition too.
    /// </summary>
    private readonly int LEFT_STATE_TRANSITION = Animator.StringToHash("RunLeftTransition");

    private readonly int RIGHT_STATE = Animator.StringToHash("IsRunRight");
    private readonly int RIGHT_STATE_NAME = Animator.StringToHash("Base Layer.RunShootRight");
    private readonly int RIGHT_STATE_TRANSITION = Animator.StringToHash("RunRightTransition");

    

    private readonly int BUMP_STATE = Animator.StringToHash("IsBump");


    private readonly int RELIVE_STATE = Animator.StringToHash("IsRelive");
    private readonly int SLIDE_STATE = Animator.StringToHash("IsSlide");

    private readonly int Death_STATE = Animator.StringToHash("IsKill");
    private readonly int Death_STATE_NAME = Animator.StringToHash("Base Layer.Killed");

    private readonly int Hit_STATE = Animator.StringToHash("IsHit");

    /// <summary>
    /// Layer indices into the player controller; SKATEADORMENT_LAYER indexes the adornment
    /// controller, which is why it differs from SKATE_LAYER.
    /// </summary>
    private readonly int SKILL_LAYER = 1;
    private readonly int SKATE_LAYER = 2;
    private readonly int SKATEADORMENT_LAYER = 1;

    private readonly int SKATESLIDE_LAYER = 3;

    void OnEnable()
    {
        GetAnimator(playerModel, ref mPlayerAnimator);
    }

    /// <summary>
    /// Fetches the component only when the reference is still null, so later enables keep the
    /// cached animator. A missing model or animator is logged, not thrown. The adornment is looked
    /// up from its own field, and silently skipped when absent.
    /// </summary>
    void GetAnimator(GameObject model, ref Animator animator)
    {
        if (model)
        {
            if (null == animator)
            {
                animator = model.GetComponent<Animator>();
            }

            if (!animator)
            {
                Debug.LogError("Can't find player's animator component!");
            }
        }
        else
        {
            Debug.LogError("Can't find player's model!");
        }

        if (adornmentModel)
        {
            if (null == mAdornmentAnimator)
            {
                mAdornmentAnimator = adornmentModel.GetComponent<Animator>();
            } 
        }
    }

    /// <summary>
    /// Resetting the triggers keeps one that was set but not yet consumed by a transition from
    /// firing later.
    /// </summary>
    public void ClearAllStates()
    {
        SetRun(false);
        SetEnd(false);
        SetRunShoot(false);
        SetLand(false);
        SetBump(false);
        SetDeath(false);

        SetSlide(false);

        SetRunType(0);

        mPlayerAnimator.ResetTrigger(JUMP_STATE);
        mPlayerAnimator.ResetTrigger(LEFT_STATE);
        mPlayerAnimator.ResetTrigger(RIGHT_STATE);
        mPlayerAnimator.ResetTrigger(Hit_STATE);
    }

    /// <summary>
    /// Every call with a non-zero value fires the adornment skill trigger again; for example, 0.5
    /// then 1.0 fires it twice. A value of 0 only lowers the layer.
    /// </summary>
    public void SetUpperWeight(float value)
    {
        mPlayerAnimator.SetLayerWeight(SKILL_LAYER, value);
        if (mAdornmentAnimator && value != 0)
        {
            mAdornmentAnimator.SetTrigger(kUseSkill);
        }
    }

	public void SetSkateWeight(float value)
	{
		// The adornment mirrors the skate weight on its own layer index so both models switch
		// together.
		mPlayerAnimator.SetLayerWeight(SKATE_LAYER, value);
        if (mAdornmentAnimator != null)
        {
            mAdornmentAnimator.SetLayerWeight(SKATEADORMENT_LAYER, value);
        }
	}

	public void SetSkateRunType()
	{
		// Reads the selected skate index from user data; an index past the SkateInfos bounds
		// throws.
		int id = GameDataMng.UserInfo.currentSkate;
		SkateInfo info = GameDataMng.UserInfo.SkateInfos[id];

		// The skate's run type is written as a float parameter for the controller's skate run
		// selection.
		mPlayerAnimator.SetFloat("RunTypeSkate", (float)info.GetSkateRunType());
	}

	public void SetSkateSlideWeight(float value)
	{
		mPlayerAnimator.SetLayerWeight(SKATESLIDE_LAYER, value);
	}

    public void SetWeaponBlend(float weaponTypeId)
    {
        // The weapon type id is stored as a float so the controller can blend on it.
        mPlayerAnimator.SetFloat(WEAPON_STATE, weaponTypeId);
    }

    public float GetWeaponBlend()
    {
        return mPlayerAnimator.GetFloat(WEAPON_STATE);
    }

    public void SetStart()
    {

    }

    public void ResetStart()
    {

    }

    public void SetJump()
    {
        SetSlide(false);

        // A trigger stays set until a transition consumes it, or until ClearAllStates resets it.
        mPlayerAnimator.SetTrigger(JUMP_STATE);
    }

    public void SetJumpHigh()
    {
        SetSlide(false);
    }

    public bool GetJump()
    {
        return false;
    }

    public bool IsJump()
    {
        // Only true once layer 0 is inside JumpPartI; it is false during the transition into it.
        return mPlayerAnimator.GetCurrentAnimatorStateInfo(0).nameHash == JUMP_STATE_NAME_1;
    }

    public void SetRun(bool value)
    {
        mPlayerAnimator.SetBool(RUN_STATE, value);
    }

    public void SetRunType(float value)
    {
    }

    public bool IsRun()
    {
        return mPlayerAnimator.GetCurrentAnimatorStateInfo(0).nameHash == RUN_STATE_NAME;
    }

    public void SetRunShoot(bool value)
    {
        // Turning shooting on also turns the run bool off, so the two bools are never both set by
        // this method.
        mPlayerAnimator.SetBool(SHOOT_STATE, value);

        if (value)
        {
            SetRun(false);
        }
    }

    public bool IsShoot()
    {
        // True in any of the three shoot states on layer 0, or during the left or right shoot
        // transitions.
        return mPlayerAnimator.GetCurrentAnimatorStateInfo(0).nameHash == SHOOT_STATE_NAME ||
            mPlayerAnimator.GetCurrentAnimatorStateInfo(0).nameHash == RIGHT_STATE_NAME ||
            mPlayerAnimator.GetCurrentAnimatorStateInfo(0).nameHash == LEFT_STATE_NAME ||
            mPlayerAnimator.GetAnimatorTransitionInfo(0).userNameHash == RIGHT_STATE_TRANSITION ||
            mPlayerAnimator.GetAnimatorTransitionInfo(0).userNameHash == LEFT_STATE_TRANSITION;
    }

    public void SetEnd(bool value)
    {
        mPlayerAnimator.SetBool(END_STATE, value);
    }

    public void SetLand(bool value)
    {
        mPlayerAnimator.SetBool(LAND_STATE, value);
    }

    public void SetLeft()
    {
        mPlayerAnimator.SetTrigger(LEFT_STATE);
    }

    public void SetRight()
    {
        mPlayerAnimator.SetTrigger(RIGHT_STATE);
    }

    public void SetBump(bool value)
    {
        mPlayerAnimator.SetBool(BUMP_STATE, value);
    }

    public void SetSlide(bool value)
    {
    }

    public bool IsSlide()
    {
        return mPlayerAnimator.GetCurrentAnimatorStateInfo(0).nameHash == SLIDE_STATE;
    }

    /// <summary>
    /// With true, the call reaches ClearAllStates, which calls SetDeath(false). That inner call
    /// does not recurse, and clears the death bool. Control then returns here and sets it to true,
    /// so the kill bool ends set while every other state is cleared.
    /// </summary>
    public void SetDeath(bool value)
    {
        SetSlide(false);
        SetUpperWeight(0);

        if (value)
        {
            ClearAllStates();
        }

        mPlayerAnimator.SetBool(Death_STATE, value);
    }

    public void SetRelive(bool value)
    {
        mPlayerAnimator.SetBool(RELIVE_STATE, value);
    }

    public void SetHit()
    {
        mPlayerAnimator.SetTrigger(Hit_STATE);
    }


    public void SetShootModeState()
    {
    }


    public float GetShootModeLength()
    {
        // Length in seconds of the current state on the skate layer.
        return mPlayerAnimator.GetCurrentAnimatorStateInfo(SKATE_LAYER).length;
    }

    public bool IsDead()
    {
        // During a layer-0 transition this reports not dead, even if the target is the death
        // state.
        if (IsTransition())
        {
            return false;
        }

        AnimatorStateInfo pStateInfo = mPlayerAnimator.GetCurrentAnimatorStateInfo(0);

        if (pStateInfo.nameHash == Death_STATE_NAME)
        {
            // A normalized time above 1 means the Killed state has played through at least one
            // full length.
            if (pStateInfo.normalizedTime > 1.0f)
            {
                return true;
            }
        }

        return false;
    }

    public bool IsTransition()
    {
        return mPlayerAnimator.IsInTransition(0);
    }

    public void AccelerateRate(float rate)
    {
        // Multiplicative, so AccelerateRate(1.5) followed by DecelerateRate(1.5) returns a speed
        // of 1 to 1.
        mPlayerAnimator.speed *= rate;
    }

    public void DecelerateRate(float rate)
    {
        mPlayerAnimator.speed /= rate;
    }
}
