/*
 * Plays a barrier's clips through the legacy Animation component in one of two modes, chosen by
 * whether m_fusionPoint is set. With a fusion point, Awake gives each clip its own layer (idle 0,
 * run 1, into 2, attack, fire and cast 3, hit 4, die 5) and leaves it disabled. The On* methods
 * then enable or disable states, so higher layers take weight from lower ones. Without a fusion
 * point, the same methods fall back to Play or CrossFade.
 */
using UnityEngine;

[AddComponentMenu("Barrier/Barrier Animation")]
public class BarrierAnimation : MonoBehaviour
{
    /// <summary>
    /// When null, Awake does no layer setup and every On* method uses Play or CrossFade instead.
    /// </summary>
    public Transform m_fusionPoint;
    public AnimationClip m_animIdle;
    public AnimationClip m_animBeHit;
    public AnimationClip m_animAttack;
    public AnimationClip m_animFire;
    public AnimationClip m_animCast;
    public AnimationClip m_animDie;
    public AnimationClip m_animAway;
    public AnimationClip m_animInto;
    public AnimationClip m_animKiss;
    public AnimationClip m_animKissLoop;
    public AnimationClip m_aniRun;

    /// <summary>
    /// Speed for run, into and idle. OnInto also divides the clip length by it, so a rate of 0
    /// makes the returned duration non-finite.
    /// </summary>
    public float AnimationRate = 1.0f;

    private Animation _animation;

    void Awake()
    {
        _animation = animation;
        if (null != m_fusionPoint)
        {
            if (null != m_aniRun)
            {
                // Each state is disabled after setup, so nothing plays until an On* method enables
                // it. Weight 1 lets an enabled higher layer take all the blend weight from the
                // layers below it.
                _animation[m_aniRun.name].layer = 1;
                _animation[m_aniRun.name].weight = 1;
                _animation[m_aniRun.name].enabled = false;
            }

            if (null != m_animInto)
            {
                _animation[m_animInto.name].layer = 2;
                _animation[m_animInto.name].weight = 1;
                _animation[m_animInto.name].enabled = false;
            }

            if (null != m_animIdle)
            {
                _animation[m_animIdle.name].layer = 0;
                _animation[m_animIdle.name].weight = 1;
                _animation[m_animIdle.name].enabled = false;
            }

            if (null != m_animAttack)
            {
                _animation[m_animAttack.name].layer = 3;
                _animation[m_animAttack.name].weight = 1;
                _animation[m_animAttack.name].blendMode = AnimationBlendMode.Blend;
                // Limits the clip to m_fusionPoint and its children, so the rest of the body keeps
                // the lower-layer pose.
                _animation[m_animAttack.name].AddMixingTransform(m_fusionPoint);
                _animation[m_animAttack.name].enabled = false;
            }

            if (m_animBeHit)
            {
                _animation[m_animBeHit.name].layer = 4;
                _animation[m_animBeHit.name].weight = 1;
                _animation[m_animBeHit.name].blendMode = AnimationBlendMode.Blend;
                _animation[m_animBeHit.name].AddMixingTransform(m_fusionPoint);
                _animation[m_animBeHit.name].enabled = false;
            }

            if (null != m_animFire)
            {
                // Fire and cast share layer 3 with attack, so a CrossFade to one of them fades out
                // the others on that layer.
                _animation[m_animFire.name].layer = 3;
                _animation[m_animFire.name].weight = 1;
                _animation[m_animFire.name].blendMode = AnimationBlendMode.Blend;
                _animation[m_animFire.name].AddMixingTransform(m_fusionPoint);
                _animation[m_animFire.name].enabled = false;
            }

            if (null != m_animCast)
            {
                _animation[m_animCast.name].layer = 3;
                _animation[m_animCast.name].weight = 1;
                _animation[m_animCast.name].blendMode = AnimationBlendMode.Blend;
                _animation[m_animCast.name].AddMixingTransform(m_fusionPoint);
                _animation[m_animCast.name].enabled = false;
            }

            if (null != m_animDie)
            {
                // Die is on the highest layer, so once enabled it overrides every other clip set
                // up here.
                _animation[m_animDie.name].layer = 5;
                _animation[m_animDie.name].weight = 1;
                _animation[m_animDie.name].enabled = false;
            }
        }
    }

    void Update()
    {
    }

    public bool isPlaying
    {
        get { return _animation.isPlaying; }
    }

    public void OnStop()
    {
        _animation.Stop();
    }

    /// <summary>
    /// With a fusion point, enabling run on layer 1 covers idle on layer 0 without stopping it.
    /// Otherwise Play stops the other clips on the same layer.
    /// </summary>
    public void OnRun()
    {
        if (null == m_aniRun)
        {
            return;
        }
        if (null != m_fusionPoint)
        {
            _animation[m_aniRun.name].weight = 1;
            _animation[m_aniRun.name].enabled = true;
        }
        else
        {
            _animation.Play(m_aniRun.name);
        }
        _animation[m_aniRun.name].speed = AnimationRate;
    }

    /// <summary>
    /// Returns the playing time in seconds, which is the length divided by AnimationRate: a 2 s
    /// clip at rate 2 returns 1 s. Returns 0 when no into clip is set.
    /// </summary>
    public float OnInto()
    {
        if (null == m_animInto)
        {
            return 0.0f;
        }
        if (null != m_fusionPoint)
        {
            _animation[m_animInto.name].enabled = true;
        }
        else
        {
            _animation.Play(m_animInto.name);
        }
        _animation[m_animInto.name].speed = AnimationRate;

        return _animation[m_animInto.name].length / AnimationRate;
    }

    public void OnIdle()
    {
        if (null != m_fusionPoint)
        {

            if (null != m_animIdle)
            {
                _animation[m_animIdle.name].weight = 1;
                _animation[m_animIdle.name].enabled = true;
            }
            // Run sits on a higher layer and would hide idle.
            if (null != m_aniRun)
            {
                _animation[m_aniRun.name].enabled = false;
            }
        }
        else if (null != m_animIdle)
        {
            _animation.Play(m_animIdle.name);
        }

        if (null != m_animIdle)
        {
            _animation[m_animIdle.name].speed = AnimationRate;
        }
    }

    public bool IsAttackLoop()
    {
        return m_animAttack != null && m_animAttack.wrapMode == WrapMode.Loop;
    }

    /// <summary>
    /// Shared by attack, fire and cast. CrossFade uses its default fade and fades out the other
    /// clips on the clip's layer. A null clip is ignored.
    /// </summary>
    private void OnAttack(AnimationClip clip)
    {
        if (clip == null)
        {
            return;
        }

        _animation.CrossFade(clip.name);
    }

    public void OnAttack()
    {
        OnAttack(m_animAttack);
    }

    public void OnFire()
    {
        OnAttack(m_animFire);
    }

    public void OnCast()
    {
        OnAttack(m_animCast);
    }

    /// <summary>
    /// Acts only when a fusion point is set; without one, nothing plays.
    /// </summary>
    public void OnDamage()
    {
        if (m_fusionPoint)
        {
            _animation[m_animBeHit.name].enabled = true;
        }
    }

    /// <summary>
    /// With a fusion point, a die clip that plays once first disables every other clip, so no lower
    /// layer shows after it. Without a fusion point, it crossfades in over 0.1 s.
    /// </summary>
    public void OnDie()
    {
        if (m_fusionPoint != null)
        {
            if (m_animDie.wrapMode == WrapMode.Once)
            {
                DisableOthers();
            }
            _animation[m_animDie.name].enabled = true;
        }
        else
        {
            _animation.CrossFade(m_animDie.name, 0.1f);
        }
    }

    /// <summary>
    /// Ignores AnimationRate, and a zero fade switches to the clip at once.
    /// </summary>
    public void OnDie(float speed)
    {
        _animation[m_animDie.name].speed = speed;
        _animation.CrossFade(m_animDie.name, 0.0f);
    }

    public void OnAway()
    {
        _animation.CrossFade(m_animAway.name, 0.1f);
    }

    public bool IsInto()
    {
        return _animation.IsPlaying(m_animInto.name);
    }

    public bool IsAttacking()
    {
        return _animation.IsPlaying(m_animAttack.name);
    }

    public bool IsDying()
    {
        return _animation.IsPlaying(m_animDie.name);
    }

    /// <summary>
    /// CrossFadeQueued starts the loop only after the kiss finishes, fading over 0.1 s.
    /// </summary>
    public void OnKiss()
    {
        _animation.Play(m_animKiss.name);
        _animation.CrossFadeQueued(m_animKissLoop.name, 0.1f);
    }

    /// <summary>
    /// Checks only the kiss state, so the queued loop does not count.
    /// </summary>
    public bool IsKissing()
    {
        return _animation.IsPlaying(m_animKiss.name);
    }

    /// <summary>
    /// Disables every configured clip except die.
    /// </summary>
    private void DisableOthers()
    {

        if (null != m_animIdle)
        {
            _animation[m_animIdle.name].enabled = false;
        }

        if (null != m_animBeHit)
        {
            _animation[m_animBeHit.name].enabled = false;
        }

        if (null != m_animAttack)
        {
            _animation[m_animAttack.name].enabled = false;
        }

        if (null != m_animCast)
        {
            _animation[m_animCast.name].enabled = false;
        }

        if (null != m_animFire)
        {
            _animation[m_animFire.name].enabled = false;
        }

        if (null != m_animAway)
        {
            _animation[m_animAway.name].enabled = false;
        }

        if (null != m_animInto)
        {
            _animation[m_animInto.name].enabled = false;
        }

        if (null != m_animKiss)
        {
            _animation[m_animKiss.name].enabled = false;
        }

        if (null != m_animKissLoop)
        {
            _animation[m_animKissLoop.name].enabled = false;
        }

        if (null != m_aniRun)
        {
            _animation[m_aniRun.name].enabled = false;
        }
    }
}
