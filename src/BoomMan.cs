/*
 * A barrier that, while it is ahead of the player, runs at the player and explodes once within
 * attack range. In Idle and Run, a positive dot product between the player's forward vector and
 * the vector to the barrier keeps it active. It also shows its HP bar after its first hit.
 * Otherwise it hides the bar and becomes Disposed.
 */
using UnityEngine;

[AddComponentMenu("Barrier/Boom Man")]
public class BoomMan : ExplodeEnemy 
{
	protected override void CustomIdle(Vector3 player_forward, Vector3 toward_barrier)
	{
        
		if (Vector3.Dot(player_forward, toward_barrier) > 0.0f)
		{
			if (null != gameObject.GetComponent<Health>()) {
					Health health = gameObject.GetComponent<Health>();
					if (!health.IsFirstHit()) {
						DisplayHpBar(true);
						UpdateHpBar();
					}
				}
			barrierAnimator.PlayForeAnimator();
			d_state = BarrierState.Run;
		}
		else
		{
			DisplayHpBar(false);
			d_state = BarrierState.Disposed;
		}
	}

	protected override void CustomRun(Vector3 player_forward, Vector3 toward_barrier)
	{
		if (Vector3.Dot(player_forward, toward_barrier) > 0.0f)
		{
			if (null != gameObject.GetComponent<Health>()) {
					Health health = gameObject.GetComponent<Health>();
					if (!health.IsFirstHit()) {
						DisplayHpBar(true);
						UpdateHpBar();
					}
				}
		}
		else
		{
			DisplayHpBar(false);
			d_state = BarrierState.Disposed;
		}

		if (barrierAnimator.IsInto())
			return;
		
		// Speed eases toward barrierData.speed. With smoothing 2 and a 0.02 s frame, it closes 4%
		// of the gap each frame.
		d_forwardSpeed = Mathf.Lerp(d_forwardSpeed, barrierData.speed, m_speedSmoothing * Time.deltaTime);
		p_runnedLength += d_forwardSpeed * Time.deltaTime;

		Vector3 pathPos;
		Quaternion pathRot;
		MapLoop.instance.GetMapPosition(bezierScript, p_runnedLength, out pathPos, out pathRot);
		
		_transform.rotation = pathRot;

		if (barrierData.speed < 0f)
		{
			_transform.rotation *= Quaternion.AngleAxis(180f, _transform.up);
		}
		
		// Only the path's height change since the last frame is used. The x and z motion comes
		// from the unit vector to the player times the current speed.
		Vector3 deltaPos = pathPos - p_lastVP;
		p_lastVP = pathPos;
		
		Vector3 toPlayer = ShootManager.instance.playerTransform.position - _transform.position;
		float vecMag = toPlayer.magnitude;
		float speedX = toPlayer.x / vecMag * d_forwardSpeed;
		float speedZ = toPlayer.z / vecMag * d_forwardSpeed;

		Vector3 playerPostion = ShootManager.instance.transform.position;
		playerPostion = new Vector3(playerPostion.x,playerPostion.y,Mathf.Abs(playerPostion.z));
		_transform.LookAt(playerPostion);
		_transform.Translate(speedX * Time.deltaTime, deltaPos.y, speedZ * Time.deltaTime);
		// Within attackAnimate range it explodes and removes itself.
		if (toward_barrier.magnitude < barrierData.attackAnimate)
		{
			Explode ();
			Destroy(gameObject);
		}
	}
}
