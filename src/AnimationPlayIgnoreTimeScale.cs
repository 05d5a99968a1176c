/*
 * Plays an Animation clip on real time rather than scaled time, so the clip keeps moving while
 * Time.timeScale is zero. The method is an iterator, so the real-time path only runs once the
 * caller starts it as a coroutine. Each frame it turns elapsed real seconds into normalizedTime,
 * samples the clip, and applies the clip's wrap mode at the end.
 */
using UnityEngine;
using System;
using System.Collections;


public static class AnimationPlayIgnoreTimeScale {
	public static IEnumerator Play(this Animation animation, string clipName, bool ignoreTimeScale, Action onComplete) {
		if (ignoreTimeScale) {
			AnimationState _currState = animation [clipName];
			bool isPlaying = true;
			float _progressTime = 0F;
			float _timeAtLastFrame = 0F;
			float _timeAtCurrentFrame = 0F;
			bool _inReversePlaying = false;
			float _deltaTime = 0f;
			
			
			animation.Play (clipName);
			
			
			// Seeding the last-frame time here makes the first delta measure only the time since
			// Play.
			_timeAtLastFrame = Time.realtimeSinceStartup;
			while (isPlaying) {
				_timeAtCurrentFrame = Time.realtimeSinceStartup;
				_deltaTime = _timeAtCurrentFrame - _timeAtLastFrame;
				_timeAtLastFrame = _timeAtCurrentFrame;
				_progressTime += _deltaTime;
				// Example: a 2 s clip with 0.5 s elapsed gives normalizedTime 0.25, or 0.75 while
				// ping-pong runs backwards.
				_currState.normalizedTime = _inReversePlaying ? 1f - _progressTime / _currState.length : _progressTime / _currState.length;
				animation.Sample ();
				
				// ClampForever lets progress keep growing, so the loop never ends and onComplete
				// is never reached; Loop and PingPong restart the count.
				if (_progressTime >= _currState.length) {
					switch (_currState.wrapMode) {
					case WrapMode.Loop:
						_progressTime = 0f;
						break;
					case WrapMode.PingPong:
						_progressTime = 0f;
						_inReversePlaying = !_inReversePlaying;
						break;
					case WrapMode.ClampForever:
						break;
					case WrapMode.Default:
						Debug.LogWarning ("A Default Anim Finished. Animation should be played with wrap mode specified.");
						isPlaying = false;
						break;
					default:
						isPlaying = false;
						break;
					}
				}
				yield return new WaitForEndOfFrame ();
			}
			
			yield return null;
			if (onComplete != null) {
				onComplete ();
			}
		} else {
			// This branch plays normally; onComplete is not called, so it only warns of one.
			if (onComplete != null) {
				Debug.LogWarning ("onComplete will not be called when you set \"ignoreTimeScale\" to true. Use Unity's animation handler instead!)");
			}
			animation.Play (clipName);
		}
	}

}
