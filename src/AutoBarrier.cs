/*
 * Shows the barrier in full once the player is within display distance, with colliders on and no
 * HP bar. Within attack-animation distance it plays its intro animation one time and then switches
 * to the idle animation. It never calls the base idle logic, so nothing here moves it out of Idle
 * or updates its HP bar.
 */
using UnityEngine;
using pPool;

public class AutoBarrier : Barrier 
{
	bool isOnlyAnimation = false;
	
	void Start()
    {
		InitBarrier();
	}

	protected override void CustomInactive( Vector3 toward_barrier )
    {
		if(toward_barrier.magnitude < barrierData.displayDistance && ShootManager.instance.IsRunning())
		{
			DisplayBody(true, true);
			DisplayHpBar(false);
			d_state = BarrierState.Idle;
		}
	}

	protected override void CustomIdle( Vector3 player_forward, Vector3 toward_barrier )
    {
		if(toward_barrier.magnitude < barrierData.attackAnimate)
		{
			DisplayHpBar(false);
			DisplayBody(true, true);

			// isOnlyAnimation keeps the intro from restarting after it finishes playing.
			if(barrierAnimation != null && !barrierAnimation.isPlaying && !isOnlyAnimation)
			{
				isOnlyAnimation = true;
				barrierAnimation.OnInto();
				if(null != barrierAnimation.m_animIdle)
				{
					// Waits for the length of the intro clip before switching to idle, even though
					// the check above is on the idle clip.
					StartCoroutine(pTween.Wait(barrierAnimation.m_animInto.length, (t)=>
					                           {
						barrierAnimation.OnIdle();
					}));
				}
			}
		}
	}
	
	protected override void OnAttackTrigger( string tagName, GameObject other )
    {
		base.OnAttackTrigger(tagName, other);
	}
}
