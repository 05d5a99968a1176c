// Stand-in for the Unity engine's MonoBehaviour: coroutines, Invoke and the yield instructions.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForFixedUpdate : YieldInstruction { }

    /// <summary>
    /// Empty here, unlike Unity's AsyncOperation, which exposes isDone, progress and a completed
    /// event.
    /// </summary>
    public class AsyncOperation : YieldInstruction { }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal string methodName;
        internal bool done;
        internal object wait;       // what the routine waits on
        internal double resumeTime; // for WaitForSeconds, in Time.time
        internal int resumeFrame;   // the frame it last ran in
    }

    /// <summary>
    /// Unlike Unity, StopCoroutine has no overloads taking a Coroutine or an IEnumerator, so only
    /// coroutines started by method name can be stopped singly.
    /// </summary>
    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledState, started;
        internal readonly List<Coroutine> coroutines = new List<Coroutine>();

        public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
        public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
        public Coroutine StartCoroutine(string methodName, object value)
        {
            var ms = Messages.Find(GetType(), methodName);
            foreach (var m in ms)
            {
                int n = m.GetParameters().Length;
                if (n == 1 && value == null && ms.Length > 1) continue;
                object r = Messages.Invoke(this, m, n == 0 ? null : new object[] { value });
                if (r is IEnumerator e) return Engine.StartCoroutine(this, e, methodName);
                return null;
            }
            Debug.LogError("Coroutine '" + methodName + "' couldn't be started on " + name);
            return null;
        }
        public void StopCoroutine(string methodName)
        {
            foreach (Coroutine c in coroutines.ToArray())
                if (c.methodName == methodName) Engine.StopCoroutine(c);
        }
        public void StopAllCoroutines()
        {
            foreach (Coroutine c in coroutines.ToArray()) Engine.StopCoroutine(c);
        }

        public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
        public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
        public void CancelInvoke() { Engine.CancelInvoke(this, null); }
        public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
    }
}
