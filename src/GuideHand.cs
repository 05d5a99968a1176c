/*
 * Plays the guideArrowSway animation. When Time.timeScale is below 1, as while paused, it plays
 * through a coroutine that ignores time scale.
 */
using UnityEngine;

public class GuideHand : MonoBehaviour {
	
	// Use this for initialization
	void Start ()
    {
        if (Time.timeScale >= 1)
        {
            gameObject.animation.Play("guideArrowSway");
        }
        else
        {
            StartCoroutine(AnimationPlayIgnoreTimeScale.Play(gameObject.animation, "guideArrowSway", true, null));
        }
	}
}
