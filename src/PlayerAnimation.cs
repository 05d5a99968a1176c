/*
 * Drives the legacy Animation component for a player character in three modes: on foot, in a
 * vehicle and flying. Each mode has an inspector-assigned array of clip groups, selected by an
 * index id. Awake must run first: it caches the component, sets layer, weight and blend for a
 * shared run clip, a jump clip and each group's clips, and enables only the shared run clip. The
 * event methods then play, cross-fade or stop clips of the group at a given id. StopAll runs
 * before the death, jump-up and flight-end clips, and query methods report whether a start, end or
 * death clip is still playing.
 */
using UnityEngine;

[AddComponentMenu ("Player/Player Animation")]

/////////////////////////////////////////////////////////////////////////////////////////////////////////
//
// Player Animation Class
//		- collection classes defining each player state
//
/////////////////////////////////////////////////////////////////////////////////////////////////////////

public class PlayerAnimation : MonoBehaviour
{
	// state animation collections
	[System.Serializable]
	public class RunnerGroup
	{
		public AnimationClip m_animIdle;
		public AnimationClip m_animStart;
		public AnimationClip m_animRun;
		public AnimationClip m_animFire;
		/// <summary>
		/// Optional clip: Initialize, Stop, OnFireOff and OnStopFireOff skip it when unassigned.
		/// </summary>
		public AnimationClip m_animFireOff;
		/// <summary>
		/// Optional clip that Initialize never configures, so it keeps the component's default
		/// layer and weight; Stop and OnFireBoth skip it when unassigned.
		/// </summary>
		public AnimationClip m_animFireBoth;
		public AnimationClip m_animHit;
		public AnimationClip m_animBump;
		public AnimationClip m_animDie;

		/// <summary>
		/// Higher layers take precedence in the legacy system, so this order applies: run on 3,
		/// fire on 4, hit and bump on 5, and idle, start and death on 6, where they override
		/// everything below. Every clip is left disabled so nothing plays until an event method
		/// starts it. States are looked up by clip name, so a required clip that is unassigned or
		/// absent from the component throws here.
		/// </summary>
		public void Initialize(Animation _animation, Transform fusionPoint)
		{
			// idle
			_animation[m_animIdle.name].layer = 6;
			_animation[m_animIdle.name].weight = 1.0f;
			_animation[m_animIdle.name].enabled = false;

			// start
			_animation[m_animStart.name].layer = 6;
			_animation[m_animStart.name].weight = 1.0f;
			_animation[m_animStart.name].enabled = false;

			// run
			_animation[m_animRun.name].layer = 3;
			_animation[m_animRun.name].weight = 1.0f;
			// Plays this group's run clip at one and a half times its authored rate; OnAccelerate
			// does not touch it.
			_animation[m_animRun.name].speed = 1.5f;
			_animation[m_animRun.name].blendMode = AnimationBlendMode.Blend;
			// Limits this clip to the fusion point and its children, so bones outside that branch
			// stay under the lower-layer clips such as the shared run.
			_animation[m_animRun.name].AddMixingTransform(fusionPoint);
			_animation[m_animRun.name].enabled = false;


			// fire
			_animation[m_animFire.name].layer = 4;
			_animation[m_animFire.name].weight = 1.0f;
			_animation[m_animFire.name].blendMode = AnimationBlendMode.Blend;
			_animation[m_animFire.name].AddMixingTransform(fusionPoint);
			_animation[m_animFire.name].enabled = false;


			if (null != m_animFireOff)
			{
				_animation[m_animFireOff.name].layer = 4;
				_animation[m_animFireOff.name].weight = 1.0f;
				_animation[m_animFireOff.name].blendMode = AnimationBlendMode.Blend;
				_animation[m_animFireOff.name].AddMixingTransform(fusionPoint);
				_animation[m_animFireOff.name].enabled = false;
			}

			// hit
			_animation[m_animHit.name].layer = 5;
			_animation[m_animHit.name].weight = 1.0f;
			_animation[m_animHit.name].blendMode = AnimationBlendMode.Blend;
			_animation[m_animHit.name].AddMixingTransform(fusionPoint);
			_animation[m_animHit.name].enabled = false;

			// bump
			_animation[m_animBump.name].layer = 5;
			_animation[m_animBump.name].weight = 1.0f;
			_animation[m_animBump.name].blendMode = AnimationBlendMode.Blend;
			_animation[m_animBump.name].AddMixingTransform(fusionPoint);
			_animation[m_animBump.name].enabled = false;

			// death
			_animation[m_animDie.name].layer = 6;
			_animation[m_animDie.name].weight = 1.0f;
			_animation[m_animDie.name].enabled = false;
		}

		/// <summary>
		/// Only disables clips and leaves the layer and blend settings from Initialize in place, so
		/// the group can be played again without re-initializing.
		/// </summary>
		public void Stop(Animation _animation)
		{
			_animation[m_animIdle.name].enabled = false;
			_animation[m_animStart.name].enabled = false;
			_animation[m_animRun.name].enabled = false;
			_animation[m_animFire.name].enabled = false;
			if (null != m_animFireOff)
				_animation[m_animFireOff.name].enabled = false;
			if (null != m_animFireBoth)
				_animation[m_animFireBoth.name].enabled = false;
			_animation[m_animHit.name].enabled = false;
			_animation[m_animBump.name].enabled = false;
			_animation[m_animDie.name].enabled = false;			
		}
	}

	[System.Serializable]
	public class VehicleGroup
	{
		public AnimationClip m_animDrive;
		public AnimationClip m_animStart;
		public AnimationClip m_animHit;
		public AnimationClip m_animEnd;
		public AnimationClip m_animDie;

		/// <summary>
		/// Puts every vehicle clip on layer 8 with full weight and no mixing transform, so each one
		/// drives the whole hierarchy above the runner layers.
		/// </summary>
		public void Initialize(Animation _animation, Transform fusionPoint)
		{
			// drive
			_animation[m_animDrive.name].layer = 8;
			_animation[m_animDrive.name].weight = 1.0f;
			_animation[m_animDrive.name].enabled = false;

			// start
			_animation[m_animStart.name].layer = 8;
			_animation[m_animStart.name].weight = 1.0f;
			_animation[m_animStart.name].enabled = false;

			// hit
			_animation[m_animHit.name].layer = 8;
			_animation[m_animHit.name].weight = 1.0f;
			_animation[m_animHit.name].enabled = false;
			
			// end
			_animation[m_animEnd.name].layer = 8;
			_animation[m_animEnd.name].weight = 1.0f;
			_animation[m_animEnd.name].enabled = false;

			// death
			_animation[m_animDie.name].layer = 8;
			_animation[m_animDie.name].weight = 1.0f;
			_animation[m_animDie.name].enabled = false;
		}

		public void Stop(Animation _animation)
		{
			_animation[m_animDrive.name].enabled = false;
			_animation[m_animStart.name].enabled = false;
			_animation[m_animHit.name].enabled = false;
			_animation[m_animEnd.name].enabled = false;
			_animation[m_animDie.name].enabled = false;
		}
	}

	[System.Serializable]
	public class FlyingGroup
	{
		public AnimationClip m_animFlying;
		public AnimationClip m_animStart;
		public AnimationClip m_animHit;
		public AnimationClip m_animEnd;
		public AnimationClip m_animDie;

		/// <summary>
		/// The flying loop sits on layer 1 beside the shared run clip, while start, hit, end and
		/// death go on layer 8 and cover it whenever one of them plays.
		/// </summary>
		public void Initialize(Animation _animation, Transform fusionPoint)
		{
			// flying
			_animation[m_animFlying.name].layer = 1;
			_animation[m_animFlying.name].weight = 1.0f;
			_animation[m_animFlying.name].enabled = false;

			// start
			_animation[m_animStart.name].layer = 8;
			_animation[m_animStart.name].weight = 1.0f;
			_animation[m_animStart.name].enabled = false;

			// hit
			_animation[m_animHit.name].layer = 8;
			_animation[m_animHit.name].weight = 1.0f;
			_animation[m_animHit.name].enabled = false;

			// end
			_animation[m_animEnd.name].layer = 8;
			_animation[m_animEnd.name].weight = 1.0f;
			_animation[m_animEnd.name].enabled = false;
			
			// death
			_animation[m_animDie.name].layer = 8;
			_animation[m_animDie.name].weight = 1.0f;
			_animation[m_animDie.name].enabled = false;
		}

		public void Stop(Animation _animation)
		{
			_animation[m_animFlying.name].enabled = false;
			_animation[m_animStart.name].enabled = false;
			_animation[m_animEnd.name].enabled = false;
			_animation[m_animDie.name].enabled = false;
		}
	}

	/// <summary>
	/// Root transform handed to each runner group's Initialize as the mixing transform for its run,
	/// fire, hit and bump clips.
	/// </summary>
	public Transform m_fusionPoint;

	// runner
	public AnimationClip m_animRun; // global animation
	/// <summary>
	/// Indexed by the id argument of the runner-state methods, so an id outside this array throws.
	/// </summary>
	public RunnerGroup[] m_runnerGroup;

	// jump
	public AnimationClip m_animJumpUp; // jump up determined by player's jump time.

	// vehicle 
	public VehicleGroup[] m_vehicleGroup;

	// flying
	public FlyingGroup[] m_flyingGroup;

	/// <summary>
	/// Assigned in Awake; any method called before Awake dereferences null.
	/// </summary>
	private Animation _animation = null;

	void Awake()
	{
		_animation = animation;

		/////////////////////////////////////////////////////////////////////////////////////////////
		/// runner
		// global animation clip - run
		_animation[m_animRun.name].layer = 1;
		_animation[m_animRun.name].weight = 1.0f;
		_animation[m_animRun.name].enabled = true;

		// jump
		_animation[m_animJumpUp.name].layer = 8;
		_animation[m_animJumpUp.name].weight = 1.0f;
		_animation[m_animJumpUp.name].enabled = false;
		/////////////////////////////////////////////////////////////////////////////////////////////



		// runner group
		foreach (RunnerGroup runner in m_runnerGroup)
		{
			runner.Initialize(_animation, m_fusionPoint);
		}

		// vehicle group
		foreach (VehicleGroup vehicle in m_vehicleGroup)
		{
			vehicle.Initialize(_animation, m_fusionPoint);
		}

		// flying group
		foreach (FlyingGroup flying in m_flyingGroup)
		{
			flying.Initialize(_animation, m_fusionPoint);
		}
	}

	void Update()
	{
	}

	void StopAll()
	{
		/////////////////////////////////////////////////////////////////////////////////////////////
		/// runner
		// global animation clip - run
		_animation[m_animRun.name].enabled = false;

		// jump
		_animation[m_animJumpUp.name].enabled = false;



		// runner group
		foreach (RunnerGroup runner in m_runnerGroup)
		{
			runner.Stop(_animation);
		}

		// vehicle group
		foreach (VehicleGroup vehicle in m_vehicleGroup)
		{
			vehicle.Stop(_animation);
		}

		// flying group
		foreach (FlyingGroup flying in m_flyingGroup)
		{
			flying.Stop(_animation);
		}
	}

	/////////////////////////////////////////////////////////////////////////////////////////////////////
	/// player's runner state
	public void OnIdle(int id)
	{
		// Play stops other clips on the same layer, so idle replaces this group's start or death
		// clip on layer 6.
		_animation.Play(m_runnerGroup[id].m_animIdle.name);
	}

	public void OnStart(int id)
	{
		// The start clip fades in over 0.1 s on layer 6. Both run clips are enabled directly
		// rather than played, so they are already running under it and show through when it ends,
		// with no hard cut.
		_animation.CrossFade(m_runnerGroup[id].m_animStart.name, 0.1f);

		// add run animation smoothly
		_animation[m_runnerGroup[id].m_animRun.name].enabled = true;
		_animation[m_animRun.name].enabled = true;
	}

	public void OnRun(int id)
	{
		// Re-enables the shared base run, which StopAll may have disabled.
		_animation[m_animRun.name].enabled = true;
		_animation.Play(m_runnerGroup[id].m_animRun.name);
	}

	public void OnAccelerate(float speed)
	{
		// Only the shared run clip is scaled; for example, a speed of 2 plays it at double rate
		// until OnDecelerate.
		_animation[m_animRun.name].speed = speed;
	}

	public void OnDecelerate()
	{
		// Restores the authored rate whatever speed OnAccelerate set.
		_animation[m_animRun.name].speed = 1.0f;
	}



	public void OnSwitchWeapon(int id)
	{
		// Play stops other layer-3 clips, so this swaps in the selected group's run clip in place
		// of the previous group's.
		_animation.Play(m_runnerGroup[id].m_animRun.name);
	}

	public void OnFire(int id)
	{
		// The fire clip on layer 4 blends over the layer-3 run through the fusion-point mixing set
		// up in Initialize.
		_animation.Play(m_runnerGroup[id].m_animFire.name);
	}

	public void OnFireBoth(int id)
	{
		if (null != m_runnerGroup[id].m_animFireBoth)
		{
			_animation.Play(m_runnerGroup[id].m_animFireBoth.name);
		}
	}

	public void OnStopFire(int id)
	{
		// Stops only the fire clip, leaving run and any hit or bump playing.
		_animation.Stop(m_runnerGroup[id].m_animFire.name);
	}

	public void OnFireOff(int id)
	{
		if (m_runnerGroup[id].m_animFireOff != null)
		{
			_animation.Play(m_runnerGroup[id].m_animFireOff.name);
		}
	}

	public void OnStopFireOff(int id)
	{
		if (m_runnerGroup[id].m_animFireOff != null)
		{
			_animation.Stop(m_runnerGroup[id].m_animFireOff.name);
		}
	}

	public void OnJump(float apex)
	{

	}

	public void OnSlip(int id)
	{

	}

	public void OnLand(int id)
	{
		
	}

	public void OnHit(int id)
	{
		// Hit and bump share layer 5, so cross-fading one fades the other out over 0.1 s.
		_animation.CrossFade(m_runnerGroup[id].m_animHit.name, 0.1f);
	}

	public void OnBump(int id)
	{
		_animation.CrossFade(m_runnerGroup[id].m_animBump.name, 0.1f);
	}

	public void OnDie(int id)
	{
		// Every other clip is disabled first, so the base run and group layers do not keep
		// blending under the death clip.
		StopAll();

		_animation.Play(m_runnerGroup[id].m_animDie.name);
	}

	public void OnStop()
	{
		StopAll();
	}

	public bool IsStarting(int id)
	{
		// Stays true until the start clip has finished, so callers can poll it to hold off the run
		// state.
		return _animation.IsPlaying(m_runnerGroup[id].m_animStart.name);
	}

	public bool IsSlipping()
	{
		return false;
	}

	public bool IsDying(int id)
	{
		return _animation.IsPlaying(m_runnerGroup[id].m_animDie.name);
	}

	public void OnJumpUp(float time)
	{
		// The jump clip on layer 8 is left playing alone.
		StopAll();

		// play jump up
		_animation[m_animJumpUp.name].speed = _animation[m_animJumpUp.name].length / (time * 1.05f);
		_animation.Play(m_animJumpUp.name);
	}


	/////////////////////////////////////////////////////////////////////////////////////////////////////
	/// player's vehicle state
	public void OnVehicleStart(int id)
	{
		// Play stops other layer-8 clips, which covers every vehicle clip as well as the jump
		// clip.
		_animation.Play(m_vehicleGroup[id].m_animStart.name);
	}

	public bool IsVehicleStarting(int id)
	{
		return _animation.IsPlaying(m_vehicleGroup[id].m_animStart.name);
	}

	public void OnVehicleDrive(int id)
	{
		_animation.CrossFade(m_vehicleGroup[id].m_animDrive.name, 0.1f);
	}

	public void OnVehicleOff(int id)
	{
		_animation.CrossFade(m_vehicleGroup[id].m_animEnd.name, 0.1f);
	}

	/// <summary>
	/// True while the vehicle end clip is still playing, so the exit can wait for it.
	/// </summary>
	public bool IsVehicleOffing(int id)
	{
		return _animation.IsPlaying(m_vehicleGroup[id].m_animEnd.name);
	}

	public void OnVehicleHit(int id)
	{
		_animation.CrossFade(m_vehicleGroup[id].m_animHit.name, 0.1f);
		// CompleteOthers holds the drive clip back until the hit clip and the other playing clips
		// finish, then fades drive back in over 0.1 s.
		_animation.CrossFadeQueued(m_vehicleGroup[id].m_animDrive.name, 0.1f, QueueMode.CompleteOthers);
	}

	public void OnVehicleDie(int id)
	{
		_animation.CrossFade(m_vehicleGroup[id].m_animDie.name, 0.1f);
	}

	public bool IsVehicleDying(int id)
	{
		return _animation.IsPlaying(m_vehicleGroup[id].m_animDie.name);
	}


	/////////////////////////////////////////////////////////////////////////////////////////////////////
	/// player's flying state
	public void OnFlyingStart(int id, int weapon_id)
	{
		// The start clip plays on layer 8 while the flying loop on layer 1 is enabled underneath,
		// so the loop shows as soon as the start clip ends.
		_animation.Play(m_flyingGroup[id].m_animStart.name);

		_animation[m_flyingGroup[id].m_animFlying.name].enabled = true;
	}

	public bool IsFlyingStarting(int id)
	{
		return _animation.IsPlaying(m_flyingGroup[id].m_animStart.name);
	}

	public void OnFlyingOff(int id)
	{
		// Disabling everything, including the flying loop, first means the end clip plays without
		// the loop blending beneath it.
		StopAll();

		_animation.Play(m_flyingGroup[id].m_animEnd.name);
	}

	public bool IsFlyingOffing(int id)
	{
		return _animation.IsPlaying(m_flyingGroup[id].m_animEnd.name);
	}

	public void OnFlyingDie(int id)
	{
		// Same as OnFlyingOff, but with the death clip.
		StopAll();

		_animation.Play(m_flyingGroup[id].m_animDie.name);
	}

	public bool IsFlyingDying(int id)
	{
		return _animation.IsPlaying(m_flyingGroup[id].m_animDie.name);
	}
}
