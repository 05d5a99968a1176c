// Stand-in for the pPool tween helper: a coroutine that waits, then calls back.
using System;
using System.Collections;
using UnityEngine;

namespace pPool
{
    public static class pTween
    {
        /// <summary>Waits the seconds in game time, then calls back with them.</summary>
        public static IEnumerator Wait(float seconds, Action<float> callback)
        {
            yield return new WaitForSeconds(seconds);
            if (callback != null)
            {
                callback(seconds);
            }
        }
    }
}
