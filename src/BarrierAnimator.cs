/*
 * Drives a barrier through a Mecanim Animator. Awake wraps the Animator's controller in an
 * AnimatorOverrideController, replaces its named clips with the ones set in the inspector, and
 * installs the override. The Set* methods then push triggers, bools and integers that steer the
 * controller's transitions. The query methods compare the hash of the current layer-0 state with
 * precomputed hashes.
 */
using UnityEngine;

public class BarrierAnimator : MonoBehaviour {
	/// <summary>
	/// These must match the clip names in the base controller exactly, because the override indexer
	/// looks clips up by name.
	/// </summary>
	private const string kStartAnimation = "Start";
	private const string kIdleAnimation = "Idle";
	private const string kAttackAnimation = "Attack";
	private const string kHitAnimation = "Hit";
	private const string kDeathAnimation = "Death";
	private const string kDeathAnimationByCharge = "Death 0";
	private const string KDeathAnimationByCarrotLeft = "Carrot_Hit";
	private const string KDeathAnimationByCarrotRight = "Carrot_Hit 1";
    private const string KDeathAnimationByStarLeft = "Star_Hit";
    private const string KDeathAnimationByStarRight = "Star_Hit 1";

	/// <summary>
	/// Parameter hashes are computed once per instance, so the Set* calls skip string lookups.
	/// </summary>
	private readonly int Death_STATE = Animator.StringToHash("IsKill");
	private readonly int Hit_STATE = Animator.StringToHash("IsHit");
	private readonly int Attack_STATE = Animator.StringToHash("IsAttack");
	private readonly int ForeAnimator_STATE = Animator.StringToHash("ForeAnimator");
	private readonly int DeathByCharge_STATE = Animator.StringToHash("IsChargeKill");
	private readonly int DeathByWeaponCarrot_STATE = Animator.StringToHash("IsWeaponCarrotKill");
	private readonly int DeathByWeaponStar_STATE = Animator.StringToHash("IsWeaponStarKill");
    private readonly int DeathByWeaponBanana_STATE = Animator.StringToHash("IsWeaponBananaKill");
	private readonly int DeathByWeaponPump_STATE = Animator.StringToHash("IsWeaponPumpKill");
	private readonly int DeathByWeaponBubble_STATE = Animator.StringToHash("IsWeaponBubbleKill");
	private readonly int DeathByWeaponCandy_STATE = Animator.StringToHash("IsWeaponCandyKill");

	/// <summary>
	/// Full-path hashes in the form "Layer.State", compared with AnimatorStateInfo.nameHash on
	/// layer 0.
	/// </summary>
	private readonly int DEATH_STATE_NAME = Animator.StringToHash("Base Layer.Death");
	private readonly int INTRODUCTION_STATE_NAME = Animator.StringToHash("Base Layer.Start");
	private readonly int IDLE_STATE_NAME = Animator.StringToHash("Base Layer.Idle");
	private readonly int ATTACK_STATE_NAME = Animator.StringToHash("Base Layer.Attack");
	
	public AnimationClip m_animStart;
	public AnimationClip m_animIdle;
	public AnimationClip m_animBeHit;
	public AnimationClip m_animAttack;
	public AnimationClip m_animDie;
	public AnimationClip m_animDieByCharge;
	public AnimationClip m_animDieByCarrotLeft;
	public AnimationClip m_animDieByCarrotRight;
    public AnimationClip m_animDieByStarLeft;
    public AnimationClip m_animDieByStarRight;
	public float animatorRate = 1.5f;
	/// <summary>
	/// Lets SetAttack fire its trigger only once. Nothing in this class sets it back to true.
	/// </summary>
	private bool isOnceAttack = true;

	private readonly AnimatorOverrideController aoc = new AnimatorOverrideController();
	private GameObject barrierModel;
	private Animator mAnimator;

	// Use this for initialization
	void Awake () {
		barrierModel = gameObject;
		if (barrierModel) {
			// Only clips that are set replace the controller's own. Any unset slot keeps its
			// original clip.
			if (null == mAnimator) {
				mAnimator = barrierModel.GetComponent<Animator>();
				aoc.runtimeAnimatorController = mAnimator.runtimeAnimatorController;
				SetAnimationClip(kStartAnimation, m_animStart);
				SetAnimationClip(kIdleAnimation, m_animIdle);
				SetAnimationClip(kAttackAnimation, m_animAttack);
				SetAnimationClip(kHitAnimation, m_animBeHit);
				SetAnimationClip(kDeathAnimation, m_animDie);
				SetAnimationClip(kDeathAnimationByCharge, m_animDieByCharge);
				if(m_animDieByCarrotLeft != null){
					SetAnimationClip(KDeathAnimationByCarrotLeft, m_animDieByCarrotLeft);
				}
				if(m_animDieByCarrotRight != null){
					SetAnimationClip(KDeathAnimationByCarrotRight, m_animDieByCarrotRight);
				}
				if(m_animDieByStarLeft != null){
					SetAnimationClip(KDeathAnimationByStarLeft, m_animDieByStarLeft);
				}
				if(m_animDieByStarRight != null){
					SetAnimationClip(KDeathAnimationByStarRight, m_animDieByStarRight);
				}

				if (aoc) {
					// Installing the override keeps the controller's states and transitions and
					// swaps only the clips.
					mAnimator.runtimeAnimatorController = aoc;
					
					//控制整个角色的动画速度,一般放于初始化中设置
					mAnimator.speed *= 1.0f;
				}
			}

			if (!mAnimator) {
				Debug.LogError("Can't find player's animator component!");
			}
		} else {
			Debug.LogError("Can't find player's model!");
		}
	}
	
	public void SetHit() {
		mAnimator.SetTrigger(Hit_STATE);
	}
	
	public void SetDead() {
		mAnimator.SetBool(Death_STATE, true);
	}
	
	public void SetDeadByCharge() {
		mAnimator.SetBool(DeathByCharge_STATE, true);
	}

	/// <summary>
	/// A trigger is consumed by the transition it fires, unlike the death bools, which stay true.
	/// </summary>
	public void SetAttack() {
		if (isOnceAttack) {
			mAnimator.SetTrigger(Attack_STATE);
			isOnceAttack = false;
		}
	}
	
	public void SetIdle() {
		mAnimator.SetBool(ForeAnimator_STATE, true);
	}

	/// <summary>
	/// Returns the intro state's length in seconds while layer 0 is in the Start state, and 0
	/// otherwise.
	/// </summary>
	public float PlayForeAnimator(){
		if (mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == INTRODUCTION_STATE_NAME) {
			return mAnimator.GetCurrentAnimatorStateInfo(0).length;
		}
		return 0.0f;
	}

	/// <summary>
	/// A name hash of 0 also counts as intro.
	/// </summary>
	public bool IsInto() {
		if (0 == mAnimator.GetCurrentAnimatorStateInfo(0).nameHash) {
			return true;
		}
		return mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == INTRODUCTION_STATE_NAME;
	}

	public bool IsAttacking() {
		return mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == ATTACK_STATE_NAME;
	}

	public bool HasChargeAnimation(){
		if(m_animDieByCharge != null){
			return true;
		}
		return false;
	}

	/// <summary>
	/// Returns false only when layer 0 is not transitioning, is in Death, and has normalizedTime
	/// past 1 (for example 1.05 after one full play). Any other state, including idle, returns
	/// true.
	/// </summary>
	public bool IsDying() {
		if (mAnimator.IsInTransition (0)) {
			return true;
		}

		AnimatorStateInfo state = mAnimator.GetCurrentAnimatorStateInfo(0);
		if(state.nameHash == DEATH_STATE_NAME && state.normalizedTime > 1.0f){
			return false;
		}
		return true;
	}

	public bool IsIdle() {
		return mAnimator.GetCurrentAnimatorStateInfo(0).nameHash == IDLE_STATE_NAME;
	}

	public bool IsAttackLoop() {
		return m_animAttack != null && m_animAttack.wrapMode == WrapMode.Loop;
	}

	//无命名冲突检查
	//设置动画剪辑， animationName动画名， clip动画剪辑
	private void SetAnimationClip(string animationName, AnimationClip clip){
		if(clip) {
			aoc[animationName] = clip;
		}
	}

	//设置左，右镜像受击动画
	private int SetDeadMirror(){
		// The integer Random.Range excludes its upper bound, so the result is 1 or 2, which picks
		// the left or right clip.
		return UnityEngine.Random.Range(1,3);
	}

	/// <summary>
	/// Weapon deaths set an integer parameter to 1 or 2, while pump sets a bool instead.
	/// </summary>
	public void SetDeadByWeaponCarrot(){
		mAnimator.SetInteger(DeathByWeaponCarrot_STATE,SetDeadMirror());
	}

	public void SetDeadByWeaponStar(){
		mAnimator.SetInteger(DeathByWeaponStar_STATE,SetDeadMirror());
	}

	public void SetDeadByWeaponBanana(){
		mAnimator.SetInteger(DeathByWeaponBanana_STATE,SetDeadMirror());
	}

	public void SetDeadByWeaponPump(){
		mAnimator.SetBool(DeathByWeaponPump_STATE, true);
	}

	public void SetDeadByWeaponBubble(){
		mAnimator.SetInteger(DeathByWeaponBubble_STATE,SetDeadMirror());
	}

	public void SetDeadByWeaponCandy(){
		mAnimator.SetInteger(DeathByWeaponCandy_STATE,SetDeadMirror());
	}
}
